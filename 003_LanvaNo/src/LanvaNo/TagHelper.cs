/*
 * Builds a regex for one tag name at a time from the escaped start, equals and end delimiters,
 * then uses it to test for, read or strip that tag. Each call rebuilds the pattern and overwrites
 * the _pattern field before using it.
 */
using System.Text.RegularExpressions;


namespace LanvaNo
{
    class TagHelper
    {
        private string _eq;
        private string _end;
        private string _start;
        private string _pattern;
        private RegexOptions _options;
        /// <summary>
        /// With "%", "=" and "%" and the tag Client, "%Client=Acme%" gives the value "Acme" and
        /// "%Client%" matches with an empty value. "%ClientName=x%" does not match, because only
        /// whitespace may follow the name. The value stops at the first start delimiter and keeps
        /// any trailing spaces.
        /// </summary>
        private string _patternFormat = "{0}{1}\\s*({2}\\s*(?<value>[^{0}]*)\\s*{3}|{3})";
        public TagHelper(string startTag, string endTag, string equalTag, RegexOptions options)
        {
            _start = Regex.Escape(startTag);
            _end = Regex.Escape(endTag);
            _eq = Regex.Escape(equalTag);
            _options = options;
        }

        public bool TagPresent(string tagName, string text)
        {
            _pattern = string.Format(_patternFormat, _start, tagName, _eq, _end);
            return Regex.Match(text, _pattern, _options).Success;
        }

        public string GetFirstValue(string tagName, string text)
        {
            Match match = GetFirstMatch(tagName, text);
            if (match.Success)
                return match.Groups["value"].Value;
            return null;
        }

        public Match GetFirstMatch(string tagName, string text)
        {
            _pattern = string.Format(_patternFormat, _start, tagName, _eq, _end);
            return Regex.Match(text, _pattern, _options);
        }

        public string RemoveAllTags(string tagName, string text)
        {
            _pattern = string.Format(_patternFormat, _start, tagName, _eq, _end);
            text = Regex.Replace(text, _pattern, string.Empty, _options);
            return text;
        }
    }
}
