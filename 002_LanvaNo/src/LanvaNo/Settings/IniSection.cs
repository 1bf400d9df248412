/*
 * Defines the settings sections that are filled from an IniFile after its Read has run. The
 * fixed-field classes pull named keys from hard-coded section names such as "Meridian" or "Mail",
 * so their sectionName field is used only in error messages. The KeysCollectionIniSection classes
 * copy every key of the section named by sectionName into a NameValueCollection that can be edited
 * through a two-column DataTable. Every Read wraps any failure in a LanvaNoSettingsException that
 * names sectionName, and DescribeSelf returns a name-value view of the values held. If
 * IniFile.Read was never called, the getters return null, so fixed fields take their defaults and
 * key collections stay as they were.
 */
using System;
using System.Text;
using LanvaNo.ConfigurationFile;
using System.Collections.Specialized;
using System.Data;
using SydaNix;

namespace LanvaNo.Settings {
	/// <summary>
	/// Base class for reading ini-file sections.
	/// </summary>
	public abstract class IniSection {
		/// <summary>
		/// string representing section name
		/// </summary>
		public string sectionName;

		/// <summary>
		/// Reads the specific section from Configuration file
		/// </summary>
		/// <param name="iniFile">ConfigurationFile</param>
		public abstract void Read(IniFile iniFile);

		/// <summary>
		/// Returns self description as name-value collection
		/// </summary>
		/// <returns></returns>
		public virtual NameValueCollection DescribeSelf() {
			// Default for sections with nothing to report; MailMessage does not override it, so it
			// returns null there.
			return null;
		}

	}

	/// <summary>
	/// This class is designed to handle ini-file sections that
	/// represent simple collection of strings: key=value
	/// it is not intended to handle complex structure where there are different
	/// keys in different lines of the ini-file
	/// </summary>
	public abstract class KeysCollectionIniSection : IniSection {
		/// <summary>
		/// Stays null unless the subclass constructor assigns it; all four shown subclasses do, and
		/// FromDataTable later replaces it with a new instance.
		/// </summary>
		public NameValueCollection Collection;

