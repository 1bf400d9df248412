/*
 * Checks how SettingsManager reads and writes INI files. Each test writes text into a temporary
 * directory owned by the test instance and loads it, or sets properties, calls SaveToFile and
 * reads the result back. The cases cover defaults for missing or unreadable values, section and
 * key names matched ignoring case, whole-file versus in-place writes, and the exceptions for
 * absent or malformed files.
 */
using System;
using System.IO;
using LanvaNo.Settings;
using Xunit;

namespace LanvaNo.Tests
{
	public class SettingsTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

		public SettingsTests() { Directory.CreateDirectory(dir); }

		public void Dispose() { Directory.Delete(dir, true); }

		private string Write(string name, string text)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		private static SettingsManager Load(string path)
		{
			SettingsManager m = new SettingsManager();
			m.InitializeFromFile(path);
			return m;
		}

		[Fact]
		public void ReadsAFullIniWithDefaultsFormatsAndKeywordPairs()
		{
			// Section and key names match ignoring case, ";" lines are comments, and spaces around
			// "=" are optional.
			string path = Write("full.ini",
				"; comment\n[meridian]\nServer = srv\nVaultname = Mail Vault\n\n" +
				"[Mail]\nServer=imap.local\nAccount = Archive\nPort = abc\nUseSSL = yes\nMoveToFolder = \\Done/ \n\n" +
				"[Settings]\nEmailStorageFormat = txt\nProcessSubfolders = True\n\n" +
				"[Filters]\nRequiredInSubject = a=b\n\n" +
				"[Tags]\nProject = ProjectProp\n\n" +
				"[Keywords]\nKeywords1 = invoice\nCategorySet1 = \\Finance\nKeywords7 = quote\n");
			SettingsManager m = Load(path);

			Assert.Equal("srv", m.VaultSettings.ServerName);
			Assert.Equal("Mail Vault", m.VaultSettings.VaultName);
			// Keys missing from the file take defaults: "\" as target folder and "MailAttachment"
			// as reference name.
			Assert.Equal("\\", m.VaultSettings.DefaultTargetFolder);
			Assert.Equal("MailAttachment", m.VaultSettings.MailAttachmentDocRefName);
			Assert.Equal("Archive", m.MailBoxSettings.AccountName);
			// The unreadable Port "abc" falls back to 143.
			Assert.Equal(143, m.MailBoxSettings.Port);
			Assert.Equal("INBOX", m.MailBoxSettings.FolderName);
			// "yes" does not count as true.
			Assert.False(m.MailBoxSettings.UseSSL);
			// Slashes and the trailing space are trimmed from MoveToFolder.
			Assert.Equal("Done", m.MailBoxSettings.MoveToFolder);
			// No [Smtp] section, so the port is the default 25.
			Assert.Equal(25, m.SmtpSettings.Port);
			Assert.Equal(EmailStorageFormat.PlainText, m.ApplicationSettings.EmailStorageFormat);
			Assert.True(m.ApplicationSettings.ProcessSubfolders);
			Assert.True(m.ApplicationSettings.UseSHA1hash);
			Assert.False(m.ApplicationSettings.UseAdvancedSearch);
			// Only the first "=" splits the line, so the value keeps "a=b".
			Assert.Equal("a=b", m.Filters.RequiredInSubject);
			Assert.Equal("ProjectProp", m.TagsCollection.Collection["Project"]);
			Assert.Equal("\\Finance", m.KeywordsAndFoldersCollection.Collection["invoice"]);
			// Keywords7 has no CategorySet7, so its category is null; keyword numbers need not be
			// consecutive.
			Assert.Null(m.KeywordsAndFoldersCollection.Collection["quote"]);
		}

		[Theory]
		[InlineData("HTML", EmailStorageFormat.Html)]
		[InlineData("auto", EmailStorageFormat.Auto)]
		[InlineData("", EmailStorageFormat.Eml)]
		public void StorageFormatWords(string word, EmailStorageFormat expected)
		{
			// The word is matched ignoring case, and an empty word gives Eml.
			string path = Write("format.ini", "[Settings]\nEmailStorageFormat = " + word + "\n");
			Assert.Equal(expected, Load(path).ApplicationSettings.EmailStorageFormat);
		}

		[Fact]
		public void WritesANewFileAndReadsItBack()
		{
			SettingsManager m = new SettingsManager();
			m.VaultSettings.VaultName = "V1";
			m.VaultSettings.DefaultTargetFolder = "Mail";
			m.MailBoxSettings.Port = 993;
			m.MailBoxSettings.UseSSL = true;
			m.ApplicationSettings.EmailStorageFormat = EmailStorageFormat.Html;
			m.TagsCollection.Collection.Add("Client", "ClientProp");
			m.KeywordsAndFoldersCollection.Collection.Add("order", "\\Sales");
			string path = Path.Combine(dir, "new.ini");
			// true writes a whole new file; the in-place update below passes false.
			m.SaveToFile(path, true);

			SettingsManager read = Load(path);
			Assert.Equal("V1", read.VaultSettings.VaultName);
			// The folder comes back with a leading backslash.
			Assert.Equal("\\Mail", read.VaultSettings.DefaultTargetFolder);
			Assert.Equal(993, read.MailBoxSettings.Port);
			Assert.True(read.MailBoxSettings.UseSSL);
			Assert.Equal(EmailStorageFormat.Html, read.ApplicationSettings.EmailStorageFormat);
			Assert.Equal("ClientProp", read.TagsCollection.Collection["Client"]);
			Assert.Equal("\\Sales", read.KeywordsAndFoldersCollection.Collection["order"]);
		}

		[Fact]
		public void UpdatesAnExistingFileInPlace()
		{
			// "[MAIL]" and the lower-case "server" key match the Mail section and its Server key
			// despite case.
			string path = Write("existing.ini",
				"; kept comment\n[MAIL]\nserver = old.host\nExtra = kept\n\n[Custom]\nOwn = value\n");
			SettingsManager m = Load(path);
			m.MailBoxSettings.ServerName = "new.host";
			m.ApplicationSettings.DeleteMessages = true;
			m.SaveToFile(path, false);

			string text = File.ReadAllText(path);
			Assert.Contains("; kept comment", text);
			Assert.Contains("Own = value", text);
			Assert.DoesNotContain("old.host", text);
			SettingsManager read = Load(path);
			Assert.Equal("new.host", read.MailBoxSettings.ServerName);
			Assert.True(read.ApplicationSettings.DeleteMessages);
			// The comment, the unknown key and the [Custom] section all survive the in-place
			// update.
			Assert.Contains("Extra = kept", text);
		}

		[Fact]
		public void MissingFileGivesTheFileNotFoundText()
		{
			string path = Path.Combine(dir, "absent.ini");
			LanvaNoSettingsException ex = Assert.Throws<LanvaNoSettingsException>(() => Load(path));
			Assert.Equal("Configuration file \"" + path + "\" not found", ex.Message);
		}

		[Theory]
		[InlineData("[Mail]\nServer = a\nserver = b\n", "server")]
		[InlineData("Server = a\n[Mail]\nPort = 1\n", null)]
		public void BadFilesAreRefused(string text, string named)
		{
			// The first case repeats a key differing only in case, and the message names the key
			// and the upper-cased section; the second puts a key before any section.
			string path = Write("bad.ini", text);
			LanvaNoSettingsException ex = Assert.Throws<LanvaNoSettingsException>(() => Load(path));
			Assert.NotNull(ex.InnerException);
			if (named != null)
				Assert.Contains("\"" + named + "\" in \"[MAIL]\"", ex.Message);
		}
	}
}
