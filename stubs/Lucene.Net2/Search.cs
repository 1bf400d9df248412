// Stand-in for the Lucene.Net 2.x documents, store, index, search and query parser API, handing
// the work on to Lucene.Net 4.8. Only what the importer calls is here.
extern alias L48;
using Lucene.Net.Analysis;
using LD = L48::Lucene.Net.Documents;
using LI = L48::Lucene.Net.Index;
using LQ = L48::Lucene.Net.QueryParsers.Classic;
using LSe = L48::Lucene.Net.Search;

namespace Lucene.Net.Documents
{
    public sealed class Document
    {
        internal readonly LD.Document inner = new LD.Document();

        public void Add(Field field)
        {
            inner.Add(field.inner);
        }
    }

    public sealed class Field
    {
        public sealed class Store
        {
            internal readonly LD.Field.Store value;

            private Store(LD.Field.Store value)
            {
                this.value = value;
            }

            public static readonly Store YES = new Store(LD.Field.Store.YES);
        }

        /// <summary>Only TOKENIZED is used: the text goes through the analyzer.</summary>
        public sealed class Index
        {
            private Index()
            {
            }

            public static readonly Index TOKENIZED = new Index();
        }

        internal readonly LD.Field inner;

        public Field(string name, string value, Store store, Index index)
        {
            // The index argument is ignored here, so every field becomes a 4.8 TextField that is
            // analysed and indexed. In Lucene.Net 2.x, Field.Index decides whether and how the
            // value is indexed.
            inner = new LD.TextField(name, value, store.value);
        }
    }
}

namespace Lucene.Net.Store
{
    public class RAMDirectory
    {
        internal readonly L48::Lucene.Net.Store.RAMDirectory inner = new L48::Lucene.Net.Store.RAMDirectory();
    }
}

namespace Lucene.Net.Index
{
    using Lucene.Net.Documents;
    using Lucene.Net.Store;

    public class IndexWriter
    {
        private readonly LI.IndexWriter inner;

        /// <summary>create: start a new index, otherwise add to the one there.</summary>
        public IndexWriter(RAMDirectory directory, Analyzer analyzer, bool create)
        {
            LI.IndexWriterConfig config = new LI.IndexWriterConfig(L48::Lucene.Net.Util.LuceneVersion.LUCENE_48, analyzer.Bridge);
            config.OpenMode = create ? LI.OpenMode.CREATE : LI.OpenMode.APPEND;
            inner = new LI.IndexWriter(directory.inner, config);
        }

        public void AddDocument(Document doc)
        {
            inner.AddDocument(doc.inner);
        }

        public void Optimize()
        {
            inner.ForceMerge(1);
        }

        public void Close()
        {
            inner.Dispose();
        }
    }
}

namespace Lucene.Net.Search
{
    using Lucene.Net.Store;

    public class Query
    {
        internal readonly LSe.Query inner;

        internal Query(LSe.Query inner)
        {
            this.inner = inner;
        }

        /// <summary>The query in parser syntax, each term with its field ("contents:word").</summary>
        public override string ToString()
        {
            return inner.ToString();
        }
    }

    public sealed class Hits
    {
        private readonly int length;

        internal Hits(int length)
        {
            this.length = length;
        }

        public int Length()
        {
            return length;
        }
    }

    public class IndexSearcher
    {
        private readonly LSe.IndexSearcher inner;

        public IndexSearcher(RAMDirectory directory)
        {
            inner = new LSe.IndexSearcher(LI.DirectoryReader.Open(directory.inner));
        }

        public Hits Search(Query query)
        {
            // Only the total number of matches is collected, so the Hits of this stub offer just
            // Length(). The 2.x Hits also hands out each matching document and its score.
            LSe.TotalHitCountCollector collector = new LSe.TotalHitCountCollector();
            inner.Search(query.inner, collector);
            return new Hits(collector.TotalHits);
        }
    }
}

namespace Lucene.Net.QueryParsers
{
    using Lucene.Net.Search;

    /// <summary>The classic query syntax; terms without an operator are OR'ed.</summary>
    public class QueryParser
    {
        private readonly LQ.QueryParser inner;

        public QueryParser(string field, Analyzer analyzer)
        {
            inner = new LQ.QueryParser(Compat.Version, field, analyzer.Bridge);
        }

        public void SetLowercaseExpandedTerms(bool lowercaseExpandedTerms)
        {
            inner.LowercaseExpandedTerms = lowercaseExpandedTerms;
        }

        /// <summary>Throws the 4.8 ParseException on malformed syntax.</summary>
        public Query Parse(string query)
        {
            return new Query(inner.Parse(query));
        }
    }
}
