/*
 * Static helpers for the importer: logging gated by a trace switch, error text formatting, vault
 * folder path validation, quoted splitting, locating the metadata template, text matching and
 * file-system checks. Text matching comes in three kinds: Lucene queries run against a throwaway
 * in-memory index holding only the given text, a plain substring search with optional whole-word
 * checks, and wildcard filters for attachment names. IsValidQuery uses the substring search to
 * reject lowercase operator words in a Lucene query.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections;
using System.Data;
using Lucene.Net.Analysis;


namespace LanvaNo
{
    public class Util
    {
        public Util()
        {
        }
        private static readonly string NewLine;	//value = [Environment.NewLine]
        private static readonly string NewLine2;	//value = [Environment.NewLine + Environment.NewLine]
        private static System.Resources.ResourceManager resMan = null;
        /// <summary>
        /// The level is read from the application configuration under "TraceLevelSwitch".
        /// TraceWarnings, TraceInfo and TraceVerbose report whether it reaches Warning, Info or
        /// Verbose.
        /// </summary>
        private static System.Diagnostics.TraceSwitch mySwitch = new System.Diagnostics.TraceSwitch("TraceLevelSwitch", "Entire Application");
        /// <summary>
        /// The ResourceManager uses the "LanvaNo.Resource" base name from this assembly.
        /// </summary>
        static Util()
        {
            NewLine = System.Environment.NewLine;
            NewLine2 = System.Environment.NewLine + System.Environment.NewLine;

            if (resMan == null)
            {
                resMan = new System.Resources.ResourceManager("LanvaNo.Resource", System.Reflection.Assembly.GetExecutingAssembly());
            }

        }

        #region Tracing
        public static bool TraceWarnings
        {
            get { return mySwitch.TraceWarning; }
        }

        public static bool TraceInfo
        {
            get { return mySwitch.TraceInfo; }
        }

        public static bool TraceVerbose
        {
            get { return mySwitch.TraceVerbose; }
        }

        #endregion Tracing

        /// <summary>
        /// Joins the messages of the exception and each inner exception in order with "; ", so
        /// "Load failed" wrapping "File missing" gives "Load failed; File missing". Types and stack
        /// traces are left out.
        /// </summary>
        public static string GetExceptionDescription(Exception exception)
        {
            Exception ex = exception;
            StringBuilder res = new StringBuilder();
            res.AppendFormat("{0}", ex.Message);
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                res.AppendFormat("; {0}", ex.Message);
            }
            return res.ToString();
        }

        /// <summary>
        /// Without an exception, returns the text, or "" for null text. With one, appends after the
        /// text and a blank line the resource header and the labelled message, source and stack
        /// trace, separated by line breaks.
        /// </summary>
        public static string GetErrorText(string text, Exception ex)
        {

            string strText = "";

            if (text != null)
                strText = text;

            if (ex != null)
            {
                strText = text + Util.NewLine2;
                strText = strText +
                        Resource.Util_GetErrorTextMsg + Util.NewLine2 +
                        "  Message: " + ex.Message + Util.NewLine +
                        "  Source: " + ex.Source + Util.NewLine2 +
                        "  Stack Trace:" + Util.NewLine + ex.StackTrace + Util.NewLine;
            }
            return strText;

        }

        /// <summary>
        /// Writes a short date and time in the current culture, a space, and the text with
        /// ex.ToString() appended directly, with no separator. The trace switch is not consulted.
        /// </summary>
        public static void ReportError(string text, Exception ex)
        {
            string localizedText = text;
            if (ex != null)
                localizedText = text + ex.ToString();
            Trace.WriteLine(DateTime.Now.ToString("g") + " " + localizedText);
        }

        public static void ReportError(Exception ex)
        {
            Trace.WriteLine(DateTime.Now.ToString("g") + " " + ex.ToString());
        }

        public static void ReportError(string text)
        {
            Util.ReportError(text, null);
        }

        /// <summary>
        /// Written whatever the switch level, using the detailed layout from GetErrorText.
        /// </summary>
        public static void LogError(string text, Exception ex)
        {
            Trace.WriteLine(DateTime.Now.ToString("g") + " " + Util.GetErrorText(text, ex));
        }

        /// <summary>
        /// LogInfo, LogWarning and LogVerbose write only when the switch reaches their severity.
        /// Their format matches ReportError.
        /// </summary>
        public static void LogInfo(string text)
        {
            if (!Util.TraceInfo)
                return;

            Trace.WriteLine(DateTime.Now.ToString("g") + " " + text);
        }

        public static void LogWarning(string text)
        {
            if (!TraceWarnings)
                return;
            Trace.WriteLine(DateTime.Now.ToString("g") + " " + text);
        }

        public static void LogVerbose(string text)
        {
            if (!TraceVerbose)
                return;
            Trace.WriteLine(DateTime.Now.ToString("g") + " " + text);
        }

        /// <summary>
        /// Returns "" for an acceptable vault folder path, otherwise a formatted resource message
        /// for the first rule broken. An empty string and a lone "\" count as the root and pass. A
        /// null argument throws on Length.
        /// </summary>
        public static string CheckFolderName(string folderName)
        {
            if (folderName.Length == 0 || folderName == @"\")
                return "";

            // Does the path contain invalid characters?
            if (folderName.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return string.Format(Resource.Util_CheckFoldersMsg1, folderName);

            // does the path have wildcard characters?
            if (folderName.IndexOfAny(new char[] { '?', '*', ':' }) >= 0)
                return string.Format(Resource.Util_CheckFoldersMsg1, folderName);

            // is the path rooted? (vault paths use '\' on every platform, so Path's checks do not fit)
            if (!folderName.StartsWith(@"\"))
                return string.Format(Resource.Util_CheckFoldersMsg2, folderName);

            // is the drive a UNC drive?
            if (folderName.StartsWith(@"\\"))
                return string.Format(Resource.Util_CheckFoldersMsg2, folderName);

            // "\Mail\Inbox\" splits into "", "Mail", "Inbox" and "". The leading and trailing
            // empty parts come from the root and a final backslash, so only empty parts in
            // between, as in "\Mail\\Inbox", are rejected.
            string[] parts = folderName.Split('\\');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Trim().Length == 0 && i != 0 && i != parts.Length - 1)
                    return string.Format(Resource.Util_CheckFoldersMsg3, folderName);

                // Rejects parts made only of dots and spaces, such as "." or ". .".
                if (parts[i].Contains(".") && parts[i].Replace(".", "").Trim().Length == 0)
                    return string.Format(Resource.Util_CheckFoldersMsg4, folderName);

                // checking for reserved words
                Regex reserved = new Regex("^(AUX|NUL|CON|PRN|COM\\d|LPT\\d)$", RegexOptions.CultureInvariant);
                // Names are matched whole after trimming and upper-casing, so "con" and " Nul "
                // fail while "Console" passes. COM and LPT take exactly one digit.
                if (reserved.IsMatch(parts[i].Trim().ToUpperInvariant()))
                    return string.Format(Resource.Util_CheckFoldersMsg5, folderName, parts[i]);

            }
            return "";
        }


        public static string[] SplitQuoted(string text)
        {
            return Util.SplitQuoted(text, null, null);
        }
        /// <summary>
        /// Splits on any separator character but keeps text between the opening quote (the first
        /// character of quotes) and the closing quote (the last character) as one token without the
        /// quotes. The defaults are space and tab, with a double quote at both ends. For example, a
        /// "b c" d gives "a", "b c" and "d".
        /// </summary>
        public static string[] SplitQuoted(string text, string seperators, string quotes)
        {

            if (text == null)
                throw new ArgumentNullException("text", Resource.Util_SplitQuotedMsg);

            if (seperators == null || seperators.Length < 1)
                seperators = " \t";

            if (quotes == null || quotes.Length < 1)
                quotes = "\"\"";

            ArrayList retVal = new ArrayList();
            string p = Regex.Escape(quotes[0].ToString());
            string q = Regex.Escape(quotes[quotes.Length - 1].ToString());
            // Group 2 captures quoted content and group 3 an unquoted run. At each position the
            // quoted alternative is tried first.
            string pattern = @"\s*(" + p + @"([^" + q + @"]*)" + q + @"|([^" + seperators + "]+))\\s*";

            foreach (Match m in Regex.Matches(text, pattern))
            {
                // An empty group 3 means the quoted alternative matched, so group 2 is taken even
                // when empty, as for "".
                string str = m.Groups[3].Value;
                if (str != null && str.Length > 0)
                    retVal.Add(str);
                else
                    retVal.Add(m.Groups[2].Value);
            }

            return (string[])retVal.ToArray(typeof(string));

        }
        /// <summary>
        /// Returns the executing assembly's directory, taken from its CodeBase URI as a local path.
        /// When that path contains "NUNIT" or "ZANEBUG" in any case, past its first character, a
        /// fixed directory is returned instead.
        /// </summary>
        public static string GetAppPath()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string execPath = Path.GetDirectoryName(new Uri(assembly.GetName().CodeBase).LocalPath);
            if (execPath.IndexOf("NUNIT", StringComparison.InvariantCultureIgnoreCase) > 0
                || execPath.IndexOf("ZANEBUG", StringComparison.InvariantCultureIgnoreCase) > 0)
                return @"D:\Prj\Teldavio\ImapImporterTest\ImapImporterTest\bin\Release";
            return execPath;
        }
        /// <summary>
        /// Looks for ImapImporterTest.met in this order: the full culture folder (for example
        /// de-AT), the two-letter language folder (de), the application directory itself, and
        /// finally EN. Each miss is logged at verbose level.
        /// </summary>
        public static string GetMetFileName()
        {
            string appPath = Util.GetAppPath();

            string cultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            string metPath = appPath + Path.DirectorySeparatorChar + cultureName + Path.DirectorySeparatorChar + "ImapImporterTest.met";

            if (!System.IO.File.Exists(metPath))
            {
                Util.EnvTemplateNotFound(metPath);
                cultureName = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                metPath = appPath + Path.DirectorySeparatorChar + cultureName + Path.DirectorySeparatorChar + "ImapImporterTest.met";
                if (!System.IO.File.Exists(metPath))
                {
                    Util.EnvTemplateNotFound(metPath);
                    metPath = appPath + Path.DirectorySeparatorChar + "ImapImporterTest.met";
                    if (!System.IO.File.Exists(metPath))
                    {
                        Util.EnvTemplateNotFound(metPath);
                        metPath = appPath + Path.DirectorySeparatorChar + "EN" + Path.DirectorySeparatorChar + "ImapImporterTest.met";
                        if (!System.IO.File.Exists(metPath))
                        {
                            Util.EnvTemplateNotFound(metPath);
                            return null; //Default metadata assignment is missing. Cancel the import.
                        }
                    }
                }
            }
            return metPath;

        }
        private static void EnvTemplateNotFound(string MetFileName)
        {
            Util.LogVerbose(string.Format(Resource.Util_NoTemplateMsg, MetFileName));
        }
        #region Full text search filters
        /// <summary>
        /// Indexes the text as the only document of a new in-memory index and parses terms for the
        /// same "contents" field with the same analyzer, so both sides are tokenized alike. Any hit
        /// returns true. Null or empty input returns false first, and malformed syntax makes Parse
        /// throw.
        /// </summary>
        public static bool HasMatches(string terms, string text, bool caseSensitive)
        {
            if (text == null || terms == null || text == "" || terms == "")
                return false;
            // http://lucene.apache.org/java/2_4_0/queryparsersyntax.html
            //   <term> <term> ... --> match greedy
            //   "<term> <term> ..." --> match exact phrase
            //   <term> --> match greedy, without considering and or not  (and, or are disabled in all searches)
            //   <term>* --> Searches for documents containing any word beginning with <term>
            //
            // NotContains('confidential')                 --> ! search('confidential') --> disallow match confidential
            // ContainsAny('confidential',"confidential c")--> search('confidential OR confidential c') --> match confidential OR confidential c(TermA = confidential term B = c)
            // ContainsAll('confidential','confidential*') --> search('confidential AND confidential*') --> match confidential AND confidential* (TermA = confidential TermB = confidential*)
            // ContainsExact("""new year""")               --> search(""""new year"""") --> match "new year"
            // search('negot*') --> match negotiate negotiation negotiator (Term = negot*)
            // search('confidential c') --> match confidential c(Term = confidential c)
            bool res = false;


            // The case-sensitive analyzer keeps the original case. Lucene's SimpleAnalyzer splits
            // at every non-letter and lowercases, so with it digits never become terms.
            Analyzer analyzer;
            Lucene.Net.Documents.Document doc = new Lucene.Net.Documents.Document();

            // NOTE: assuming without term capitalization such as And, Or it is OR term query
            // NOTE: assuming without double quote, it is greedy operation.

            // SimpleAnalyzer - http://lucene.apache.org/java/2_4_0/api/core/org/apache/lucene/analysis/SimpleAnalyzer.html
            if (caseSensitive)
                analyzer = new SimpleAnalyzerCaseSensitive();
            else
                analyzer = new SimpleAnalyzer();

            Lucene.Net.Store.RAMDirectory rd = new Lucene.Net.Store.RAMDirectory();
            // The true argument creates a fresh index. The writer is closed before the searcher
            // opens so that the document is visible to the search.
            Lucene.Net.Index.IndexWriter writer = new Lucene.Net.Index.IndexWriter(rd, analyzer, true);
            doc.Add(new Lucene.Net.Documents.Field("contents", text, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.TOKENIZED));
            writer.AddDocument(doc);
            writer.Optimize();
            writer.Close();


            Lucene.Net.Search.IndexSearcher iss = new Lucene.Net.Search.IndexSearcher(rd);
            Lucene.Net.QueryParsers.QueryParser qp = new Lucene.Net.QueryParsers.QueryParser("contents", analyzer);
            // The parser lowercases wildcard and prefix terms such as "Negot*" by default. Turning
            // that off lets them match the case-preserved index.
            if (caseSensitive)
                qp.SetLowercaseExpandedTerms(false);
            Lucene.Net.Search.Query query = qp.Parse(terms);
            if (iss.Search(query).Length() != 0)
                res = true;

            return res;
        }
        /// <summary>
        /// The same single-document search, but the text and the query both pass through a Snowball
        /// stemming analyzer for the given language, so words reduced to a common stem match each
        /// other.
        /// </summary>
        public static bool HasMatches(string terms, string text, string stemmingLanguage)
        {
            if (text == null || terms == null || text == "" || terms == "")
                return false;
            // http://lucene.apache.org/java/2_4_0/queryparsersyntax.html
            //   <term> <term> ... --> match greedy
            //   "<term> <term> ..." --> match exact phrase
            //   <term> --> match greedy, without considering and or not  (and, or are disabled in all searches)
            //   <term>* --> Searches for documents containing any word beginning with <term>
            //
            // NotContains('confidential')                 --> ! search('confidential') --> disallow match confidential
            // ContainsAny('confidential',"confidential c")--> search('confidential OR confidential c') --> match confidential OR confidential c(TermA = confidential term B = c)
            // ContainsAll('confidential','confidential*') --> search('confidential AND confidential*') --> match confidential AND confidential* (TermA = confidential TermB = confidential*)
            // ContainsExact("""new year""")               --> search(""""new year"""") --> match "new year"
            // search('negot*') --> match negotiate negotiation negotiator (Term = negot*)
            // search('confidential c') --> match confidential c(Term = confidential c)
            bool res = false;


            Analyzer analyzer;
            Lucene.Net.Documents.Document doc = new Lucene.Net.Documents.Document();

            // NOTE: assuming without term capitalization such as And, Or it is OR term query
            // NOTE: assuming without double quote, it is greedy operation.

            analyzer = new Lucene.Net.Analysis.Snowball.SnowballAnalyzer(stemmingLanguage);

            Lucene.Net.Store.RAMDirectory rd = new Lucene.Net.Store.RAMDirectory();
            Lucene.Net.Index.IndexWriter writer = new Lucene.Net.Index.IndexWriter(rd, analyzer, true);
            doc.Add(new Lucene.Net.Documents.Field("contents", text, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.TOKENIZED));
            writer.AddDocument(doc);
            writer.Optimize();
            writer.Close();


            Lucene.Net.Search.IndexSearcher iss = new Lucene.Net.Search.IndexSearcher(rd);
            Lucene.Net.QueryParsers.QueryParser qp = new Lucene.Net.QueryParsers.QueryParser("contents", analyzer);
            Lucene.Net.Search.Query query = qp.Parse(terms);
            if (iss.Search(query).Length() != 0)
                res = true;
            return res;

        }
        /// <summary>
        /// Ordinal substring search, case-insensitive on request. With matchWholeWord, an
        /// occurrence counts only if the characters on both sides are absent or are not letters or
        /// digits; otherwise the search resumes one position later. For "or" in "for or", index 1
        /// is rejected because of the preceding 'f', and index 4 is accepted.
        /// </summary>
        public static bool HasMatchesStd(string term, string text, bool caseSensitive, bool matchWholeWord)
        {
            if (text == null || term == null || text == "" || term == "")
                return false;

            int pos = 0;
            bool addOn;
            StringComparison comparisonType = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            do
            {
                pos = text.IndexOf(term, pos, comparisonType);
                if (pos >= 0)
                    if (!matchWholeWord)
                        return true;
                    else
                    {
                        addOn = true;
                        //Is this not the first char and isletterordigit
                        if (pos > 0 && char.IsLetterOrDigit(text[pos - 1]))
                            addOn = false;
                        //Check if filtering catches at least one whole found word
                        if (pos + term.Length < text.Length && char.IsLetterOrDigit(text[pos + term.Length]))
                            addOn = false;

                        if (addOn)
                            return true;
                        pos++;
                    }
            }
            while (pos >= 0);
            return false;
        }

       

        /// <summary>
        /// True only when the query parses and contains no lowercase "and", "or" or "not" outside
        /// phrases. Only the uppercase forms are operators, so any other form is parsed as a word,
        /// and SimpleAnalyzer lowercases it. isFormatError is set only when parsing throws.
        /// </summary>
        public static bool IsValidQuery(string query, out bool isFormatError)
        {
            bool res = false;
            isFormatError = false;
            try
            {
                Lucene.Net.Search.Query queryObj = new Lucene.Net.QueryParsers.QueryParser("contents", new Lucene.Net.Analysis.SimpleAnalyzer()).Parse(query);
                res = true;
                // Each rendered term is prefixed with "contents:". "cats And dogs" renders as
                // "contents:cats contents:and contents:dogs" and is rejected, while "cats AND
                // dogs" renders as "+contents:cats +contents:dogs" and passes. A piece starting
                // with a quote is a phrase and is exempt.
                string[] terms = queryObj.ToString().Split(new string[] { "contents:" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string term in terms)
                {
                    if (!term.StartsWith("\""))
                        if (Util.HasMatchesStd("and", term, true, true) ||
                            Util.HasMatchesStd("or", term, true, true) ||
                            Util.HasMatchesStd("not", term, true, true))
                            res = false;
                }
            }
            catch
            {
                res = false;
                isFormatError = true;
            }
            return res;
        }

        public static bool IsValidAddress(string address)
        {
            if (address == null)
                return false;
            return Regex.Match(address, @"^[A-Z0-9._%+-/]+@[A-Z0-9.-]+\.[A-Z]{2,4}$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Success;
        }
        #endregion

        #region fole system filters

        /// <summary>
        /// Removes a trailing counter such as " (2)" before the extension, so "report (2).pdf"
        /// becomes "report.pdf". Any directory part is dropped, and any exception returns the input
        /// unchanged.
        /// </summary>
        public static string TrimIndex(string filename)
        {
            try
            {
                string name = Path.GetFileNameWithoutExtension(filename);
                string ext = Path.GetExtension(filename);
                filename = Regex.Replace(name, @"\s\([0-9]+\)$", "") + ext;
            }
            catch
            {
            }
            return filename;
        }

        /// <summary>
        /// Creates and deletes a file with a random GUID name in the directory. Any exception,
        /// including a missing directory, gives false.
        /// </summary>
        public static bool IsWriteAllowed(string directory)
        {

            bool res = false;
            string tmpFileName = Path.Combine(directory, Guid.NewGuid().ToString());
            try
            {
                using (File.Create(tmpFileName))
                { /* nothing to do; just doing the job */}
                File.Delete(tmpFileName);
                res = true;
            }
            catch
            {
            }
            return res;
        }
        /// <summary>
        /// Returns AppData\LanvaNo, creating it when needed. Falls back to AppData if the folder
        /// exists but is not writable; creation errors are swallowed.
        /// </summary>
        public static string GetDefaultDirectory()
        {
            string tmpResult = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            try
            {
                tmpResult = Path.Combine(tmpResult, "LanvaNo");

                // A newly created folder is not probed for write access; only an existing one is.
                if (!Directory.Exists(tmpResult))
                {
                    Directory.CreateDirectory(tmpResult);
                }
                else if (!Util.IsWriteAllowed(tmpResult))
                {
                    tmpResult = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                }
            }
            catch { }

            return tmpResult;
        }
        /// <summary>
        /// True only when the first regex match equals the whole file name. "*.pdf" accepts
        /// "Report.PDF" but not "a.pdf.txt", whose first match is "a.pdf".
        /// </summary>
        public static bool AttachmentMatchesFilter(string filename, string filter)
        {
            if (filename == null)
                return false;
            if (filter == null)
                return false;

            return Regex.Match(filename, WildcardToRegex(filter), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Value == filename;
        }

        /// <summary>
        /// Turns * into .* and ? into ., and escapes the listed metacharacters. The result is
        /// unanchored and lowercased, so callers must ignore case and check that the match covers
        /// the whole input, as AttachmentMatchesFilter does.
        /// </summary>
        public static string WildcardToRegex(string wildcard)
        {
            if (wildcard == null)
                return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in wildcard.ToCharArray())
            {
                if (c == '*')
                    sb.Append(".*");
                else if (c == '?')
                    sb.Append(".");
                else if ("+()^$.{}[]|\\".IndexOf(c) != -1)
                    sb.Append('\\').Append(c); //prefix all metacharacters with backslash
                else
                    sb.Append(c);
            }
            return sb.ToString().ToLower();
        }
        #endregion

    }

}