		/// <summary>
		/// Processes the ini-file section and stores all key-values into this specific object.
		/// Data from this object then can be presented to the user in appropriate format: sorting, table etc.
		/// </summary>
		/// <param name="iniFile"></param>
		public override void Read(IniFile iniFile) {
			try {
				// GetSectionKeys upper-cases the name, so the section match ignores case; it
				// returns null when the file was not read or the section is absent, and then
				// nothing is added.
				string[] keys = iniFile.GetSectionKeys(sectionName);

				if (keys != null) {

					foreach (string key in keys) {
						// NameValueCollection.Add keeps an existing key and adds to it rather than
						// creating a second entry, so keys seeded by PropertyMapping keep their
						// position. IniFile.Read already rejects a key repeated within one
						// section.
						Collection.Add(key, iniFile.GetString(sectionName, key));
					}
				}
			} catch (Exception ex) {
				// Any failure, including a null Collection, surfaces as a settings exception for
				// this section, with the original as the inner exception.
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		/// <summary>
		/// populates the DataTable from the Collection that
		/// simplifies interaction with sortable collections and datagrid views
		/// </summary>
		/// <param name="tabName">name of the table</param>
		/// <param name="colName1">name of the primary grid column outside settings file</param>
		/// <param name="colName2">name of the secondary grid column outside settings file</param>
		/// <returns></returns>
		protected DataTable ToDataTable(string tabName, string colName1, string colName2) {
			// Builds a new table on every call, so edits made to a returned table reach Collection
			// only when it is passed back through FromDataTable.
			DataTable t = new DataTable();
			t.TableName = tabName;

			DataColumn c = new DataColumn();
			// Resolves to the string type, so both columns hold text.
			c.DataType = System.Type.GetType("System.String");
			c.ColumnName = colName1;
			c.Caption = colName1;
			t.Columns.Add(c);

			c = new DataColumn();
			c.DataType = System.Type.GetType("System.String");
			c.ColumnName = colName2;
			c.Caption = colName2;
			t.Columns.Add(c);


			// Rows follow the key order of Collection: column 0 holds the key and column 1 the
			// value.
			foreach (string key in Collection.AllKeys) {
				DataRow row = t.NewRow();

				row[0] = key;
				row[1] = Collection[key];


				t.Rows.Add(row);
			}

			return t;
		}

		/// <summary>
		/// populates the NameValueCollection from the DataTable
		/// deleted rows are kept as keys without value
		/// </summary>
		/// <param name="dt"></param>
		protected void FromDataTable(DataTable dt) {
			// A null table leaves the current Collection untouched.
			if (dt == null)
				return;

			// The collection is rebuilt from scratch, so keys missing from the table, such as
			// PropertyMapping's seeded names, are dropped.
			Collection = new NameValueCollection(dt.Rows.Count);
			foreach (DataRow r in dt.Rows) {
				// A deleted row's current values cannot be read, so its key comes from the
				// Original version and is stored with a null value as a deletion marker.
				if (r.RowState == DataRowState.Deleted)
					Collection.Add(r[0, DataRowVersion.Original].ToString(), null);
				else {
					// Rows whose key is blank after trimming are skipped; the key itself is stored
					// untrimmed.
					if (r[0].ToString().Trim() != "") {
						// A key whose earlier entry is only a deletion marker still reads as null
						// here, so a live row with the same key is accepted. Since
						// NameValueCollection ignores case by default, "Foo" and "foo" count as
						// duplicates.
						if (Collection[r[0].ToString()] != null)
							throw new LanvaNoSettingsException(
								String.Format("Duplicate values are not allowed in {0} [{1}]", 
									this.sectionName, dt.Columns[0].ColumnName));
						else
							Collection.Add(r[0].ToString(), r[1].ToString());
					}
				}
			}
		}
	}

	/// <summary>
	/// Represents settings for connection to Optiity Vault
	/// </summary>
	public class Vault : IniSection {
		private string serverName = "";
		private string vaultName = "";
		private string workArea = "";
		private string defaultTargetFolder = "";
		private string mailAttachmentDocRefName;
		private string mailAttachmentDocTypeName;
		private string mailMessageDocTypeName;
		public string ServerName {
			get { return serverName; }
			set { serverName = value; }
		}

		public string VaultName {
			get { return vaultName; }
			set { vaultName = value; }
		}

		public string WorkArea {
			get { return workArea; }
			set { workArea = value; }
		}

		public string DefaultTargetFolder {
			get { return defaultTargetFolder; }
			set {
				// Prefixes a backslash to any non-empty path that lacks one; for example, "Docs"
				// becomes "\Docs", while "" and "\Docs" stay as they are.
				if (value != string.Empty && !value.StartsWith("\\"))
					value = "\\" + value;
				defaultTargetFolder = value;
			}
		}

		public string MailAttachmentDocRefName {
			get { return mailAttachmentDocRefName; }
			set { mailAttachmentDocRefName = value; }
		}

		public string MailAttachmentDocTypeName {
			get { return mailAttachmentDocTypeName; }
			set { mailAttachmentDocTypeName = value; }
		}

		public string MailMessageDocTypeName {
			get { return mailMessageDocTypeName; }
			set { mailMessageDocTypeName = value; }
		}

		public Vault(string SectionName) {
			sectionName = SectionName;
		}

		/// <summary>
		/// Assigns the fields directly, bypassing the DefaultTargetFolder setter, so a file value
		/// of "Docs" is kept without the leading backslash.
		/// </summary>
		public override void Read(IniFile iniFile) {
			try {
				// Lookups use the fixed "Meridian" section regardless of sectionName. A default
				// applies only when the key is absent: "Server=" yields "".
				serverName = iniFile.GetStringValue("Meridian", "Server", "");
				vaultName = iniFile.GetStringValue("Meridian", "Vaultname", "");
				workArea = iniFile.GetStringValue("Meridian", "WorkArea", "");
				// The default is a single backslash.
				defaultTargetFolder = iniFile.GetStringValue("Meridian", "DefaultTargetFolder", "\\");
				mailAttachmentDocRefName = iniFile.GetStringValue("Meridian", "MailAttachmentDocRefName", "MailAttachment");
				mailAttachmentDocTypeName = iniFile.GetStringValue("Meridian", "MailAttachmentDocTypeName", "MailAttachment");
				mailMessageDocTypeName = iniFile.GetStringValue("Meridian", "MailMessageDocTypeName", "MailMessage");
			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		/// <summary>
		/// The keys are the same ones Read looks up in the file.
		/// </summary>
		public override NameValueCollection DescribeSelf() {
			return new NameValueCollection() { 
                {"Server", serverName}, 
                {"Vaultname", vaultName}, 
                {"WorkArea", workArea}, 
                {"MailAttachmentDocRefName", this.mailAttachmentDocRefName},
                {"MailAttachmentDocTypeName", this.mailAttachmentDocTypeName},
                {"MailMessageDocTypeName", this.mailMessageDocTypeName},
                {"DefaultTargetFolder", defaultTargetFolder}
            };
		}
	}
	/// <summary>
	/// Represents Mailbox settings
	/// </summary>
	public class MailBox : IniSection {
		private string serverName = "";
		private string accountName = "";
		private string password = "";
		/// <summary>
		/// "INBOX" is the value until Read assigns the file's value or the default.
		/// </summary>
		private string folderName = "INBOX";
		private string moveToFolder = "";
		private bool useSSL = false;
		private int port = 143;

		public string ServerName {
			get { return serverName; }
			set { serverName = value; }
		}

		public string AccountName {
			get { return accountName; }
			set { accountName = value; }
		}

		public string Password {
			get { return password; }
			set { password = value; }
		}

		public string FolderName {
			get { return folderName; }
			// An empty string is ignored and the previous folder is kept; any other value,
			// including null, is stored.
			set { if(value != "") {folderName = value;} }
		}

		public string MoveToFolder {
			get { return moveToFolder; }
			set { moveToFolder = value; }
		}

		public bool UseSSL {
			get { return useSSL; }
			set { useSSL = value; }
		}

		public int Port {
			get { return port; }
			set { port = value; }
		}

		public MailBox(string SectionName) {
			sectionName = SectionName;
		}

		/// <summary>
		/// Reads from the fixed "Mail" section; "FolderName=" in the file stores "", since Read
		/// does not go through the FolderName setter.
		/// </summary>
		public override void Read(IniFile iniFile) {
			try {
				serverName = iniFile.GetStringValue("Mail", "Server", "");
				accountName = iniFile.GetStringValue("Mail", "Account", "");
				password = iniFile.GetStringValue("Mail", "Password", "");
				folderName = iniFile.GetStringValue("Mail", "FolderName", "INBOX");
				// Strips backslashes, forward slashes and spaces from both ends, so "\Archive/ "
				// becomes "Archive"; embedded separators stay.
				moveToFolder = iniFile.GetStringValue("Mail", "MoveToFolder", "").Trim(new char[] { '\\','/',' ' });
				// Boolean.TryParse accepts only "true" or "false" in any case, so "1" or "yes"
				// falls back to false.
				useSSL = iniFile.GetBooleanValue("Mail", "UseSSL", false);
				// A non-numeric value such as "abc" falls back to 143, the usual IMAP port; any
				// value that parses is kept without a range check, negatives included.
				port = iniFile.GetIntegerValue("Mail", "Port", 143);
			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		public override NameValueCollection DescribeSelf() {
			return new NameValueCollection() { 
                {"Server", serverName}, 
                {"Account", accountName}, 
                {"Password", password}, 
                {"Port", port.ToString()}, 
                {"UseSSL", useSSL.ToString()}, 
                {"FolderName", folderName},
                {"MoveToFolder", moveToFolder},
            };
		}
	}

	/// <summary>
	/// Represents SmtpBox settings (not in use in this assembly)
	/// </summary>
	public class SmtpBox : IniSection {
		private string serverName = "";
		private string mailboxName = "";
		private string displayName = "";
		private string accountName = "";
		private string password = "";
		private bool useSSL = false;
		/// <summary>
		/// 25 is the usual SMTP port, and it is also the default Read uses when the key is missing
		/// or unparsable.
		/// </summary>
		private int port = 25;

		public string ServerName {
			get { return serverName; }
			set { serverName = value; }
		}

		public string MailboxName {
			get { return mailboxName; }
			set { mailboxName = value; }
		}

		public string DisplayName {
			get { return displayName; }
			set { displayName = value; }
		}

		public string AccountName {
			get { return accountName; }
			set { accountName = value; }
		}

		public string Password {
			get { return password; }
			set { password = value; }
		}

		public bool UseSSL {
			get { return useSSL; }
			set { useSSL = value; }
		}

		public int Port {
			get { return port; }
			set { port = value; }
		}

		public SmtpBox(string SectionName) {
			sectionName = SectionName;
		}

		/// <summary>
		/// Reads from the fixed "Smtp" section, with the same fallback rules as MailBox.Read.
		/// </summary>
		public override void Read(IniFile iniFile) {
			try {
				serverName = iniFile.GetStringValue("Smtp", "Server", "");
				mailboxName = iniFile.GetStringValue("Smtp", "Mailbox", "");
				displayName = iniFile.GetStringValue("Smtp", "DisplayName", "");
				accountName = iniFile.GetStringValue("Smtp", "Account", "");
				password = iniFile.GetStringValue("Smtp", "Password", "");
				useSSL = iniFile.GetBooleanValue("Smtp", "UseSSL", false);
				port = iniFile.GetIntegerValue("Smtp", "Port", 25);
			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		public override NameValueCollection DescribeSelf() {
			return new NameValueCollection() { 
                {"Server", serverName}, 
                {"Mailbox", mailboxName}, 
                {"DisplayName", displayName}, 
                {"Account", accountName}, 
                {"Password", password}, 
                {"Port",port.ToString()}, 
                {"UseSSL",useSSL.ToString()}
            };
		}
	}

	/// <summary>
	/// Holds names of the Optiity Vault properties assigned
	/// to the specific message properties.
	/// If user changes the config-file then these settings may need to be changed.
	/// </summary>
	public class MailMessage : IniSection {
		/// <summary>
		/// Each field's value equals its property name, and Read never changes them, so the getters
		/// always return these names; they match the keys that PropertyMapping seeds.
		/// </summary>
		private string subject = "Subject";
		private string from = "From";
		private string to = "To";
		private string cc = "CC";
		private string crc32 = "CRC32";
		private string dateSent = "DateSent";
		private string dateReceived = "DateReceived";
		private string messageID = "MessageID";
		private string inReplyTo = "InReplyTo";
		private string originalTo = "OriginalTo";
		private string originalCC = "OriginalCC";
		private string originalFrom = "OriginalFrom";
		private string categorizationProperty = "CategorizationProperty";
		
		private string fullPath = "FullPath";
		private string currentFolder = "CurrentFolder"; // this cannot be changed by user, this is a system prop name

		public string Subject { get { return subject; } }
		public string From { get { return from; } }
		public string To { get { return to; } }
		public string CC { get { return cc; } }
		public string Crc32 {get { return crc32; }}
		public string DateSent { get { return dateSent; } }
		public string DateReceived { get { return dateReceived; } }
		public string MessageID { get { return messageID; } }
		public string InReplyTo { get { return inReplyTo; } }
		public string OriginalTo { get { return originalTo; } }
		public string OriginalCC { get { return originalCC; } }
		public string OriginalFrom { get { return originalFrom; } }
		public string CategorizationProperty { get { return categorizationProperty; } }
		public string FullPath { get { return fullPath; } }
		public string CurrentFolder { get { return currentFolder; } }

		/// <summary>
		/// Does nothing, so the file has no effect on this section, and sectionName stays null
		/// because there is no constructor.
		/// </summary>
		public override void Read(IniFile iniFile) {
		}
	}

	/// <summary>
	/// Simple application settings.
	/// </summary>
	public class Application : IniSection {
		private bool deleteMessages = false;
		private bool generateThumbnails = false;
		private bool allowImportAttachmentsAsVersions = false;
		/// <summary>
		/// The initializer and Read's default agree here (true); most other flags default to false
		/// in both.
		/// </summary>
		private bool useSHA1hash = true;
		private bool simpleAttachmentNaming = false;
		private EmailStorageFormat storageFormat;
		/// <summary>
		/// Initialized to true, but Read passes false as the default, so after Read a missing key
		/// yields false.
		/// </summary>
		private bool useAdvancedSearch = true;
		private bool logSkippedMessages = false;
		private bool importForUnmapped = true;
		private bool storeUnmappedUsers = false;
		private bool useCaseSensitiveSearch = false;
		private bool matchWholeWord = false;
		private bool dateReceivedIsNullIfMissing = false;
		private string unmappedUsersFile = "Unmapped.txt";
		/// <summary>
		/// Neither this nor unmappedUsersFile is read from the file, and StemmingLanguage has no
		/// setter, so it always returns "English".
		/// </summary>
		private string stemmingLanguage = "English";
		private bool useStemming = false;
		private bool removeProcessedTags = false;
		private bool useStatusNotification = false;
		private bool processSubfolders = false;

		public bool DeleteMessages {
			get { return deleteMessages; }
			set { deleteMessages = value; }
		}
		public bool AllowImportAttachmentsAsVersions {
			get { return allowImportAttachmentsAsVersions; }
			set { allowImportAttachmentsAsVersions = value; }
		}
		public bool UseSHA1hash {
			get { return useSHA1hash; }
			set { useSHA1hash = value; }
		}
		public bool SimpleAttachmentNaming {
			get { return simpleAttachmentNaming; }
			set { simpleAttachmentNaming = value; }
		}
		public EmailStorageFormat EmailStorageFormat {
			get { return storageFormat; }
			set { storageFormat = value; }
		}
		public bool LogSkipped {
			get { return logSkippedMessages; }
			set { logSkippedMessages = value; }
		}
		public bool UseAdvancedSearch {
			get { return useAdvancedSearch; }
			set { useAdvancedSearch = value; }
		}
		public bool GenerateThumbnails {
			get { return generateThumbnails; }
			set { generateThumbnails = value; }
		}
		public bool ImportForUnmapped {
			get { return importForUnmapped; }
			set { importForUnmapped = value; }
		}
		public bool StoreUnmappedUsers {
			get { return storeUnmappedUsers; }
			set { storeUnmappedUsers = value; }
		}
		public bool UseCaseSensitiveSearch {
			get { return useCaseSensitiveSearch; }
			set { useCaseSensitiveSearch = value; }
		}
		public bool DateReceivedIsNullIfMissing {
			get { return dateReceivedIsNullIfMissing; }
			set { dateReceivedIsNullIfMissing = value; }
		}
		public bool ProcessSubfolders {
			get { return processSubfolders; }
			set { processSubfolders = value; }
		}
		public string UnmappedUsersFile { 
			get { return unmappedUsersFile; } 
			set { unmappedUsersFile = value; } 
		}
		public string StemmingLanguage {
			get { return stemmingLanguage;}
		}
		public bool UseStemming {
			get { return useStemming; }
			set { useStemming = value; }
		}
		public bool MatchWholeWord {
			get { return matchWholeWord; }
			set { matchWholeWord = value; }
		}
		public bool RemoveProcessedTags {
			get { return removeProcessedTags; }
			set { removeProcessedTags = value; }
		}
		public bool UseStatusNotification {
			get { return useStatusNotification; }
			set { useStatusNotification = value; }
		}

		public Application(string SectionName) {
			sectionName = SectionName;
		}

		/// <summary>
		/// All flags come from the fixed "Settings" section; each falls back to its default when
		/// the key is absent or is not "true"/"false".
		/// </summary>
		public override void Read(IniFile iniFile) {
			try {
				deleteMessages = iniFile.GetBooleanValue("Settings", "DeleteMessages", false);
				logSkippedMessages = iniFile.GetBooleanValue("Settings", "LogSkipped", false);
				useAdvancedSearch = iniFile.GetBooleanValue("Settings", "UseAdvancedSearch", false);
				useCaseSensitiveSearch = iniFile.GetBooleanValue("Settings", "UseCaseSensitiveSearch", false);
				// This is the one flag besides UseSHA1hash that defaults to true.
				importForUnmapped = iniFile.GetBooleanValue("Settings", "ImportForUnmapped", true);
				storeUnmappedUsers = iniFile.GetBooleanValue("Settings", "StoreUnmappedUsers", false);
				generateThumbnails = iniFile.GetBooleanValue("Settings", "GenerateThumbnails", false);
				useStemming = iniFile.GetBooleanValue("Settings", "UseStemming", false);
				matchWholeWord = iniFile.GetBooleanValue("Settings", "MatchWholeWord", false);
				dateReceivedIsNullIfMissing = iniFile.GetBooleanValue("Settings", "DateReceivedIsNullIfMissing", false);
				removeProcessedTags = iniFile.GetBooleanValue("Settings", "RemoveProcessedTags", false);
				useStatusNotification = iniFile.GetBooleanValue("Settings", "UseStatusNotification", false);
				processSubfolders = iniFile.GetBooleanValue("Settings", "ProcessSubfolders", false);
				allowImportAttachmentsAsVersions = iniFile.GetBooleanValue("Settings", "AllowImportAttachmentsAsVersions", false);
				useSHA1hash = iniFile.GetBooleanValue("Settings", "UseSHA1hash", true);
				simpleAttachmentNaming = iniFile.GetBooleanValue("Settings", "SimpleAttachmentNaming", false);
				// The value is lower-cased before matching, so "TXT" and "txt" both select
				// PlainText.
				switch(iniFile.GetStringValue("Settings", "EmailStorageFormat", "EML").ToLower()) {
					case "plaintext":
					case "txt":
						storageFormat = EmailStorageFormat.PlainText;
						break;
					case "htm":
					case "html":
						storageFormat = EmailStorageFormat.Html;
						break;
					case "auto":
						storageFormat = EmailStorageFormat.Auto;
						break;
					// Every unrecognized value, including "eml", a misspelling or the "EML"
					// default, selects Eml.
					default:
						storageFormat = EmailStorageFormat.Eml;
						break;
				}

			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}

		}

		/// <summary>
		/// storageFormat is written as its member name, which Read matches case-insensitively:
		/// "PlainText" reads back as "plaintext", and "Html" and "Auto" likewise, while "Eml" falls
		/// to the default branch and still yields Eml.
		/// </summary>
		public override NameValueCollection DescribeSelf() {
			return new NameValueCollection() { 
                {"EmailStorageFormat", storageFormat.ToString()}, 
                {"DeleteMessages", deleteMessages.ToString()}, 
                {"LogSkipped", logSkippedMessages.ToString()}, 
                {"UseAdvancedSearch", useAdvancedSearch.ToString()},
                {"UseCaseSensitiveSearch", useCaseSensitiveSearch.ToString()},
                {"MatchWholeWord", matchWholeWord.ToString()},
                {"GenerateThumbnails", generateThumbnails.ToString()},
                {"AllowImportAttachmentsAsVersions", allowImportAttachmentsAsVersions.ToString()},
                {"UseSHA1hash", useSHA1hash.ToString()},
                {"SimpleAttachmentNaming", simpleAttachmentNaming.ToString()},
                {"UseStemming", useStemming.ToString()},
                {"ImportForUnmapped", importForUnmapped.ToString()},
                {"StoreUnmappedUsers", storeUnmappedUsers.ToString()},
                {"RemoveProcessedTags", removeProcessedTags.ToString()},
                {"UseStatusNotification", useStatusNotification.ToString()},
                {"ProcessSubfolders", processSubfolders.ToString()}
            };
		}

	}

	/// <summary>
	/// These settings tell processor how to decide wether
	/// this message is worth of processing or not
	/// </summary>
	public class Filters : IniSection {
		/// <summary>
		/// All five filters default to "" and are read from the fixed "Filters" section without any
		/// parsing of their contents.
		/// </summary>
		private string requiredInSubject = "";
		private string requiredInBody = "";
		private string ignoreIfSubjectContains = "";
		private string ignoreIfBodyContains = "";
		private string ignoreAttachments = "";

		public string RequiredInSubject {
			get { return requiredInSubject; }
			set { requiredInSubject = value; }
		}

		public string RequiredInBody {
			get { return requiredInBody; }
			set { requiredInBody = value; }
		}

		public string IgnoreIfSubjectContains {
			get { return ignoreIfSubjectContains; }
			set { ignoreIfSubjectContains = value; }
		}

		public string IgnoreIfBodyContains {
			get { return ignoreIfBodyContains; }
			set { ignoreIfBodyContains = value; }
		}

		public string IgnoreAttachments {
			get { return ignoreAttachments; }
			set { ignoreAttachments = value; }
		}

		public Filters(string SectionName) {
			sectionName = SectionName;
		}

		public override void Read(IniFile iniFile) {
			try {
				requiredInSubject = iniFile.GetStringValue("Filters", "RequiredInSubject", "");
				requiredInBody = iniFile.GetStringValue("Filters", "RequiredInBody", "");
				ignoreIfSubjectContains = iniFile.GetStringValue("Filters", "IgnoreIfSubjectContains", "");
				ignoreIfBodyContains = iniFile.GetStringValue("Filters", "IgnoreIfBodyContains", "");
				ignoreAttachments = iniFile.GetStringValue("Filters", "IgnoreAttachments", "");
			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		public override NameValueCollection DescribeSelf() {
			return new NameValueCollection() { 
                {"RequiredInSubject", requiredInSubject}, 
                {"RequiredInBody", requiredInBody}, 
                {"IgnoreIfSubjectContains", ignoreIfSubjectContains}, 
                {"IgnoreIfBodyContains", ignoreIfBodyContains}, 
                {"IgnoreAttachments",ignoreAttachments} 
            };
		}

	}

	/// <summary>
	/// Holds the collection of [tags]
	/// </summary>
	public class Tags : KeysCollectionIniSection {
		/// <summary>
		/// The getter builds a fresh "tags" table, and the setter replaces Collection with the
		/// table's rows.
		/// </summary>
		public DataTable DataTablePresentation {
			get { return base.ToDataTable("tags", ResourceIni.Settings_TagsColumnName1, ResourceIni.Settings_TagsColumnName2); }
			set { base.FromDataTable(value); }
		}

		public Tags(string SectionName) {
			Collection = new NameValueCollection();
			this.sectionName = SectionName;
		}

		/// <summary>
		/// Returns the live collection rather than a copy, so changes made by the caller affect
		/// this section.
		/// </summary>
		public override NameValueCollection DescribeSelf() {
			return Collection;
		}

	}

	/// <summary>
	/// Holds collection of [mapping] parameters
	/// </summary>
	public class PropertyMapping : KeysCollectionIniSection {
		public DataTable DataTablePresentation {
			get {
				return base.ToDataTable("mapping", ResourceIni.Settings_MappingColumnName1, ResourceIni.Settings_MappingColumnName2);
			}
			set {
				base.FromDataTable(value);
			}
		}

		public PropertyMapping(string SectionName) {
			this.sectionName = SectionName;
			Collection = new NameValueCollection();
			// Seeds the mapping keys with null values in a fixed order, matching MailMessage's
			// names, so the grid lists them even before the file is read; Read then fills them
			// without adding duplicates.
			Collection.Add("Subject", null);
			Collection.Add("From", null);
			Collection.Add("To", null);
			Collection.Add("CC", null);
			Collection.Add("CRC32", null);
			Collection.Add("DateSent", null);
			Collection.Add("DateReceived", null);
			Collection.Add("MessageID", null);
			Collection.Add("InReplyTo", null);
			Collection.Add("OriginalTo", null);
			Collection.Add("OriginalCC", null);
			Collection.Add("OriginalFrom", null);
			Collection.Add("CategorizationProperty", null);
			Collection.Add("FullPath", null);
			Collection.Add("CurrentFolder", null);
		}

		/// <summary>
		/// Like Tags, this exposes the live collection.
		/// </summary>
		public override NameValueCollection DescribeSelf() {
			return Collection;
		}
	}

	/// <summary>
	/// Holds [assignments] definitions
	/// </summary>
	public class Assignments : KeysCollectionIniSection {
		public DataTable DataTablePresentation {
			get {
				return base.ToDataTable("assignments", ResourceIni.Settings_AssignmentsColumnName1, ResourceIni.Settings_AssignmentsColumnName2);
			}
			set {
				base.FromDataTable(value);
			}
		}

		/// <summary>
		/// Starts empty; entries come only from the file or from the DataTable setter.
		/// </summary>
		public Assignments(string SectionName) {
			this.sectionName = SectionName;
			Collection = new NameValueCollection();
		}

		public override NameValueCollection DescribeSelf() {
			return Collection;
		}

	}

	/// <summary>
	/// Holds auto-categorization definitions
	/// </summary>
	public class KeywordsAndFolders : KeysCollectionIniSection {
		/// <summary>
		/// The table is named "categorization", and its rows are keyword phrases paired with
		/// category sets.
		/// </summary>
		public DataTable DataTablePresentation {
			get { return ToDataTable("categorization", ResourceIni.Settings_KeywordsColumnName1, ResourceIni.Settings_KeywordsColumnName2); }
			set { FromDataTable(value); }
		}

		public KeywordsAndFolders(string SectionName) {
			Collection = new NameValueCollection();
			this.sectionName = SectionName;
		}

		/// <summary>
		/// Declared with new, not override, so a call through an IniSection or
		/// KeysCollectionIniSection reference runs the base Read, which copies the raw keys
		/// instead.
		/// </summary>
		public new void Read(IniFile iniFile) {
			try {
				string[] keys = iniFile.GetSectionKeys(sectionName);

				if (keys != null) {
					foreach (string key in keys) {
						// Only keys starting with "Keywords" in any case are used; "CategorySet"
						// keys are fetched through their partner rather than copied on their own.
						if (key.StartsWith("Keywords", StringComparison.InvariantCultureIgnoreCase)) {
							string phrase = iniFile.GetString(sectionName, key);
							// "Keywords" is 8 characters long, so "Keywords3" yields suffix "3"
							// and the lookup of "CategorySet3"; a missing partner gives a null
							// value.
							string cset = iniFile.GetString(sectionName, "CategorySet" + key.Substring(8));

							// The phrase becomes the key and the category set its value; a phrase
							// repeated under two Keywords entries ends up as one key holding both
							// values.
							Collection.Add(phrase, cset);
						}
					}
				}
			} catch (Exception ex) {
				throw new LanvaNoSettingsException(
					string.Format(ResourceIni.Settings_PropertyInitError, this.sectionName), ex);
			}
		}

		/// <summary>
		/// Rebuilds the numbered ini layout from the phrase-to-category map, the reverse of Read.
		/// </summary>
		public override NameValueCollection DescribeSelf() {
			int i = 0;
			NameValueCollection result = new NameValueCollection();

			// Enumerating a NameValueCollection yields its keys; keys with a null value, such as
			// deletion markers or phrases without a category set, are skipped.
			foreach (string key in Collection) {
				if (Collection[key] != null) {
					// The counter increments only when a pair is written, so numbering has no
					// gaps: for {"invoice":"Finance", "x":null, "memo":"HR"}, the result is
					// Keywords1=invoice, CategorySet1=Finance, Keywords2=memo, CategorySet2=HR.
					result.Add(string.Format("Keywords{0}", ++i), key);
					result.Add(string.Format("CategorySet{0}", i), Collection[key]);
				}
			}

			return result;
		}

	}
}
