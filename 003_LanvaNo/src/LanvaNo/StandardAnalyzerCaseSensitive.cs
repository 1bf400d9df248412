using System;
using System.Collections;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;

namespace LanvaNo
{
    /// <summary>
    /// Standard tokenizer and stop-word pipeline with no LowerCaseFilter, so "Invoice" and
    /// "invoice" stay distinct tokens and matching keeps the input's case.
    /// </summary>
    public class StandardAnalyzerCaseSensitive : Analyzer
    {
        /// <summary>An array containing some common English words that are usually not
        /// useful for searching. 
        /// </summary>
        public static readonly System.String[] STOP_WORDS;
        static StandardAnalyzerCaseSensitive()
        {
            // Stop words are matched case-sensitively here, so capitalised forms of the English
            // stop words pass through the filter.
            STOP_WORDS = StopAnalyzer.ENGLISH_STOP_WORDS;
        }

        /// <summary>Builds an analyzer with the default stop words (<c>STOP_WORDS</c>).
        /// </summary>
        public StandardAnalyzerCaseSensitive(): this(STOP_WORDS)
        {
        }

        private Hashtable stopSet;

        /// <summary>Builds an analyzer with the given stop words. </summary>
        public StandardAnalyzerCaseSensitive(Hashtable stopWords)
        {
            // The given table is kept by reference and used as the stop set as is.
            stopSet = stopWords;
        }

        /// <summary>Builds an analyzer with the given stop words. </summary>
        public StandardAnalyzerCaseSensitive(System.String[] stopWords)
        {
            stopSet = StopFilter.MakeStopSet(stopWords);
        }

        /// <summary>Builds an analyzer with the stop words from the given file.</summary>
        /// <seealso cref="WordlistLoader.GetWordSet(FileInfo)">
        /// </seealso>
        public StandardAnalyzerCaseSensitive(System.IO.FileInfo stopwords)
        {
            stopSet = WordlistLoader.GetWordSet(stopwords);
        }

        /// <summary>Builds an analyzer with the stop words from the given file.</summary>
        /// <seealso cref="WordlistLoader.GetWordSet(TextReader)">
        /// </seealso>
        public StandardAnalyzerCaseSensitive(System.IO.TextReader stopwords)
        {
            stopSet = WordlistLoader.GetWordSet(stopwords);
        }

        /// <summary>Returns a token stream suitable for <term>fieldName</term>, tokenizing 
        /// the contents of <term>reader</term>. 
        /// </summary>
        public override TokenStream TokenStream(System.String fieldName, System.IO.TextReader reader)
        {
            // Tokenize, normalise with StandardFilter, then drop stop words; there is deliberately
            // no lower-casing step between them.
            TokenStream result = new StandardTokenizer(reader);
            result = new StandardFilter(result);
            result = new StopFilter(result, stopSet);
            return result;
        }
    }
}
