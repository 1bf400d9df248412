/*
 * Translates mail addresses into user names using a mapping loaded from a text file of "address =
 * name" lines. A lookup strips the lowercased address to its plain form, then retries with
 * underscores turned into spaces. If both fail, it returns the lowercased address itself. Each
 * unmatched address is remembered once across both TranslateName overloads: the string overload
 * logs a warning, and the MailboxAddress overload records it in Unmapped. LoadFromFile resets the
 * mapping and that memory but leaves Unmapped as it is.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using LumiSoft.Net.Mime;
using log4net; 
using System.Collections.Generic;
using System.Globalization;

namespace LanvaNo
{
    class UserNamesMapper
    {
        /// <summary>
        /// Maps each unmatched lowercased address to its display name or to a name built by
        /// ParseAddress. It is filled only by the MailboxAddress overload.
        /// </summary>
        public Dictionary<string, string> Unmapped { get { return unmapped; } }

        #region member variables
        /// <summary>
        /// StringDictionary stores keys lowercased and compares them without regard to case. Its
        /// indexer returns null for a missing key, which the lookups test for.
        /// </summary>
        private StringDictionary m_mapping = new StringDictionary();
        /// <summary>
        /// Used as a set with null values, so that each unresolved address is warned about or
        /// recorded only once.
        /// </summary>
        private StringDictionary m_unresolvedAddresses = new StringDictionary();
        private Dictionary<string, string> unmapped = new Dictionary<string,string>();
        #endregion member variables

        #region constructor(s) & destructor
        public UserNamesMapper()
        {
        }
        private string StripDownToPlainMailAddress(string mailAddr)
        {
            mailAddr = mailAddr.Trim();
            int idx, idxLt, idxGt;
            idx = mailAddr.IndexOf(" ");
            idxLt = mailAddr.IndexOf("<");
            idxGt = mailAddr.IndexOf(">");
            if (idxLt >= 0 && idxGt > idxLt)
                return mailAddr.Substring(idxLt + 1, idxGt - idxLt - 1);
            if (idx > 0)
            {
                if (mailAddr.IndexOf('/') > 0)
                    return mailAddr;

                return mailAddr.Substring(idx + 1);
            }
            return mailAddr;
        }

        /// <summary>
        /// Builds a throwaway mapper from two definitions. The mixed-case key in the first one is
        /// folded to lowercase by StringDictionary.
        /// </summary>
        public static void Test()
        {
            UserNamesMapper mapper = new UserNamesMapper();
            mapper.AddItemFromDefinition("aLex@mail.example = Alex Sample ");
            mapper.AddItemFromDefinition("alex.Sample@corp.example = Alex Sample");
        }
        #endregion constructor(s) & destructor

        #region public functions
        /// <summary>
        /// Reads with the system default encoding and passes every line to AddItemFromDefinition.
        /// The mapping is cleared before the file is opened, so a missing file leaves it empty.
        /// </summary>
        public void LoadFromFile(string FileName)
        {
            m_mapping.Clear();
            m_unresolvedAddresses.Clear();
            using (StreamReader sr = new StreamReader(FileName,Encoding.Default))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                    AddItemFromDefinition(line);
                sr.Close();
            }
        }
        #endregion public functions

        #region private functions
        private void AddItemFromDefinition(string str)
        {
            str = str.Trim();
            if (str.Length == 0 || str.StartsWith(";"))
                return;
            int pos = str.IndexOf('=');
            if (pos <= 0)
                return;
            string name = str.Substring(0, pos).Trim();
            string alias = str.Substring(pos + 1).Trim();
            m_mapping[name] = alias;
        }

        public string TranslateName(string sourceName)
        {
            sourceName = sourceName.ToLower().Trim();
            string targetName = m_mapping[StripDownToPlainMailAddress(sourceName)];
            if (targetName == null)
            {
                // The retry lets "alex_sample" find a mapping written as "alex sample".
                targetName = m_mapping[StripDownToPlainMailAddress(sourceName).Replace('_', ' ')];
                if (targetName == null)
                {
                    if (!m_unresolvedAddresses.ContainsKey(sourceName))
                    {
                        m_unresolvedAddresses.Add(sourceName, null);
                        log.WarnFormat(Resource.UserNameMapper_UnmappedAddFoundWarn, sourceName);
                    }
                    targetName = sourceName;
                }
            }
            return targetName;
        }

        public string TranslateName(MailboxAddress address)
        {
            string sourceName = address.EmailAddress;
            sourceName = sourceName.ToLower().Trim();
            string targetName = m_mapping[StripDownToPlainMailAddress(sourceName)];
            if (targetName == null)
            {
                targetName = m_mapping[StripDownToPlainMailAddress(sourceName).Replace('_', ' ')];
                if (targetName == null)
                {
                    if (!m_unresolvedAddresses.ContainsKey(sourceName))
                    {
                        m_unresolvedAddresses.Add(sourceName, null);
                        // Unmapped survives LoadFromFile while the unresolved set is cleared, so
                        // an address seen again after a reload is already present here, and Add
                        // would otherwise throw.
                        if (!unmapped.ContainsKey(sourceName))
                            unmapped.Add(sourceName, ParseAddress(address));
                    }
                    targetName = sourceName;
                }
            }
            return targetName;
        }

        /// <summary>
        /// Uses the display name when it is non-empty. Otherwise the local part is cut at the first
        /// "/", split on "_" and ".", and title-cased in the current UI culture, so
        /// "alex_sample.x/ou" becomes "Alex Sample X".
        /// </summary>
        private string ParseAddress(MailboxAddress address)
        {
            string tmpStr = "";
            if (address.DisplayName != null && address.DisplayName != "")
                tmpStr = address.DisplayName;
            else
            {
                tmpStr = address.LocalPart;
                tmpStr = tmpStr.Split('/')[0];
                string[] res = tmpStr.Split('_', '.');
                StringBuilder str = new StringBuilder();
                foreach (string item in res)
                {
                    str.AppendFormat("{0} ", item);
                }
                tmpStr = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ToTitleCase(str.ToString().Trim());
            }
            return tmpStr;
        }
        #endregion private functions

        #region static variables
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);
        #endregion static variables
    }
}
