/*
 * Holds one object per settings section and moves them between memory and an INI file. The
 * constructor creates every section object. InitializeFromFile checks that the file exists, parses
 * it once with IniFile, and hands that parsed file to each section's Read. SaveToFile gathers the
 * sections as IniSection values and gets each one's name/value pairs from DescribeSelf. It either
 * rewrites the whole file from those pairs or updates each key in place through the Windows
 * WritePrivateProfileString call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Collections.Specialized;
using LanvaNo.ConfigurationFile;
using SydaNix;
using log4net;

namespace LanvaNo.Settings
{
	public class SettingsManager
	{
		#region Types declaration

		/// <summary>
		/// Every field is filled in the constructor, so the properties return null only if a caller
		/// assigns null through a setter.
		/// </summary>
		private Vault vault;
		private MailBox mailBox;
		private SmtpBox smtpBox;
		private MailMessage mailMsg;
		private Application app;
		private Tags tags;
		private Filters filters;
		private PropertyMapping propMaps;
		private Assignments assignments;
		private KeywordsAndFolders keywordsAndFolders;
		#endregion

		#region Properties

		public Vault VaultSettings
		{
			get { return vault; }
			set { vault = value; }
		}

		public MailBox MailBoxSettings
		{
			get { return mailBox; }
			set { mailBox = value; }
		}
		public SmtpBox SmtpSettings
		{
			get { return smtpBox; }
			set { smtpBox = value; }
		}
		public MailMessage MailMessageSettings
		{
			get { return mailMsg; }
			set { mailMsg = value; }
		}
		public Application ApplicationSettings
		{
			get { return app; }
			set { app = value; }
		}
		public Tags TagsCollection
		{
			get { return tags; }
			set { tags = value; }
		}
		public Filters Filters
		{
			get { return filters; }
			set { filters = value; }
		}
		public Assignments AssignmentsCollection
		{
			get { return assignments; }
			set { assignments = value; }
		}
		public PropertyMapping PropertyMappingCollection
		{
			get { return propMaps; }
			set { propMaps = value; }
		}
		public KeywordsAndFolders KeywordsAndFoldersCollection
		{
			get { return keywordsAndFolders; }
			set { keywordsAndFolders = value; }
		}
		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Creates every section object up front; loading and saving then work on these same
		/// instances rather than creating new ones.
		/// </summary>
		public SettingsManager()
		{
			vault = new Vault("Meridian");
			mailBox = new MailBox("Mail");
			smtpBox = new SmtpBox("Smtp");
			mailMsg = new MailMessage();
			app = new Application("Settings");
			tags = new Tags("Tags");
			filters = new Filters("Filters");
			propMaps = new PropertyMapping("Property Mapping");
			assignments = new Assignments("Assignments");
			keywordsAndFolders = new KeywordsAndFolders("Keywords");
		}
		#endregion

		#region Init/Save Methods

		/// <summary>
		/// A missing file or any failure while parsing surfaces as LanvaNoSettingsException;
		/// exceptions thrown from the section Read calls below are not wrapped.
		/// </summary>
		public void InitializeFromFile(String iniFileName)
		{
			// Checked first so a missing path gets the resource message naming the file.
			if (!File.Exists(iniFileName))
				throw new LanvaNoSettingsException(
					String.Format(ResourceIni.Settings_FileNotFoundError, iniFileName));
			IniFile file;
			try{
				file = new IniFile(iniFileName);
				file.Read();
			}catch(Exception ex){
				// Keeps the parser's message and passes its exception as inner, so callers can
				// catch a single exception type.
				throw new LanvaNoSettingsException(ex.Message, ex);
			}

			// The file is parsed once above, and this same parsed instance is shared by every
			// section read.
			VaultSettings.Read(file);
			MailBoxSettings.Read(file);
			SmtpSettings.Read(file);
			this.Filters.Read(file);
			ApplicationSettings.Read(file);
			TagsCollection.Read(file);
			AssignmentsCollection.Read(file);

			PropertyMappingCollection.Read(file);
			KeywordsAndFoldersCollection.Read(file);
		}

		/// <summary>
		/// Windows API that sets one key in one section of an INI file, creating the file, section
		/// or key when absent; a zero return means failure.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		static extern long WritePrivateProfileString(String section, String key, String val, String filePath);

		/// <summary>
		/// With createNewConfig true the file is rebuilt from scratch; otherwise each key is
		/// written in place, leaving other sections and keys already in the file as they were.
		/// </summary>
		public void SaveToFile(String fileName, Boolean createNewConfig)
		{
			NameValueCollection nvc;
			// The list order sets the order of sections in a newly created file.
			List<IniSection> sections = new List<IniSection>();
			sections.Add(vault);
			sections.Add(mailBox);
			sections.Add(smtpBox);
			sections.Add(app);
			sections.Add(filters);
			sections.Add(tags);
			sections.Add(propMaps);
			sections.Add(assignments);
			sections.Add(keywordsAndFolders);
			if (createNewConfig)
			{
				//overwrite a file if it already exists
			    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			    {
			        using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
			        {
			            foreach (IniSection section in sections)
			            {
			                nvc = section.DescribeSelf();
			                // Example: a section whose sectionName is Smtp and whose DescribeSelf
			                // returns Port=25 writes "[Smtp]", then "Port = 25", then a blank
			                // line.
			                sw.WriteLine(String.Format("[{0}]", section.sectionName));
			                foreach (String key in nvc.Keys)
			                {
			                    // A key holding several values is written with them joined by
			                    // commas, since that is what the NameValueCollection indexer
			                    // returns.
			                    sw.WriteLine(String.Format("{0} = {1}", key, nvc[key]));
			                }
			                sw.WriteLine();
			            }
			        }
			    }
			}
			else
			{
                //if exists just modify existing file
				foreach (IniSection section in sections)
				{
					// Keys are written one at a time, so a failure partway through leaves the
					// earlier keys already saved in the file.
					nvc = section.DescribeSelf();
					foreach (String key in nvc.Keys)
					{
						// 0 means the file could not be written, so the save is reported as failed.
						if (WritePrivateProfileString(section.sectionName, key, nvc[key], fileName) == 0)
							throw new LanvaNoSettingsException(
								String.Format(ResourceIni.Settings_WriteError, fileName));
					}
				}
			}
		}
		#endregion
	}
}
