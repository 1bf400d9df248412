/*
 * Runs the built importer end to end. New gives each case its own mail account, app copy, vault
 * folder with definitions.txt and registry folder. Msg builds the messages the fixture seeds, and
 * Run writes the settings INI and waits for the process. Assertions then check vault documents,
 * their .amdoc records, the per-account log, the console output, the mailbox and the SMTP sink.
 * Expected log lines are built from the importer's resource texts through fx.Text and fx.Lead.
 * Cases run more than once reuse their account, app and vault, so later runs see what earlier ones
 * left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MailKit;
using MimeKit;
using Xunit;

namespace LanvaNo.Tests
{
	/// <summary>
	/// Runs LanvaNo.exe as the user would (mono LanvaNo.exe settings.ini) against Dovecot, the vault
	/// stand-in in a temp folder and an SMTP sink, and checks vault, mailbox, log and sink.
	/// </summary>
	[Collection("Importer")]
	public class ImporterTests
	{
		/// <summary>
		/// The vault definitions the default case gets: document types, a reference type, typed
		/// properties, a Customers list, a Projects table with Name;Code rows and a Drafts work
		/// area. Tests name these in their Assignments and WorkArea settings.
		/// </summary>
		private const string Defs =
			"[DocumentTypes]\nMailMessage\nMailAttachment\n[ReferenceTypes]\nMailAttachment\n" +
			"[Properties]\nSubject=Character\nFrom=Character\nTo=Character\nHash=Character\nCategory=Character\n" +
			"Project=Character\nCustomer=Character\nCode=Character\nCount=Integer\n" +
			"[List Customers]\nAcme\nGlobex\n[Table Projects]\nName;Code\nApollo;A1\nGemini;G2\n[WorkAreas]\nDrafts\n";

		private readonly ImporterFixture fx;

		/// <summary>
		/// xunit injects the shared collection fixture here because of [Collection("Importer")].
		/// </summary>
		public ImporterTests(ImporterFixture fx) { this.fx = fx; }

		private class Case
		{
			/// <summary>
			/// Log and Console start as "", so assertions on a case that has not run see empty text
			/// rather than null.
			/// </summary>
			public string Account, App, Dir, Vault, Ini, Registry, Log = "", Console = "";
		}

		private Case New(string account, string defs = Defs, params string[] appSettings)
		{
			// The account name also names the app copy and the case folder, so it must be unique
			// in the collection, or NewApp's File.Copy throws.
			Case c = new Case { Account = account, App = fx.NewApp(account, appSettings), Dir = Path.Combine(fx.Root, "cases", account) };
			// <Dir>/vroot/srv/V1 matches Server=srv and Vaultname=V1 in the base INI, with
			// <Dir>/vroot passed as IXVORA_VAULT_ROOT.
			c.Vault = Path.Combine(c.Dir, "vroot", "srv", "V1");
			c.Registry = Path.Combine(c.Dir, "registry");
			Directory.CreateDirectory(c.Vault);
			Directory.CreateDirectory(c.Registry);
			// Passing null for defs leaves the vault without definitions.txt.
			if (defs != null)
				File.WriteAllText(Path.Combine(c.Vault, "definitions.txt"), defs);
			c.Ini = Path.Combine(c.Dir, "settings.ini");
			return c;
		}

		/// <summary>The settings INI: a working base, with the given "[Section]\nKey=Value" lines set over it.</summary>
		private string Ini(Case c, string extra)
		{
			// The base settings take the vault srv/V1 with target folder \Mail, this case's
			// account on the fixture IMAP server reading INBOX, logging of skipped messages, the
			// SMTP sink and the property mapping. The extra text is appended after them, so its
			// lines override.
			string text = "[Meridian]\nServer=srv\nVaultname=V1\nDefaultTargetFolder=\\Mail\n" +
				"[Mail]\nServer=127.0.0.1\nPort=" + fx.ImapPort + "\nAccount=" + c.Account + "\nPassword=" + ImporterFixture.Password + "\nFolderName=INBOX\n" +
				"[Settings]\nLogSkipped=True\n" +
				"[Smtp]\nServer=127.0.0.1\nPort=" + fx.SmtpPort + "\nMailbox=archiver@example.com\nDisplayName=Archiver\n" +
				"[Property Mapping]\nSubject=Subject\nFrom=From\nTo=To\nCRC32=Hash\nCategorizationProperty=Category\n" + extra;
			// Sections are kept as an ordered list, so the output keeps first-seen order, and a
			// repeated header joins the earlier section.
			List<KeyValuePair<string, List<string[]>>> sections = new List<KeyValuePair<string, List<string[]>>>();
			List<string[]> cur = null;
			foreach (string line in text.Split('\n').Where(l => l.Trim() != ""))
			{
				if (line.StartsWith("["))
				{
					cur = sections.Where(s => s.Key == line).Select(s => s.Value).FirstOrDefault();
					if (cur == null)
						sections.Add(new KeyValuePair<string, List<string[]>>(line, cur = new List<string[]>()));
					continue;
				}
				// The line is split at the first '=' only, so values may contain '='. A key
				// already in the section is removed first, so the later value wins and moves to
				// the end. For example, extra "[Meridian]\nVaultname=Missing" leaves Server=srv
				// and DefaultTargetFolder=\Mail in place, followed by Vaultname=Missing.
				string[] kv = line.Split(new[] { '=' }, 2);
				cur.RemoveAll(e => e[0] == kv[0]);
				cur.Add(kv);
			}
			// Writes each section as its header line followed by key=value lines, all ending in
			// '\n'.
			return string.Concat(sections.Select(s => s.Key + "\n" + string.Concat(s.Value.Select(kv => kv[0] + "=" + kv[1] + "\n"))));
		}

		private Case Run(Case c, string extra = "", int timeoutSeconds = 90)
		{
			// The INI is rebuilt from the base each time, so extras from an earlier Run on the
			// same case do not carry over.
			File.WriteAllText(c.Ini, Ini(c, extra));
			StringBuilder output = new StringBuilder();
			using (Process p = fx.Start(c.App, c.Ini, Path.Combine(c.Dir, "vroot"), c.Registry, output))
			{
				if (!p.WaitForExit(timeoutSeconds * 1000))
				{
					// A run that overruns is killed and reported with everything it printed so
					// far.
					p.Kill();
					throw new TimeoutException("LanvaNo.exe did not end:\n" + output);
				}
				// WaitForExit() without a timeout also waits until the asynchronous output
				// handlers have drained, so output is complete before it is read.
				p.WaitForExit();
			}
			c.Console = output.ToString();
			c.Log = ReadLog(c);
			return c;
		}

		private static string ReadLog(Case c)
		{
			// Logs live under <app>/Logs/<account lower-cased>. All *.log files there are
			// concatenated, and a missing folder gives "".
			string dir = Path.Combine(c.App, "Logs", c.Account.ToLower());
			return Directory.Exists(dir) ? string.Concat(Directory.GetFiles(dir, "*.log").Select(File.ReadAllText)) : "";
		}

		private static MimeMessage Msg(string subject, string body, string from = "alice@example.com", string to = "bob@example.com",
			string html = null, params Tuple<string, byte[]>[] attachments)
		{
			MimeMessage m = new MimeMessage();
			m.From.Add(MailboxAddress.Parse(from));
			m.To.Add(MailboxAddress.Parse(to));
			m.Subject = subject;
			// A fresh random Message-ID per message, so identical subjects still make distinct
			// messages.
			m.MessageId = Guid.NewGuid().ToString("N") + "@example.com";
			m.Date = new DateTimeOffset(2025, 3, 3, 10, 0, 0, TimeSpan.Zero);
			// With no attachments and no html this is a single text part; otherwise BodyBuilder
			// makes a multipart. Every attachment is typed application/octet-stream.
			BodyBuilder b = new BodyBuilder { TextBody = body, HtmlBody = html };
			foreach (Tuple<string, byte[]> a in attachments)
				b.Attachments.Add(a.Item1, a.Item2, new ContentType("application", "octet-stream"));
			m.Body = b.ToMessageBody();
			return m;
		}

		private static Tuple<string, byte[]> Att(string name, string content) { return Tuple.Create(name, Encoding.ASCII.GetBytes(content)); }

		/// <summary>Vault documents as relative paths, without records and definitions.</summary>
		private static List<string> Docs(Case c)
		{
			// Paths are relative to the vault with '/' separators, and .amdoc records and
			// definitions.txt are excluded. Ordinal sorting makes the expected arrays stable:
			// "Mail/First (1).eml" sorts before "Mail/First.eml" because ' ' (0x20) is below '.'
			// (0x2E).
			return Directory.GetFiles(c.Vault, "*", SearchOption.AllDirectories)
				.Select(f => f.Substring(c.Vault.Length + 1))
				.Where(f => !f.EndsWith(".amdoc") && f != "definitions.txt").OrderBy(f => f, StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// Each document's record sits beside it, with ".amdoc" appended to the full file name.
		/// </summary>
		private static string Record(Case c, string rel) { return File.ReadAllText(Path.Combine(c.Vault, rel + ".amdoc")); }

		private string Summary(int processed, int imported, int skipped, int failed)
		{
			// The four status lines are joined with Environment.NewLine, so the log must hold them
			// consecutively and in this order.
			return string.Join(Environment.NewLine, string.Format(fx.Text("ImportStatus_ProcessedNum"), processed),
				string.Format(fx.Text("ImportStatus_ImportedNum"), imported), string.Format(fx.Text("ImportStatus_SkippedNum"), skipped),
				string.Format(fx.Text("ImportStatus_FailedNum"), failed));
		}

		// ---- settings file

		[Fact]
		public void MissingOrBadSettingsAreReportedOnConsoleAndInErrorsTxt()
		{
			Case c = New("badsettings");
			string errors = Path.Combine(c.App, "Errors.txt");
			fx.Append(c.Account, "INBOX", Msg("Kept", "text"));

			StringBuilder output = new StringBuilder();
			string absent = Path.Combine(c.Dir, "absent.ini");
			// The INI path does not exist. The importer must still report it on the console and
			// append it to Errors.txt in its app folder.
			using (Process p = fx.Start(c.App, absent, c.Dir, c.Registry, output)) { Assert.True(p.WaitForExit(60000)); p.WaitForExit(); }
			Assert.Contains(fx.Text("Program_ReadConfigError1"), output.ToString());
			Assert.Contains(absent, File.ReadAllText(errors));

			// The same key appears twice in one section, differing only in case. The second run
			// adds one more non-empty line to Errors.txt, and that line names the key.
			File.WriteAllText(c.Ini, "[Mail]\nServer = a\nserver = b\n");
			output.Clear();
			using (Process p = fx.Start(c.App, c.Ini, c.Dir, c.Registry, output)) { Assert.True(p.WaitForExit(60000)); p.WaitForExit(); }
			string[] lines = File.ReadAllLines(errors).Where(l => l != "").ToArray();
			Assert.Equal(2, lines.Length);
			Assert.StartsWith(fx.Text("Program_ReadConfigError1"), lines[1]);
			Assert.Contains("server", lines[1]);
			// No Logs folder shows that settings errors end the run before the per-account log
			// starts, and the seeded message stays.
			Assert.False(Directory.Exists(Path.Combine(c.App, "Logs")));
			Assert.Equal(new[] { "Kept" }, fx.Subjects(c.Account, "INBOX"));
		}

		// ---- a plain run

		[Fact]
		public void ImportsMessageAndAttachmentWithPropertiesHashAndReferenceAndLogsPerAccount()
		{
			// The mixed-case account checks that ReadLog's lower-cased log folder is where the log
			// really lands.
			Case c = New("PlainRun");
			fx.Append(c.Account, "INBOX", Msg("Quote for March", "Please see the quote.", "Alice <alice@example.com>", "bob@example.com", null, Att("quote.pdf", "PDF-CONTENT")));
			Run(c);

			// The message is stored under \Mail named from its subject with .eml, and the
			// attachment keeps its own file name.
			Assert.Equal(new[] { "Mail/Quote for March.eml", "Mail/quote.pdf" }, Docs(c));
			string msg = Record(c, "Mail/Quote for March.eml");
			string att = Record(c, "Mail/quote.pdf");
			Assert.Contains("DocType=MailMessage", msg);
			Assert.Contains("Property.Subject=Quote for March", msg);
			Assert.Contains("Property.From=alice@example.com", msg);
			Assert.Contains("Property.To=bob@example.com", msg);
			// Takes the attachment's vault ID from its record. The message record must reference
			// that ID with reference type MailAttachment.
			string attId = att.Split('\n').First(l => l.StartsWith("ID=")).Substring(3).Trim();
			Assert.Contains("Reference=" + attId + " MailAttachment", msg);
			Assert.Contains("DocType=MailAttachment", att);
			// SHA-1 of the attachment's bytes in the hash property
			Assert.Contains("Property.Hash=" + BitConverter.ToString(System.Security.Cryptography.SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes("PDF-CONTENT"))).Replace("-", "").ToLowerInvariant(), att);
			// The stored .eml holds the raw message, headers included.
			Assert.Contains("Subject: Quote for March", File.ReadAllText(Path.Combine(c.Vault, "Mail", "Quote for March.eml")));
			// log under Logs/<account lower-cased>, ending with the summary
			Assert.Contains(fx.Text("Program_ProgramStartMsg"), c.Log);
			Assert.Contains(Summary(1, 1, 0, 0), c.Log);
			Assert.Contains(fx.Text("Program_ProgramCompleteMsg"), c.Log);
			Assert.Contains(fx.Text("Program_ProgramStartMsg"), c.Console);
			// neither MoveToFolder nor DeleteMessages: the message stays
			Assert.Equal(new[] { "Quote for March" }, fx.Subjects(c.Account, "INBOX"));
		}

		// ---- prerequisites

		[Fact]
		public void PrerequisitesListEveryProblemAndNothingIsRead()
		{
			// Definitions that lack MailAttachment, mark the main area read-only and type Hash as
			// Integer. The INI then adds a target folder with "..", a From mapping to the
			// undefined property Sender, assignments from the unknown Customers and Nowhere
			// sources, and an unbalanced advanced query. Each problem must appear in the log.
			Case c = New("prereq", "[DocumentTypes]\nMailMessage\n[Properties]\nSubject=Character\nHash=Integer\n[Options]\nMainAreaReadOnly=true\n");
			fx.Append(c.Account, "INBOX", Msg("Untouched", "text"));
			Run(c, "[Meridian]\nDefaultTargetFolder=\\Mail\\..\n[Property Mapping]\nFrom=Sender\n" +
				"[Assignments]\nCustomer=@Customers\nCode=Nowhere(Code)\n[Settings]\nUseAdvancedSearch=True\n[Filters]\nRequiredInSubject=(open AND\n");

			Assert.Contains(fx.Text("MailProcessor_CheckError"), c.Log);
			Assert.Contains(fx.Text("MailProcessor_CheckErrorMsg1"), c.Log);
			Assert.Contains(string.Format(fx.Text("Facade_DocTypeNotDefinedMsg"), "MailAttachment"), c.Log);
			Assert.Contains(string.Format(fx.Text("Facade_RefTypeNotDefinedMsg"), "MailAttachment"), c.Log);
			Assert.Contains(fx.Lead("Util_CheckFoldersMsg4"), c.Log);
			Assert.Contains("'Sender'", c.Log);
			Assert.Contains("Customers", c.Log);
			Assert.Contains("Nowhere", c.Log);
			Assert.Contains(string.Format(fx.Text("MailProcessor_CheckPropsSha1Error"), "Hash"), c.Log);
			Assert.Contains(string.Format(fx.Text("MailProcessor_CheckFiltersError"), "RequiredInSubject"), c.Log);
			Assert.Contains(fx.Text("Program_ProgramTerminateMsg"), c.Log);
			// GetHeadersMsg missing from the log shows the checks stopped the run before any mail
			// was read.
			Assert.DoesNotContain(fx.Text("MailProcessor_GetHeadersMsg"), c.Log);
			Assert.Empty(Docs(c));
			Assert.Equal(new[] { "Untouched" }, fx.Subjects(c.Account, "INBOX"));
		}

		/// <summary>
		/// One case run three times. The vault folder is shared, so documents from the last run
		/// land beside anything stored earlier.
		/// </summary>
		[Fact]
		public void VaultAndWorkArea()
		{
			// a vault that does not exist ends the run before mail is read
			Case c = New("vaultcheck");
			fx.Append(c.Account, "INBOX", Msg("Draft", "text"));
			Run(c, "[Meridian]\nVaultname=Missing\n");
			// The format arguments are the vault name, then the server name.
			Assert.Contains(string.Format(fx.Text("MailProcessor_OpenVaultError"), "Missing", "srv"), c.Log);
			Assert.Contains(fx.Text("Program_ProgramTerminateMsg"), c.Log);
			Assert.DoesNotContain(fx.Text("MailProcessor_GetHeadersMsg"), c.Log);

			// an unknown work area is refused; a known one takes the documents
			Run(c, "[Meridian]\nWorkArea=Nope\n");
			Assert.Contains(string.Format(fx.Text("Facade_WorkAreaNotAvailableError"), "Nope", "V1"), c.Log);
			Assert.Empty(Docs(c));
			Run(c, "[Meridian]\nWorkArea=Drafts\n");
			// A work area's documents go under WorkAreas/<area> inside the vault folder.
			Assert.Equal(new[] { "WorkAreas/Drafts/Mail/Draft.eml" }, Docs(c));
		}

		// ---- mailbox

		[Fact]
		public void ReadsSubfoldersSkipsDeletedAndReportsMailboxErrors()
		{
			Case c = New("subfolders");
			fx.CreateInboxFolder(c.Account, "Sub");
			fx.Append(c.Account, "INBOX", Msg("In inbox", "a"));
			// The message is stored with the \Deleted flag, which the importer must skip.
			fx.Append(c.Account, "INBOX", MessageFlags.Deleted, Msg("Marked deleted", "b"));
			fx.Append(c.Account, "INBOX.Sub", Msg("In sub", "c"));

			Run(c);
			Assert.Equal(new[] { "Mail/In inbox.eml" }, Docs(c));
			Assert.Contains(fx.Lead("MailProcessor_MessageMarkedDeleted"), c.Log);

			// The second run includes INBOX.Sub and moves what it imports to Done. Afterwards the
			// subfolder is empty and INBOX keeps only the message marked deleted.
			Run(c, "[Settings]\nProcessSubfolders=True\n[Mail]\nMoveToFolder=Done\n");
			Assert.Contains("Mail/In sub.eml", Docs(c));
			Assert.DoesNotContain("Mail/Marked deleted.eml", Docs(c));
			Assert.Empty(fx.Subjects(c.Account, "INBOX.Sub"));
			Assert.Equal(new[] { "Marked deleted" }, fx.Subjects(c.Account, "INBOX"));

			// The fixture's static passdb accepts nothing but Password, so the login fails and the
			// run terminates.
			Run(c, "[Mail]\nPassword=wrong\n");
			Assert.Contains(fx.Text("MailProcessor_MailServerConnectFailureError3") + fx.Text("MailProcessor_MailServerConnectFailureError2"), c.Log);
			Assert.Contains(fx.Text("Program_ProgramTerminateMsg"), c.Log);
		}

		// ---- filters

		[Fact]
		public void SubstringFiltersWholeWordCaseAndBody()
		{
			Case c = New("filterstd");
			// Only "Invoice 42" should pass. "Invoices list" fails the whole-word match, and
			// "invoice spam" hits the subject ignore. "Invoice 43" hits the body ignore, since
			// "PROMO" matches "promo" without case sensitivity. That gives processed 4, imported 1
			// and skipped 3.
			fx.Append(c.Account, "INBOX", Msg("Invoice 42", "pay now"), Msg("Invoices list", "pay"), Msg("invoice spam", "x"),
				Msg("Invoice 43", "contains promo inside"));
			Run(c, "[Settings]\nMatchWholeWord=True\n[Filters]\nRequiredInSubject=invoice\nIgnoreIfSubjectContains=spam\nIgnoreIfBodyContains=PROMO\n");

			Assert.Equal(new[] { "Mail/Invoice 42.eml" }, Docs(c));
			Assert.Contains(Summary(4, 1, 3, 0), c.Log);
			// The skip reason is nested: SkipMsg2 with the subject label for the required-subject
			// filter, and SkipMsg1 with the body label for the ignore-body filter.
			Assert.Contains(string.Format(fx.Text("MailProcessor_SkipMessageMsg"), "Invoices list", string.Format(fx.Text("MailProcessor_SkipMsg2"), fx.Text("MailProcessor_MessageSubjectMsg"))), c.Log);
			Assert.Contains(string.Format(fx.Text("MailProcessor_SkipMessageMsg"), "Invoice 43", string.Format(fx.Text("MailProcessor_SkipMsg1"), fx.Text("MailProcessor_MessageBodyMsg"))), c.Log);
			// skipped messages stay in the mailbox (the imported one too: no move, no delete)
			Assert.Equal(4, fx.Subjects(c.Account, "INBOX").Count);

			Case cs = New("filtercase");
			fx.Append(cs.Account, "INBOX", Msg("Invoice 1", "a"), Msg("invoice 2", "b"));
			// With case-sensitive search, "Invoice 1" no longer matches "invoice".
			Run(cs, "[Settings]\nUseCaseSensitiveSearch=True\n[Filters]\nRequiredInSubject=invoice\n");
			Assert.Equal(new[] { "Mail/invoice 2.eml" }, Docs(cs));
		}

		[Fact]
		public void AdvancedLuceneQueriesCaseSensitiveAndStemming()
		{
			Case c = New("filteradv");
			fx.Append(c.Account, "INBOX", Msg("Alpha report", "x"), Msg("alpha report", "y"), Msg("Alpha draft", "z"));
			// A case-sensitive Lucene query. "alpha report" fails on case and "Alpha draft" lacks
			// "report".
			Run(c, "[Settings]\nUseAdvancedSearch=True\nUseCaseSensitiveSearch=True\n[Filters]\nRequiredInSubject=Alpha AND report\n");
			Assert.Equal(new[] { "Mail/Alpha report.eml" }, Docs(c));

			Case s = New("filterstem");
			fx.Append(s.Account, "INBOX", Msg("One", "The dogs were running fast"), Msg("Two", "The cat walked"));
			// With stemming, "run" matches "running" in the first body. The second message has no
			// form of the word and is skipped.
			Run(s, "[Settings]\nUseAdvancedSearch=True\nUseStemming=True\n[Filters]\nRequiredInBody=run\n");
			Assert.Equal(new[] { "Mail/One.eml" }, Docs(s));
			Assert.Contains(Summary(2, 1, 1, 0), s.Log);
		}

		// ---- storage, properties, users, attachments

		[Fact]
		public void StorageFormatsAndTags()
		{
			Case c = New("formats");
			fx.Append(c.Account, "INBOX", Msg("Rich", "plain part", html: "<p>Hello <b>rich</b> %Project=Apollo%</p>"), Msg("Plain", "Just text %Project=Gemini% end"));
			// Auto stores the HTML message as .htm and the plain one as .txt. RemoveProcessedTags
			// strips the %Project=...% tag from the stored text, while the tag still sets the
			// Project property.
			Run(c, "[Settings]\nEmailStorageFormat=Auto\nRemoveProcessedTags=True\n[Tags]\nProject=Project\n");
			Assert.Equal(new[] { "Mail/Plain.txt", "Mail/Rich.htm" }, Docs(c));
			Assert.Contains("<b>rich</b>", File.ReadAllText(Path.Combine(c.Vault, "Mail", "Rich.htm")));
			string plain = File.ReadAllText(Path.Combine(c.Vault, "Mail", "Plain.txt"));
			Assert.Contains("Just text", plain);
			Assert.DoesNotContain("%Project", plain);
			Assert.Contains("Property.Project=Gemini", Record(c, "Mail/Plain.txt"));

			Case t = New("formattxt");
			fx.Append(t.Account, "INBOX", Msg("Rich", "plain part %Project=Apollo%", html: "<p>Hello</p>"));
			// With Txt and without RemoveProcessedTags, the plain part is stored with its tag
			// intact, and the property is still set.
			Run(t, "[Settings]\nEmailStorageFormat=Txt\n[Tags]\nProject=Project\n");
			Assert.Equal(new[] { "Mail/Rich.txt" }, Docs(t));
			Assert.Contains("%Project=Apollo%", File.ReadAllText(Path.Combine(t.Vault, "Mail", "Rich.txt")));
			Assert.Contains("Property.Project=Apollo", Record(t, "Mail/Rich.txt"));

			// an inline image followed by a plain attachment: the HTML still points at the stored image
			Case h = New("formathtml");
			BodyBuilder b = new BodyBuilder { HtmlBody = "<p><img src=\"cid:logo.png@1\"></p>" };
			// The image's Content-ID matches the cid: link in the HTML. The stored .htm must point
			// at the stored file name instead.
			b.LinkedResources.Add("logo.png", Encoding.ASCII.GetBytes("PNG"), new ContentType("image", "png")).ContentId = "logo.png@1";
			b.Attachments.Add("notes.pdf", Encoding.ASCII.GetBytes("notes"), new ContentType("application", "pdf"));
			MimeMessage inline = Msg("Inline", "");
			inline.Body = b.ToMessageBody();
			fx.Append(h.Account, "INBOX", inline);
			Run(h, "[Settings]\nEmailStorageFormat=Html\n");
			Assert.Contains("src=\"logo.png\"", File.ReadAllText(Path.Combine(h.Vault, "Mail", "Inline.htm")));
		}

		[Fact]
		public void KeywordCategoriesAndAssignmentsFromListsAndTables()
		{
			Case c = New("keywords");
			fx.Append(c.Account, "INBOX", Msg("Order from Acme", "Project code A1, invoice attached"), Msg("Hello", "nothing here"));
			// Keyword sets match across subject and body: "invoice" is in the body and "order" in
			// the subject. The assignments pick Acme from the Customers list and A1 from the Code
			// column of Projects.
			Run(c, "[Keywords]\nKeywords1=invoice\nCategorySet1=\\Finance\nKeywords2=order\nCategorySet2=\\Sales\n" +
				"[Assignments]\nCustomer=@Customers\nCode=Projects(Code)\n");
			string hit = Record(c, "Mail/Order from Acme.eml");
			// The record lists both categories between semicolons, each with its backslash
			// doubled.
			Assert.Contains("Property.Category=;\\\\Finance;\\\\Sales;", hit);
			// assignment names come lower-cased from the program's StringDictionary; the vault ignores case
			Assert.Contains("property.customer=;acme;", hit.ToLower());
			Assert.Contains("property.code=;a1;", hit.ToLower());
			string miss = Record(c, "Mail/Hello.eml");
			// A message with no keyword or assignment hit gets no Category or Customer line at
			// all.
			Assert.DoesNotContain("Property.Category", miss);
			Assert.DoesNotContain("Property.Customer", miss);
		}

		[Fact]
		public void UserNamesMappingAndUnmappedList()
		{
			Case c = New("usernames");
			// A mapping file in the app folder: a ';' comment line, then "address = name" lines.
			File.WriteAllText(Path.Combine(c.App, "UserNamesMappings.txt"), "; users\nalice@example.com = Alice Sample\nbob@example.com = Bob Sample\n");
			fx.Append(c.Account, "INBOX", Msg("Mapped", "a"), Msg("Stranger", "b", "eve@elsewhere.org"));
			// With ImportForUnmapped=False the message from the unmapped sender is not stored.
			// StoreUnmappedUsers lists its address in Unmapped.txt under Logs.
			Run(c, "[Settings]\nImportForUnmapped=False\nStoreUnmappedUsers=True\n");

			Assert.Equal(new[] { "Mail/Mapped.eml" }, Docs(c));
			string rec = Record(c, "Mail/Mapped.eml");
			Assert.Contains("Property.From=Alice Sample", rec);
			Assert.Contains("Property.To=Bob Sample", rec);
			Assert.Contains(string.Format(fx.Text("MailProcessor_UnmappedUserWarn"), "Stranger"), c.Log);
			string unmapped = Directory.GetFiles(Path.Combine(c.App, "Logs"), "Unmapped.txt", SearchOption.AllDirectories).Single();
			Assert.Contains("eve@elsewhere.org", File.ReadAllText(unmapped));
			Assert.DoesNotContain("alice", File.ReadAllText(unmapped));
			// Neither MoveToFolder nor DeleteMessages is set, so both messages stay.
			Assert.Equal(2, fx.Subjects(c.Account, "INBOX").Count);
		}

		[Fact]
		public void AttachmentsIgnoredRepeatedClashingAndVersions()
		{
			Case c = New("attachments");
			// Second repeats First's report.pdf bytes, and Third has a report.pdf with other
			// bytes. The last message reuses the subject "First".
			fx.Append(c.Account, "INBOX",
				Msg("First", "a", attachments: new[] { Att("report.pdf", "one"), Att("scratch.tmp", "junk") }),
				Msg("Second", "b", attachments: new[] { Att("report.pdf", "one") }),
				Msg("Third", "c", attachments: new[] { Att("report.pdf", "two") }),
				Msg("First", "d"));
			Run(c, "[Filters]\nIgnoreAttachments=*.tmp\n");

			// The repeated attachment adds no file. Changed content and a reused subject both get
			// " (1)" before the extension.
			Assert.Equal(new[] { "Mail/First (1).eml", "Mail/First.eml", "Mail/Second.eml", "Mail/Third.eml", "Mail/report (1).pdf", "Mail/report.pdf" }, Docs(c));
			Assert.Contains(string.Format(fx.Text("MailProcessor_AttachFilteredOut"), "scratch.tmp"), c.Log);
			// The matched document's path in the log uses the vault's backslash form.
			Assert.Contains(string.Format(fx.Text("MailProcessor_CrcMatchMsg"), "\\Mail\\report.pdf"), c.Log);
			string id1 = Record(c, "Mail/report.pdf").Split('\n').First(l => l.StartsWith("ID=")).Substring(3).Trim();
			string id2 = Record(c, "Mail/report (1).pdf").Split('\n').First(l => l.StartsWith("ID=")).Substring(3).Trim();
			Assert.Contains("Reference=" + id1, Record(c, "Mail/Second.eml"));
			Assert.Contains("Reference=" + id2, Record(c, "Mail/Third.eml"));
			Assert.Equal("two", File.ReadAllText(Path.Combine(c.Vault, "Mail", "report (1).pdf")));

			Case v = New("versions");
			fx.Append(v.Account, "INBOX", Msg("First", "a", attachments: new[] { Att("report.pdf", "one") }),
				Msg("Third", "c", attachments: new[] { Att("report.pdf", "two") }));
			// With versions allowed, the changed report.pdf replaces the current file. The older
			// content is kept as report.pdf.v1, and the record says Version=2.
			Run(v, "[Settings]\nAllowImportAttachmentsAsVersions=True\n");
			Assert.Equal(new[] { "Mail/First.eml", "Mail/Third.eml", "Mail/report.pdf", "Mail/report.pdf.v1" }, Docs(v));
			Assert.Equal("two", File.ReadAllText(Path.Combine(v.Vault, "Mail", "report.pdf")));
			Assert.Contains("Version=2", Record(v, "Mail/report.pdf"));
		}

		[Fact]
		public void FailedMessageIsRevokedAndLeftInTheMailbox()
		{
			Case c = New("failed");
			// a second attachment whose name is too long for the file system makes the message fail
			fx.Append(c.Account, "INBOX", Msg("Good", "fine", attachments: new[] { Att("g.pdf", "g") }),
				Msg("Broken", "x", attachments: new[] { Att("a.pdf", "first"), Att(new string('b', 300) + ".pdf", "second") }));
			// DeleteMessages removes only Good. The failed message is kept for another try.
			Run(c, "[Settings]\nDeleteMessages=True\n");

			Assert.Equal(new[] { "Mail/Good.eml", "Mail/g.pdf" }, Docs(c));
			Assert.Contains(fx.Text("MailProcessor_TransactionRevokedWarn"), c.Log);
			Assert.Contains(Summary(2, 1, 0, 1), c.Log);
			Assert.Equal(new[] { "Broken" }, fx.Subjects(c.Account, "INBOX"));
		}

		// ---- move or delete

		[Fact]
		public void MovesOrDeletesImportedMessagesOnly()
		{
			Case m = New("move");
			fx.Append(m.Account, "INBOX", Msg("Keep me", "x"), Msg("Take me", "y"));
			// Only the imported message moves. The backslash in the setting becomes a nested
			// folder.
			Run(m, "[Mail]\nMoveToFolder=Done\\2009\n[Filters]\nRequiredInSubject=Take\n");
			Assert.Equal(new[] { "Keep me" }, fx.Subjects(m.Account, "INBOX"));
			Assert.Equal(new[] { "Take me" }, fx.Subjects(m.Account, "Done.2009")); // nested: the test Dovecot's separator is '.'

			Case d = New("delete");
			fx.Append(d.Account, "INBOX", Msg("Keep me", "x"), Msg("Take me", "y"));
			Run(d, "[Settings]\nDeleteMessages=True\n[Filters]\nRequiredInSubject=Take\n");
			Assert.Equal(new[] { "Keep me" }, fx.Subjects(d.Account, "INBOX"));
			// Deleting must not create an Archive folder; Subjects gives null for a folder that
			// does not exist.
			Assert.Null(fx.Subjects(d.Account, "Archive"));
			Assert.Equal(new[] { "Mail/Take me.eml" }, Docs(d));
		}

		// ---- notices

		[Fact]
		public void MailsSendersTheStatusesChosenInTheExeConfig()
		{
			// The notification choices go into the exe config's appSettings, not the INI.
			Case c = New("notices", Defs, "NotifyAboutSucceeded=true", "NotifyAboutSkipped=false");
			// Subjects carry the account name because the SMTP sink's output accumulates across
			// all tests.
			fx.Append(c.Account, "INBOX", Msg("Notice ok " + c.Account, "x", "carol@example.com"), Msg("Notice skip " + c.Account, "y", "dave@example.com"));
			Run(c, "[Settings]\nUseStatusNotification=True\n[Filters]\nRequiredInSubject=ok\n");

			Assert.Contains(string.Format(fx.Text("ImportStatus_CompletedMsg"), fx.Text("Smtp_NotificatorName")), c.Log);
			string sink = "";
			// Polls the sink up to 50 times, 100 ms apart, about 5 seconds, for mail sent after
			// the run.
			for (int i = 0; i < 50 && !sink.Contains("Notice ok " + c.Account); i++) { Thread.Sleep(100); sink = fx.SmtpOutput; }
			Assert.Contains("Subject: Succeeded: Notice ok " + c.Account, sink);
			Assert.Contains("carol@example.com", sink);
			Assert.DoesNotContain("Notice skip " + c.Account, sink);
		}

		// ---- Ctrl+C and UI culture

		[Fact]
		public void CtrlCStopsTheRunCleanly()
		{
			Case c = New("ctrlc");
			Random r = new Random(1);
			// 200 messages, each with 40000 random bytes from a seeded Random, so the run lasts
			// long enough to be interrupted partway.
			MimeMessage[] many = Enumerable.Range(1, 200).Select(i =>
			{
				byte[] data = new byte[40000];
				r.NextBytes(data);
				return Msg("Bulk " + i, "x", attachments: new[] { Tuple.Create("f" + i + ".bin", data) });
			}).ToArray();
			fx.Append(c.Account, "INBOX", many);

			// Started directly instead of through Run, so the test can signal the process while it
			// works.
			File.WriteAllText(c.Ini, Ini(c, ""));
			StringBuilder output = new StringBuilder();
			using (Process p = fx.Start(c.App, c.Ini, Path.Combine(c.Dir, "vroot"), c.Registry, output))
			{
				string first = string.Format(fx.Text("MailProcessor_StoreMessageMsg1"), "\\Mail\\Bulk 1.eml");
				// Waits up to 600 × 50 ms = 30 seconds for the first stored message, then sends
				// SIGINT whether or not it appeared.
				for (int i = 0; i < 600 && !output.ToString().Contains(first); i++) Thread.Sleep(50);
				ImporterFixture.Exec("kill", "-INT " + p.Id);
				Assert.True(p.WaitForExit(60000));
				Assert.Equal(0, p.ExitCode);
			}
			// Run did not read the log here, so it is read by hand after exit.
			c.Log = ReadLog(c);
			Assert.Contains(string.Format(fx.Text("Program_OnConsolEventMsg"), "CTRL_C_EVENT"), c.Log);
			Assert.Contains(fx.Text("MailProcessor_ForceCloseException"), c.Log);
			Assert.Contains(fx.Text("Program_Summary"), c.Log);
			Assert.Contains(fx.Text("Program_ProgramCompleteMsg"), c.Log);
			int stored = Docs(c).Count(d => d.EndsWith(".eml"));
			// Some but not all of the 200 messages may be stored.
			Assert.InRange(stored, 1, 199);
			// each stored message is whole: its attachment is there too
			Assert.Equal(stored, Docs(c).Count(d => d.EndsWith(".bin")));
		}

		[Fact]
		public void UiCultureFromProductRegistryKeyOrUICultureSetting()
		{
			Case c = New("culture");
			// Fakes mono's registry as folders, each holding a values.xml with its values. Active
			// Product names the product, and its currentversion subkey holds Language=GER, which
			// must give culture "de".
			string key = Path.Combine(c.Registry, "LocalMachine", "software", "teldavio");
			Directory.CreateDirectory(Path.Combine(key, "prod", "currentversion"));
			File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"Active Product\" type=\"string\">Prod</value>\n</values>");
			File.WriteAllText(Path.Combine(key, "prod", "currentversion", "values.xml"), "<values>\n<value name=\"Language\" type=\"string\">GER</value>\n</values>");
			Run(c);
			Assert.Contains(string.Format(fx.Text("Program_SetUICultureMsg"), "de"), c.Log);
			Assert.DoesNotContain(fx.Text("Program_ICnotInstalledWarn"), c.Log);

			Case o = New("culturecfg", Defs, "UICulture=fr");
			// Shares the first case's registry, which says GER. Getting "fr" shows that UICulture
			// in the exe config wins over the registry.
			o.Registry = c.Registry;
			Run(o);
			Assert.Contains(string.Format(fx.Text("Program_SetUICultureMsg"), "fr"), o.Log);

			// an active product without its own key keeps the system culture, and the run goes on
			Case g = New("culturegone");
			key = Path.Combine(g.Registry, "LocalMachine", "software", "teldavio");
			Directory.CreateDirectory(key);
			// The active product "Gone" has no subkey. The importer warns, keeps the system
			// culture and completes.
			File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"Active Product\" type=\"string\">Gone</value>\n</values>");
			Run(g);
			Assert.Contains(fx.Text("Program_ICnotInstalledWarn"), g.Log);
			Assert.Contains(fx.Text("Program_ProgramCompleteMsg"), g.Log);
		}
	}
}
