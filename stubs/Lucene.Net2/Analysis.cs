// Stand-in for the Lucene.Net 2.x analysis API (Lucene.Net.Analysis and its Standard and Snowball
// namespaces), handing the work on to Lucene.Net 4.8. Only what the importer calls is here.
extern alias L48;
using System.Collections;
using System.IO;
using System.Linq;
using LA = L48::Lucene.Net.Analysis;
using LC = L48::Lucene.Net.Analysis.Core;
using LS = L48::Lucene.Net.Analysis.Standard;
using LU = L48::Lucene.Net.Analysis.Util;

namespace Lucene.Net.Analysis
{
    internal static class Compat
    {
        // 3.0 behaviour of 4.8: the classic (2.x) grammar of StandardTokenizer and StandardFilter,
        // and a query parser that turns a term analysed into several tokens into a phrase.
        internal const L48::Lucene.Net.Util.LuceneVersion Version = L48::Lucene.Net.Util.LuceneVersion.LUCENE_30;
    }

    public abstract class Analyzer
    {
        private LA.Analyzer bridge;

        public abstract TokenStream TokenStream(string fieldName, TextReader reader);

        // The 4.8 analyzer that indexing and query parsing use: it builds its tokens through the
        // TokenStream method above, so an override takes effect in both.
        internal LA.Analyzer Bridge
        {
            get { return bridge ?? (bridge = new AnalyzerBridge(this)); }
        }
    }

    internal sealed class AnalyzerBridge : LA.Analyzer
    {
        private readonly Analyzer analyzer;

        internal AnalyzerBridge(Analyzer analyzer)
        {
            this.analyzer = analyzer;
        }

        protected override LA.TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            TokenStream ts = analyzer.TokenStream(fieldName, reader);
            return new LA.TokenStreamComponents(ts.source, ts.inner);
        }
    }

    /// <summary>A 4.8 token chain and the tokenizer at its start.</summary>
    public class TokenStream
    {
        internal readonly LA.Tokenizer source;
        internal readonly LA.TokenStream inner;

        internal TokenStream(LA.Tokenizer source, LA.TokenStream inner)
        {
            this.source = source;
            this.inner = inner;
        }
    }

    /// <summary>Letters only, lower-cased.</summary>
    public sealed class SimpleAnalyzer : Analyzer
    {
        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            LC.LowerCaseTokenizer tokenizer = new LC.LowerCaseTokenizer(Compat.Version, reader);
            return new TokenStream(tokenizer, tokenizer);
        }
    }

    /// <summary>Drops the tokens that are keys of the stop set, case-sensitively.</summary>
    public class StopFilter : TokenStream
    {
        public StopFilter(TokenStream input, Hashtable stopWords)
            : base(input.source, new LC.StopFilter(Compat.Version, input.inner,
                new LU.CharArraySet(Compat.Version, stopWords.Keys.Cast<string>(), false)))
        {
            // As in 2.x, the dropped words leave no gap in the positions.
            ((LC.StopFilter)inner).SetEnablePositionIncrements(false);
        }

        public static Hashtable MakeStopSet(string[] stopWords)
        {
            Hashtable set = new Hashtable();
            foreach (string word in stopWords)
                set[word] = word;
            return set;
        }
    }

    public static class StopAnalyzer
    {
        public static readonly string[] ENGLISH_STOP_WORDS = LC.StopAnalyzer.ENGLISH_STOP_WORDS_SET.ToArray();
    }

    public static class WordlistLoader
    {
        public static Hashtable GetWordSet(FileInfo wordfile)
        {
            using (TextReader reader = wordfile.OpenText())
                return GetWordSet(reader);
        }

        /// <summary>One word a line, trimmed.</summary>
        public static Hashtable GetWordSet(TextReader reader)
        {
            return StopFilter.MakeStopSet(LU.WordlistLoader.GetWordSet(reader, Compat.Version).ToArray());
        }
    }
}

namespace Lucene.Net.Analysis.Standard
{
    public class StandardTokenizer : TokenStream
    {
        public StandardTokenizer(TextReader input)
            : this(new LS.StandardTokenizer(Compat.Version, input))
        {
        }

        private StandardTokenizer(LS.StandardTokenizer tokenizer)
            : base(tokenizer, tokenizer)
        {
        }
    }

    /// <summary>Strips "'s" and the dots of acronyms.</summary>
    public class StandardFilter : TokenStream
    {
        public StandardFilter(TokenStream input)
            : base(input.source, new LS.StandardFilter(Compat.Version, input.inner))
        {
        }
    }
}

namespace Lucene.Net.Analysis.Snowball
{
    /// <summary>Standard tokens, lower-cased, stemmed by the Snowball stemmer of the given name
    /// ("English", "German", ...).</summary>
    public class SnowballAnalyzer : Analyzer
    {
        private readonly string name;

        public SnowballAnalyzer(string name)
        {
            this.name = name;
        }

        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            LS.StandardTokenizer tokenizer = new LS.StandardTokenizer(Compat.Version, reader);
            LA.TokenStream result = new LS.StandardFilter(Compat.Version, tokenizer);
            result = new LC.LowerCaseFilter(Compat.Version, result);
            return new TokenStream(tokenizer, new L48::Lucene.Net.Analysis.Snowball.SnowballFilter(result, name));
        }
    }
}
