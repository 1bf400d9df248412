using System;
using System.Text;
using System.IO;
using System.Collections.Specialized;
using System.Collections;
using System.Threading;
using System.Reflection;
using log4net;
using SydaNix;

namespace LanvaNo.ConfigurationFile {
	/// <summary>
	/// Object used to read IniFile
	/// </summary>
	public class IniFile {
		/// <summary>
		/// The logger is named after the declaring type's short name rather than its full name, so
		/// log4net configuration must refer to it as "IniFile".
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);
		private string fileName;
		private Hashtable m_sections;

		/// <summary>
		/// Initializes IniFile for specific file.
		/// Does NOT check for file existence, let client check and
		/// determine what exception to throw.
		/// </summary>
		/// <param name="fileName"></param>
		public IniFile(string fileName) {
			this.fileName = fileName;
		}

		/// <summary>
		/// Reads the content of the file.
		/// Considers [SectionName] with different cases as the same.
		/// Agnostic to the structure of ini-file parameters. Treats all the same.
		/// </summary>
		public void Read() {
			// Each Read call starts over with an empty table, so nothing from an earlier read is
			// kept.
			m_sections = new Hashtable();
			int codepage = Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
			log.DebugFormat("Codepage = {0}", codepage);
			log.DebugFormat("Encoding = {0}", Encoding.GetEncoding(codepage).EncodingName);
			
			// Encoding.Default is the system ANSI code page; the code page logged above comes from
			// the current thread's culture, and the two may differ.
			using (StreamReader iniReader = new StreamReader(fileName, Encoding.Default)) {
				string curSectionName = null;
				string bufer;
				NameValueCollection curSection = null;

				while ((bufer = iniReader.ReadLine()) != null) {
					bufer = bufer.Trim();

					if (bufer.Length == 0 || bufer.StartsWith(";")) {
						continue;
					}

					if (bufer.StartsWith("[")) 
					{   // start of new section
						// Section names are upper-cased here and in every lookup, which makes them
						// case-insensitive. Anything after "[" becomes the name once every "]" is
						// removed, so "[Mail] x" gives "MAIL X".
						curSectionName = bufer.Remove(0, 1).Replace("]", "").Trim().ToUpper();
						// The collection for a section is created only when its first key arrives,
						// so an empty section never appears in the table.
						curSection = null;
						continue;
					}

					// The line is split on the first '=' only, so a value may itself contain '='.
					// A line with no '=' is skipped without any error.
					string[] splitBufer = bufer.Split(new char[] { '=' }, 2);
					if (splitBufer.Length != 2) {
						continue;
					}

					// we have a parameter
					if (curSection == null) {   // start of new section
						curSection = new NameValueCollection();
						// Hashtable.Add throws if the same section name shows up again with keys,
						// so one section cannot be spread over two headers. Keys written before
						// any header go under a null name, and Hashtable.Add throws for that as
						// well.
						m_sections.Add(curSectionName, curSection);
					}

					// A repeated key inside one section throws instead of overwriting. The lookup
					// uses NameValueCollection's default comparer, which ignores case.
					if (curSection.GetValues(splitBufer[0].Trim()) != null) {
						throw new Exception(
							string.Format(ResourceIni.IniFile_MultipleRefsError, splitBufer[0].Trim(), curSectionName));
					}

					curSection.Add(splitBufer[0].Trim(), splitBufer[1].Trim());
				}

				iniReader.Close();
			}

		}

		/// <summary>
		/// Getting all keynames in section.
		/// </summary>
		/// <param name="SectionName"></param>
		public string[] GetSectionKeys(string SectionName) {
			// Returns null both before Read has been called and when the section is absent;
			// callers treat the two cases the same way.
			if (m_sections == null)
				return null;

			NameValueCollection section = (NameValueCollection)m_sections[SectionName.ToUpper()];
			if (section == null)
				return null;

			return section.AllKeys;
		}

		/// <summary>
		/// Get the keyvalue for the selectedsection and KeyName
		/// </summary>
		/// <returns>string if found, otherwise null</returns>
		public string GetString(string SectionName, string KeyName) {
			if (m_sections == null)
				return null;

			NameValueCollection section = (NameValueCollection)m_sections[SectionName.ToUpper()];

			if (section != null)
				return section[KeyName];

			return null;
		}

		public string GetStringValue(string SectionName, string KeyName, string DefaultValue) {
			string keyValue = this.GetString(SectionName, KeyName);

			if (keyValue == null)
				keyValue = DefaultValue;

			return keyValue;
		}

		/// <summary>
		/// A missing key or an unparseable value returns the default. For example, "Port=abc" gives
		/// 143 for the Mail section.
		/// </summary>
		public int GetIntegerValue(string SectionName, string KeyName, int DefaultValue) {
			string keyValue = this.GetString(SectionName, KeyName);

			int retVal;
			if (Int32.TryParse(keyValue, out retVal))
				return retVal;
			else
				return DefaultValue;
		}

		/// <summary>
		/// Boolean.TryParse accepts only "true" or "false" in any case, so "1" or "yes" falls back
		/// to the default.
		/// </summary>
		public bool GetBooleanValue(string SectionName, string KeyName, bool DefaultValue) {
			string keyValue = this.GetString(SectionName, KeyName);

			bool retVal;
			if (Boolean.TryParse(keyValue, out retVal))
				return retVal;
			else
				return DefaultValue;
		}

		public bool IsSectionAvailable(string sectionName) {
			// Unlike the other getters, this one has no null check for the table, so it throws if
			// it is called before Read.
			if (m_sections[sectionName.ToUpper()] != null)
				return true;

			return false;
		}
	}
}
