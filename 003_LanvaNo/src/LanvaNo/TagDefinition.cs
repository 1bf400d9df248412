using System;

namespace LanvaNo
{
    /// <summary>
    /// One tag name paired with the property it fills; Value holds the result of the last UsedIn
    /// call that found the tag.
    /// </summary>
    public class TagDefinition
    {
        public TagDefinition(string tagName, string propertyName)
        {
            TagName = tagName;
            m_AssociatedProperty = propertyName;
        }
        public string TagName;

        private string m_AssociatedProperty;
        public string AssociatedProperty
        {
            get { return m_AssociatedProperty; }
        }

        private string m_Value;
        public string Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Finds the first "start+TagName" occurrence of this tag, ignoring case, and captures the
        /// text between the equals and end delimiters. With "%", "=", "%" and "%Client=Acme%" the
        /// value is "Acme". If the tag ends before any equals delimiter, the value starts right
        /// after the tag name, so "%Client%" gives "". An occurrence of a longer tag name, such as
        /// "%ClientName=", is passed over. Value is left unchanged when the method returns false.
        /// </summary>
        public bool UsedIn(string text, string strStartDelimiter, string strEqualDelimiter, string strEndDelimiter)
        {
            int startIndex = text.IndexOf(strStartDelimiter + TagName, StringComparison.CurrentCultureIgnoreCase);
            if (startIndex < 0)
                return false;
            int nameIndex = startIndex + strStartDelimiter.Length;
            int eqIndex = text.IndexOf(strEqualDelimiter, startIndex, StringComparison.CurrentCultureIgnoreCase);
            // A bare tag ends before any equals delimiter, so a later tag's one is not taken for its own.
            int bareEndIndex = text.IndexOf(strEndDelimiter, nameIndex, StringComparison.CurrentCultureIgnoreCase);
            bool bare = eqIndex < 0 || (bareEndIndex >= 0 && bareEndIndex < eqIndex);
            int nameEndIndex = !bare ? eqIndex : bareEndIndex >= 0 ? bareEndIndex : nameIndex + TagName.Length;
            if (string.Compare(text.Substring(nameIndex, nameEndIndex - nameIndex).Trim(), TagName, StringComparison.CurrentCultureIgnoreCase) != 0)
                return UsedIn(text.Substring(startIndex + 1), strStartDelimiter, strEqualDelimiter, strEndDelimiter);
            if (bare)
                eqIndex = nameEndIndex - strEqualDelimiter.Length;
            int endDelimIndex = text.IndexOf(strEndDelimiter, eqIndex, StringComparison.CurrentCultureIgnoreCase);
            // An end delimiter at index 0 counts as absent, and the rest of the text becomes the
            // value.
            if (endDelimIndex > 0)
                m_Value = text.Substring(eqIndex + strEqualDelimiter.Length, endDelimIndex - eqIndex - strEqualDelimiter.Length);
            else
                m_Value = text.Substring(eqIndex + strEqualDelimiter.Length);
            return true;
        }

    }

}
