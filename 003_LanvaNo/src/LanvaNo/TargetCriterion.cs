/*
 * Pairs a target folder with a keyword and remembers whether the last checked mail body contained
 * that keyword. Check does a culture-aware, case-insensitive substring search, stores the outcome
 * in ToBeApplied and returns it. ToBeApplied stays false until a check matches, and an empty
 * keyword matches every body.
 */
using System;


namespace LanvaNo
{
    class TargetCriterion
    {
        private bool m_ToBeApplied;
        public bool ToBeApplied
        {
            get { return m_ToBeApplied; }
        }

        private string m_TargetFolder;
        public string TargetFolder
        {
            get { return m_TargetFolder; }
        }

        public string m_Keyword;

        public TargetCriterion(string TargetFolder, string Keyword)
        {
            m_TargetFolder = TargetFolder;
            m_Keyword = Keyword;
            m_ToBeApplied = false;
        }

        public bool Check(string MailBodyText)
        {
            if (MailBodyText.IndexOf(m_Keyword, StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                m_ToBeApplied = true;
                return true;
            }
            m_ToBeApplied = false;
            return false;

        }
    }


}
