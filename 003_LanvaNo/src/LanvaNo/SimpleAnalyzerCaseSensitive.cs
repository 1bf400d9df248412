/*
 * Lucene analyzer that tokenizes with StandardTokenizer alone, without lowercasing or stop words,
 * so matching stays case-sensitive.
 */
using System;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;

namespace LanvaNo
{
    public sealed class SimpleAnalyzerCaseSensitive : Analyzer
    {
        public override TokenStream TokenStream(System.String fieldName, System.IO.TextReader reader)
        {
            return new StandardTokenizer(reader);
        }
    }
}
