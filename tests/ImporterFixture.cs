/*
 * Starts one Dovecot IMAP server and one Python debugging SMTP server for the whole "Importer"
 * test collection. Both listen on free loopback ports and keep their files under a fresh temp
 * Root, and Dispose stops them and deletes Root. The MailKit helpers Imap, Append, Subjects and
 * CreateInboxFolder each open their own authenticated connection, so tests can seed and inspect
 * mailboxes between importer runs. NewApp copies the built importer into its own folder, and Start
 * launches that copy under mono with the vault root and registry path set in environment
 * variables. Text and Lead read the importer's resource strings, so tests can match its log lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using Xunit;

namespace LanvaNo.Tests
{
	/// <summary>
	/// Ties the collection name "Importer" to one shared ImporterFixture. Test classes marked
	/// [Collection("Importer")] get that instance through their constructor and do not run in
	/// parallel with each other.
	/// </summary>
	[CollectionDefinition("Importer")]
	public class ImporterCollection : ICollectionFixture<ImporterFixture> { }

	/// <summary>
	/// Runs a real Dovecot (own config, loopback, mail user nobody) and an SMTP sink for the whole
	/// importer test collection; each test gets its own mail account (any name logs in with
	/// Password), app folder and vault.
	/// </summary>
	public class ImporterFixture : IDisposable
	{
		public const string Password = "secret";
		/// <summary>
		/// The GUID in "N" form is 32 hex digits without dashes, so each fixture gets its own root.
		/// The root holds the dovecot config, run and state folders, mail homes, app copies and
		/// test cases.
		/// </summary>
		public readonly string Root = Path.Combine(Path.GetTempPath(), "lanvano-it-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Taken from the test assembly's CodeBase URI. NewApp copies every importer file from
		/// here, and the resource assembly is loaded from here.
		/// </summary>
		public readonly string BinDir = Path.GetDirectoryName(new Uri(typeof(ImporterFixture).Assembly.CodeBase).LocalPath);
		public readonly int ImapPort, SmtpPort;
		private readonly Process smtp;
		/// <summary>
		/// Filled from the SMTP process's output-reader thread, so every read and write locks on
		/// it.
		/// </summary>
		private readonly StringBuilder smtpOut = new StringBuilder();
		private readonly ResourceManager texts;

		/// <summary>
		/// The order matters. The mail folder is created and handed to nobody before dovecot
		/// starts, because the userdb puts every home under Root/mail as uid nobody. Each server is
		/// awaited on its port before the next step.
		/// </summary>
		public ImporterFixture()
		{
			Directory.CreateDirectory(Path.Combine(Root, "mail"));
			// Root must be traversable by nobody to reach the mail homes below it.
			Exec("chmod", "755 " + Root);
			Exec("chown", "nobody:nogroup " + Path.Combine(Root, "mail"));
			ImapPort = FreePort();
			File.WriteAllText(Path.Combine(Root, "dovecot.conf"), string.Join("\n",
				"base_dir = " + Root + "/run", "state_dir = " + Root + "/state", "log_path = " + Root + "/dovecot.log",
				"protocols = imap", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no",
				"first_valid_uid = 1", "first_valid_gid = 1", "default_login_user = nobody", "default_internal_user = nobody",
				"passdb {", "  driver = static", "  args = password=" + Password, "}",
				"userdb {", "  driver = static", "  args = uid=nobody gid=nogroup home=" + Root + "/mail/%u", "}",
				"mail_location = maildir:~/Maildir",
				"service imap-login {", "  chroot =", "  inet_listener imap {", "    address = 127.0.0.1", "    port = " + ImapPort, "  }", "}",
				"service anvil {", "  chroot =", "}", ""));
			// Daemon returns once the dovecot launcher exits, and WaitForPort then polls until the
			// IMAP listener accepts.
			Daemon("-c " + Root + "/dovecot.conf");
			WaitForPort(ImapPort);

			SmtpPort = FreePort();
			// -u keeps Python's output unbuffered, so each line reaches OutputDataReceived as soon
			// as it is printed. DebuggingServer prints every received message to stdout, which
			// SmtpOutput exposes, and -n stops smtpd from changing its user id.
			ProcessStartInfo psi = new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + SmtpPort)
			{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			smtp = Process.Start(psi);
			smtp.OutputDataReceived += (s, e) => { lock (smtpOut) smtpOut.AppendLine(e.Data); };
			// Error output is read and dropped, so that pipe cannot fill up and block the server.
			smtp.ErrorDataReceived += (s, e) => { };
			smtp.BeginOutputReadLine();
			smtp.BeginErrorReadLine();
			WaitForPort(SmtpPort);

			// Looks up the base name "LanvaNo.Resource" inside the importer executable copied next
			// to the tests.
			texts = new ResourceManager("LanvaNo.Resource", Assembly.LoadFrom(Path.Combine(BinDir, "LanvaNo.exe")));
		}

		public void Dispose()
		{
			// Stops dovecot through the same config. The SMTP kill and the folder delete swallow
			// their exceptions, so a failure in one still lets the next run.
			Daemon("-c " + Root + "/dovecot.conf stop");
			try { smtp.Kill(); smtp.WaitForExit(5000); } catch { }
			try { Directory.Delete(Root, true); } catch { }
		}

		/// <summary>The importer's own text for a resource name (LanvaNo.Resource).</summary>
		public string Text(string name) { return texts.GetString(name, CultureInfo.InvariantCulture); }

		/// <summary>The fixed start of a format text, up to its first placeholder.</summary>
		public string Lead(string name) { string t = Text(name); int i = t.IndexOf('{'); return i < 0 ? t : t.Substring(0, i); }

		/// <summary>
		/// Returns a snapshot of everything the sink has printed since the fixture started, across
		/// all tests.
		/// </summary>
		public string SmtpOutput { get { lock (smtpOut) return smtpOut.ToString(); } }

		public ImapClient Imap(string user)
		{
			ImapClient c = new ImapClient();
			// SecureSocketOptions.None matches ssl = no in the dovecot config. The caller owns the
			// returned client and must disconnect and dispose it.
			c.Connect("127.0.0.1", ImapPort, MailKit.Security.SecureSocketOptions.None);
			c.Authenticate(user, Password);
			return c;
		}

		/// <summary>Appends messages to a folder (created when missing); returns nothing.</summary>
		public void Append(string user, string folder, params MimeMessage[] messages)
		{
			Append(user, folder, MessageFlags.None, messages);
		}

		public void Append(string user, string folder, MessageFlags flags, params MimeMessage[] messages)
		{
			using (ImapClient c = Imap(user))
			{
				IMailFolder f = c.GetFolder(folder);
				foreach (MimeMessage m in messages)
					f.Append(m, flags);
				c.Disconnect(true);
			}
		}

		/// <summary>Subjects of the messages in a folder, or null when the folder does not exist.</summary>
		public List<string> Subjects(string user, string folder)
		{
			using (ImapClient c = Imap(user))
			{
				IMailFolder f;
				// A missing folder surfaces as FolderNotFoundException and gives null. Tests use
				// that null to prove a folder was never created.
				try { f = c.GetFolder(folder); f.Open(FolderAccess.ReadOnly); }
				catch (FolderNotFoundException) { return null; }
				// An empty folder returns an empty list without a fetch. Fetch(0, -1) takes every
				// message, and the subjects come back in fetch order, which tests compare against
				// arrays.
				List<string> result = f.Count == 0 ? new List<string>()
					: f.Fetch(0, -1, MessageSummaryItems.Envelope).Select(s => s.Envelope.Subject).ToList();
				c.Disconnect(true);
				return result;
			}
		}

		public void CreateInboxFolder(string user, string name)
		{
			using (ImapClient c = Imap(user))
			{
				// Creates a subfolder of INBOX that holds messages. With this server's '.'
				// separator it is reached afterwards as "INBOX.<name>".
				c.Inbox.Create(name, true);
				c.Disconnect(true);
			}
		}

		/// <summary>A copy of the importer's output folder, so each run has its own config, Logs and Errors.txt.</summary>
		public string NewApp(string name, params string[] appSettings)
		{
			// File.Copy without overwrite throws when a file already exists, so each name must be
			// unique within the fixture's Root.
			string app = Path.Combine(Root, "apps", name);
			Directory.CreateDirectory(app);
			foreach (string f in Directory.GetFiles(BinDir))
			{
				string n = Path.GetFileName(f);
				// Leaves out test-runner and test assemblies and files starting with JallaNo, so
				// the copy holds the importer and its dependencies.
				if (n.StartsWith("xunit") || n.StartsWith("Microsoft.TestPlatform") || n.StartsWith("Microsoft.VisualStudio") || n.StartsWith("LanvaNo.Tests") || n.StartsWith("JallaNo"))
					continue;
				File.Copy(f, Path.Combine(app, n));
			}
			if (appSettings.Length > 0)
			{
				string cfg = Path.Combine(app, "LanvaNo.exe.config");
				// Each "key=value" becomes an add element inserted right after the literal
				// "<appSettings>" tag. For example, "UICulture=fr" gives <add key="UICulture"
				// value="fr" />. Only the text up to a second '=' is kept as the value.
				string extra = string.Concat(appSettings.Select(s => "<add key=\"" + s.Split('=')[0] + "\" value=\"" + s.Split('=')[1] + "\" />"));
				File.WriteAllText(cfg, File.ReadAllText(cfg).Replace("<appSettings>", "<appSettings>" + extra));
			}
			return app;
		}

		/// <summary>Starts `mono app/LanvaNo.exe ini` as the user would.</summary>
		public Process Start(string app, string ini, string vaultRoot, string registry, StringBuilder output)
		{
			// The INI's folder becomes the working directory, and both paths are quoted so that
			// spaces in them survive.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "LanvaNo.exe") + "\" \"" + ini + "\"")
			{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Path.GetDirectoryName(ini) };
			// IXVORA_VAULT_ROOT points the importer's vault at the case folder. MONO_REGISTRY_PATH
			// gives mono's registry emulation a per-case folder, which the culture test fills.
			psi.EnvironmentVariables["IXVORA_VAULT_ROOT"] = vaultRoot;
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
			Process p = Process.Start(psi);
			// Both streams go into one builder from reader threads, under a lock on the builder.
			p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			return p;
		}

		public static string Exec(string file, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process p = Process.Start(psi))
			{
				// Reads all of stdout, then all of stderr, and returns the two joined.
				string o = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
				p.WaitForExit();
				return o;
			}
		}

		/// <summary>Runs dovecot without taking its output: the daemon it leaves would keep a pipe open.</summary>
		private static void Daemon(string args)
		{
			// Waits at most 30 seconds for the launcher, and the result is not checked.
			using (Process p = Process.Start(new ProcessStartInfo("/usr/sbin/dovecot", args) { UseShellExecute = false }))
				p.WaitForExit(30000);
		}

		private static int FreePort()
		{
			// Port 0 lets the system choose a free port. The listener is stopped at once so that a
			// server can bind that port.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		private static void WaitForPort(int port)
		{
			// Tries up to 100 times, 100 ms apart, about 10 seconds in all, and then throws.
			for (int i = 0; i < 100; i++)
			{
				try { using (TcpClient c = new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			throw new Exception("nothing listens on port " + port);
		}
	}
}
