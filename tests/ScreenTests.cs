/*
 * Drives the settings screen end to end. Each test writes an INI file into a temporary directory
 * owned by the test instance. Run starts the screen's assembly entry point on an STA thread, where
 * a 100 ms WinForms timer hands the main form to the test's script. Every other visible form goes,
 * in the order it appears, to the next queued answer, and its caption is recorded. The helpers
 * find controls by name, select the tab that holds them, press buttons and read grid tables. The
 * tests then compare the recorded captions and re-read the written file through SettingsManager.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaNo;
using LanvaNo.Settings;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace LanvaNo.Tests
{
	/// <summary>
	/// The settings screen started as its Program starts it, on a display (Xvfb under CI). Dialogs
	/// that the screen opens are answered in order by the answers each test hands over.
	/// </summary>
	public class ScreenTests : IDisposable
	{
		/// <summary>
		/// Unique per test, since xUnit makes a new instance for each test; Dispose deletes it with
		/// everything inside.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "screen-" + Guid.NewGuid().ToString("N"));

		public ScreenTests() { Directory.CreateDirectory(dir); }

		public void Dispose() { Directory.Delete(dir, true); }

		/// <summary>
		/// A complete configuration. The [Extra] key is not written back by a whole save, so
		/// whether "Keep = 1" survives tells an in-place update from a rewrite. Tags holds a name
		/// ending in 3, so a new tag becomes number 4.
		/// </summary>
		private const string Ini =
			"[Meridian]\nServer = SRV\nVaultname = Archive\nWorkArea = Area\n\n" +
			"[Mail]\nServer = imap.local\nPort = 143\nAccount = arch\nFolderName = INBOX\n\n" +
			"[Smtp]\nServer = smtp.local\nPort = 25\n\n" +
			"[Settings]\nEmailStorageFormat = Html\nUseAdvancedSearch = True\nProcessSubfolders = True\n\n" +
			"[Filters]\nRequiredInSubject = invoice\nIgnoreAttachments = logo.png\n\n" +
			"[Tags]\nProject = ProjectNumber\nNew tag name3 = IC property3\n\n" +
			"[Assignments]\nCustomer = Customers(Name)\n\n" +
			"[Keywords]\nKeywords1 = offer\nCategorySet1 = Sales\n\n" +
			"[Extra]\nKeep = 1\n";

		private string Write(string name, string text)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		#region Harness

		/// <summary>Runs JallaNo's Main with args; script drives the screen once it shows.</summary>
		private static List<string> Run(string[] args, Action<Form> script, params Action<Form>[] answers)
		{
			// Captions of the non-main forms in the order they were handled, plus "unexpected"
			// when no answer was left; returned, and quoted in failure messages.
			var seen = new List<string>();
			// Keeps only the first exception from the script or an answer, so the earliest cause
			// is reported.
			Exception error = null;
			var thread = new Thread(() =>
			{
				// Answers are used one per dialog, in the order the dialogs are first found
				// visible.
				var pending = new Queue<Action<Form>>(answers);
				// A form stays in OpenForms across later ticks, so this set makes sure each form
				// is acted on once.
				var handled = new HashSet<Form>();
				// A WinForms timer ticks through this thread's message loop, so it keeps firing
				// while the screen or one of its modal dialogs pumps messages.
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += (s, e) =>
				{
					// Forms not yet visible are skipped here and picked up on a later tick.
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired && !handled.Contains(f)).ToList())
					{
						handled.Add(f);
						Action<Form> act;
						if (f is EmailManagerConfUI)
							act = script;
						else
						{
							seen.Add(f.Text);
							// With the queue empty the dialog is still closed, by the first of No,
							// OK or Cancel it has, so the screen cannot hang; the extra entry
							// makes seen differ from the expected list.
							act = pending.Count > 0 ? pending.Dequeue() : d => { seen.Add("unexpected"); Click("No", "OK", "Cancel")(d); };
						}
						// Run after this tick returns, so the timer also answers dialogs opened by act.
						f.BeginInvoke((Action)(() =>
						{
							// A failed answer cancels its dialog so the modal call returns; the
							// main form is closed once its script ends, which can raise the
							// unsaved-changes prompt that the remaining queue answers.
							bool failed = false;
							try { act(f); } catch (Exception ex) { error = error ?? ex; failed = true; }
							if (f is EmailManagerConfUI)
							{
								if (!f.IsDisposed)
									f.Close();
								// After an error the message loop is ended outright, so the thread
								// finishes and the error reaches the caller.
								if (error != null)
									Application.ExitThread();
							}
							else if (failed)
								f.DialogResult = DialogResult.Cancel;
						}));
					}
				};
				timer.Start();
				// Runs the program's Main with args on this thread and blocks for as long as Main
				// runs; the timer is disposed afterwards.
				typeof(EmailManagerConfUI).Assembly.EntryPoint.Invoke(null, new object[] { args });
				timer.Dispose();
			});
			// WinForms needs a single-threaded apartment; as a background thread it does not keep
			// the test process alive if Join gives up.
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			// A screen still open after 30 s fails the test, listing the captions seen so far.
			Assert.True(thread.Join(30000), "the screen did not close; dialogs: " + string.Join(", ", seen));
			if (error != null)
				throw new Exception("script failed; dialogs: " + string.Join(", ", seen), error);
			return seen;
		}

		/// <summary>Clicks the first button present among the given captions.</summary>
		private static Action<Form> Click(params string[] captions)
		{
			// Captions are tried in the given order, not by button position, so Click("No", "OK",
			// "Cancel") prefers No. Accelerator ampersands are stripped, and First throws if none
			// of the captions is present.
			return f => captions.Select(c => All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == c))
				.First(b => b != null).PerformClick();
		}

		/// <summary>Types the path into the Save dialog and saves.</summary>
		private static Action<Form> SaveAs(string path)
		{
			return f =>
			{
				// The Save dialog is a Form here; its file-name box is taken as the first direct
				// child of exactly ComboBox type with the DropDown style, so ComboBox subclasses
				// are passed over.
				f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				Click("Save")(f);
			};
		}

		private static IEnumerable<Control> All(Control c)
		{
			// Depth first, each control before its children, so buttons nested in panels or tabs
			// are found as well.
			return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
		}

		/// <summary>Finds the control and shows its tab, as the user does before using it.</summary>
		private static T Get<T>(Control f, string name) where T : Control
		{
			// Single throws unless exactly one control in the whole tree has the name, and the
			// cast throws if it is another type.
			T c = (T)f.Controls.Find(name, true).Single();
			// Selects every enclosing tab page, from the innermost outward, so the control sits on
			// shown tabs as it would for a user.
			for (Control p = c; p != null; p = p.Parent)
				if (p is TabPage)
					((TabControl)p.Parent).SelectedTab = (TabPage)p;
			return c;
		}

		/// <summary>Raises OnClick... as the user's click would.</summary>
		private static void Raise(Control c, string on, EventArgs e)
		{
			// Looks up Control's protected method by name; the reflected call dispatches
			// virtually, so a control's own override runs as on a real click.
			typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
		}

		/// <summary>Fills the advanced search dialog and confirms it.</summary>
		private static Action<Form> Query(string all, string exact, string or1, string or2, string or3)
		{
			return f =>
			{
				Get<TextBox>(f, "txtAndTerms").Text = all;
				Get<TextBox>(f, "txtExactTerms").Text = exact;
				Get<TextBox>(f, "txtOr1Term").Text = or1;
				Get<TextBox>(f, "txtOr2Term").Text = or2;
				Get<TextBox>(f, "txtOr3Term").Text = or3;
				Click("OK")(f);
			};
		}

		private static DataTable Table(Form f, string grid)
		{
			// The grid must be bound straight to a DataTable; values set on the table reach the
			// grid through that binding.
			return (DataTable)Get<DataGridView>(f, grid).DataSource;
		}

		private static string[] Rows(Form f, string grid)
		{
			// Rows marked Deleted remain in the table until changes are accepted, so they are
			// skipped. A null or DBNull cell prints as empty, giving e.g. "offer|Sales" or "lone
			// words|".
			return Table(f, grid).Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => r[0] + "|" + r[1]).ToArray();
		}

		/// <summary>Moves the current cell off the given row, which validates it; returns the error texts.</summary>
		private static string Leave(Form f, string grid, int row)
		{
			DataGridView g = Get<DataGridView>(f, grid);
			// Entering the row and then moving to another (row 1 when row is 0, else row 0) ends
			// the edit of the row and runs its validation; the grid needs at least two rows.
			g.CurrentCell = g.Rows[row].Cells[0];
			g.CurrentCell = g.Rows[row == 0 ? 1 : 0].Cells[0];
			// Column 0 error, a bar, then column 1 error: "|text" means only the value cell
			// failed, and "|" means the row passed.
			return g.Rows[row].Cells[0].ErrorText + "|" + g.Rows[row].Cells[1].ErrorText;
		}

		/// <summary>The screen's own settings, where a save stores IniFileName.</summary>
		private static ApplicationSettingsBase Stored
		{
			// Found by reflection in the screen's assembly; Default is the instance the program
			// uses in this process, so a value set here is what the next Run starts with.
			get { return (ApplicationSettingsBase)typeof(EmailManagerConfUI).Assembly.GetType("JallaNo.Properties.Settings").GetProperty("Default").GetValue(null); }
		}

		private static SettingsManager Load(string path)
		{
			SettingsManager m = new SettingsManager();
			// Reads the file the way the program does, to check what a save wrote.
			m.InitializeFromFile(path);
			return m;
		}

		#endregion

		[Fact]
		public void OpensShowsEditsSavesInPlaceAndAsksOnClose()
		{
			string ini = Write("mail.ini", Ini);
			var seen = Run(new[] { ini }, f =>
			{
				Assert.Equal("SRV", Get<TextBox>(f, "txtVaultServerName").Text);
				Assert.Equal("arch", Get<TextBox>(f, "txtMBoxAccountName").Text);
				Assert.Equal(EmailStorageFormat.Html, Get<ComboBox>(f, "comboSettingsMsgFormat").SelectedItem);
				Assert.True(Get<CheckBox>(f, "checkBox1").Checked);
				Assert.Equal("invoice", Get<TextBox>(f, "txtFiltersRequiredSubject").Text);
				Assert.Equal(new[] { "Project|ProjectNumber", "New tag name3|IC property3" }, Rows(f, "dgvTags"));
				Assert.Equal(new[] { "offer|Sales" }, Rows(f, "dgvKeywords"));
				Assert.Equal("smtp.local", Get<TextBox>(f, "txtSmtpServerName").Text);
				Assert.False(Get<Button>(f, "btnApply").Enabled);

				Get<TextBox>(f, "txtMBoxServerName").Text = "imap2.local";
				f.ValidateChildren(); // as leaving the box does
				Get<Button>(f, "btnCancel").PerformClick(); // asked, Cancel keeps the screen open
				Assert.True(f.Visible, "closed on Cancel");
				Get<Button>(f, "btnCancel").PerformClick(); // asked, Yes, then the Save dialog cancelled: still open
				Assert.True(f.Visible, "closed with the save cancelled");
				// Apply opens Save As again. SaveAs types the same path, the "Save" message that
				// follows gets OK, and Apply is disabled until the next change.
				Get<Button>(f, "btnApply").PerformClick();
				Assert.False(Get<Button>(f, "btnApply").Enabled);
			}, Click("Cancel"), Click("Yes"), Click("Cancel"), SaveAs(ini), Click("OK"));

			// Dialogs and their answers in order: Warning→Cancel, Warning→Yes, Save As→Cancel,
			// Save As→path, Save→OK; closing after the save raises nothing.
			Assert.Equal(new[] { "Warning", "Warning", "Save As", "Save As", "Save" }, seen);
			Assert.Equal("imap2.local", Load(ini).MailBoxSettings.ServerName);
			Assert.Contains("Keep = 1", File.ReadAllText(ini)); // updated in place
		}

		[Fact]
		public void GridsAdvancedSearchAndSslPort()
		{
			string ini = Write("mail.ini", Ini);
			var seen = Run(new[] { ini }, f =>
			{
				DataGridView keywords = Get<DataGridView>(f, "dgvKeywords");
				keywords.Rows[0].Cells[0].Selected = true;
				// With a row selected, the advanced dialog rewrites that row; the first answer
				// turns "offer" into offer "signed deal".
				Get<Button>(f, "btnKeywordsAdvanced").PerformClick(); // an existing row's terms as the only change
				Assert.True(Get<Button>(f, "btnApply").Enabled);

				Get<Button>(f, "btnTagsAddNew").PerformClick();
				// Numbering goes on from the highest suffix present: with "New tag name3" in the
				// table, the new row gets 4.
				Assert.Equal("New tag name4|IC property4", Rows(f, "dgvTags")[2]);
				Assert.True(Get<Button>(f, "btnApply").Enabled);

				DataGridView tags = Get<DataGridView>(f, "dgvTags");
				tags.CurrentCell = tags.Rows[0].Cells[0];
				// Deletes the current row 0, "Project"; each click raises a Tag delete prompt,
				// answered No and then Yes.
				ToolStripItem delete = Get<DataGridView>(f, "dgvTags").ContextMenuStrip.Items["toolStripMenuItemDeleteTag"];
				delete.PerformClick(); // No keeps it
				delete.PerformClick(); // Yes deletes it
				Assert.Equal(new[] { "New tag name3|IC property3", "New tag name4|IC property4" }, Rows(f, "dgvTags"));

				Table(f, "dgvAssignments").Rows[0][1] = "Customers";
				// A table value without a parenthesised column fails on the value cell only.
				Assert.Equal("|A table needs a column: Table(Column); a lookup list starts with @", Leave(f, "dgvAssignments", 0));

				Get<Button>(f, "btnFiltersRequiredSubject").PerformClick();
				// All-words text is kept as typed and the already quoted exact phrase keeps its
				// quotes; two OR terms are joined by OR.
				Assert.Equal("invoice \"due date\" paid OR unpaid", Get<TextBox>(f, "txtFiltersRequiredSubject").Text);
				Get<DataGridView>(f, "dgvKeywords").ClearSelection();
				// With no row selected, the dialog adds a new row with the default category set.
				Get<Button>(f, "btnKeywordsAdvanced").PerformClick();
				Assert.Equal("offer \"signed deal\"|Sales", Rows(f, "dgvKeywords")[0]);
				Assert.Equal("quote OR offer|categoryA;categoryB", Rows(f, "dgvKeywords")[1]);
				keywords.Rows[0].Cells[0].Selected = true;
				keywords.ContextMenuStrip.Items["toolStripMenuDeleteKeywords"].PerformClick();
				keywords.Rows[0].Cells[0].Selected = true; // "quote OR offer"; the deleted row stays in the table until saved
				Get<Button>(f, "btnKeywordsAdvanced").PerformClick();
				Assert.Equal(new[] { "bid|categoryA;categoryB" }, Rows(f, "dgvKeywords"));

				CheckBox ssl = Get<CheckBox>(f, "chkMBoxSSL");
				// Clicking SSL on sets the port to 993, and clicking it off sets it back to 143.
				Raise(ssl, "OnClick", EventArgs.Empty);
				Assert.Equal("993", Get<TextBox>(f, "txtMBoxPort").Text);
				Raise(ssl, "OnClick", EventArgs.Empty);
				Assert.Equal("143", Get<TextBox>(f, "txtMBoxPort").Text);
			}, Query("offer", "signed deal", "", "", ""), Click("No"), Click("Yes"), Query("invoice", "\"due date\"", "paid", "unpaid", ""), Query("", "", "quote", "offer", ""),
				Click("Yes"), Query("bid", "", "", "", ""), Click("No"));

			Assert.Equal(new[] { "Advanced keywords setup", "Tag delete", "Tag delete", "Text required in the message subject", "Advanced keywords setup",
				"Keywords delete", "Advanced keywords setup", "Warning" }, seen);
			// Closing answers the Warning with No, and the file stays byte for byte as written.
			Assert.Equal(Ini, File.ReadAllText(ini)); // closed without saving
		}

		[Fact]
		public void NewRowsAreNumberedAfterTheHighestNumber()
		{
			// A name without a number comes first, and each new row takes one more than the
			// highest number present: the hand-added 7 makes the next tag 8, and table and list
			// assignments share one count.
			Run(new[] { Path.Combine(dir, "gone.ini") }, f => // a new configuration, as no file is there
			{
				Get<Button>(f, "btnTagsAddNew").PerformClick();
				Get<Button>(f, "btnTagsAddNew").PerformClick();
				Table(f, "dgvTags").Rows.Add("New tag name7", "x");
				Get<Button>(f, "btnTagsAddNew").PerformClick();
				Assert.Equal(new[] { "New tag name|IC property", "New tag name1|IC property1", "New tag name7|x", "New tag name8|IC property8" }, Rows(f, "dgvTags"));
				Get<Button>(f, "btnAssignmentAddNewTable").PerformClick();
				Get<Button>(f, "btnAssignmentAddNewTable").PerformClick();
				Get<Button>(f, "btnAssignmentsAddNewList").PerformClick();
				Assert.Equal(new[] { "Property name|Table(Column)", "Property name1|Table(Column)1", "Property name2|@LookupList2" }, Rows(f, "dgvAssignments"));
				Get<Button>(f, "btnKeywordsAdd").PerformClick();
				Get<Button>(f, "btnKeywordsAdd").PerformClick();
				Assert.Equal(new[] { "search keywords|categoryA;categoryB", "search keywords1|categoryA;categoryB1" }, Rows(f, "dgvKeywords"));
			}, Click("No"));
		}

		[Fact]
		public void AdvancedSearchQueryJoinsTheFields()
		{
			string ini = Write("mail.ini", Ini);
			Run(new[] { ini }, f =>
			{
				Get<Button>(f, "btnFiltersRequiredBody").PerformClick();
				// Runs of spaces collapse and a one-word exact term loses its quotes; a lone OR
				// term is added plainly, with no OR.
				Assert.Equal("a b x c", Get<TextBox>(f, "txtFiltersRequiredBody").Text);
				Get<Button>(f, "btnFiltersUnwantedSubject").PerformClick();
				// The exact term is trimmed, OR terms of several words are quoted, and two or more
				// OR terms are joined by OR.
				Assert.Equal("\"say hi\" \"free gift\" OR win OR \"big prize\"", Get<TextBox>(f, "txtFiltersUnwantedSubject").Text);
				Get<Button>(f, "btnFiltersRequiredSubject").PerformClick(); // an empty query leaves the box as it was
				Assert.Equal("invoice", Get<TextBox>(f, "txtFiltersRequiredSubject").Text);
				// Turning advanced search off disables the query buttons and enables whole-word
				// matching.
				Get<CheckBox>(f, "chkSettingsAdvancedSearch").Checked = false;
				Assert.False(Get<Button>(f, "btnFiltersRequiredBody").Enabled);
				Assert.True(Get<CheckBox>(f, "chkSettingsMatchWholeWord").Enabled);
			}, Query("a  b", "\"x\"", "", "c", ""), Query("", " \"say hi\" ", "\"free gift\"", "win", "big prize"), Query("", "", "", "", ""), Click("No"));
		}

		[Fact]
		public void RowChecksMarkIncompleteRows()
		{
			// Puts a valid table column and a valid lookup list ahead of Customer, so Customer
			// becomes row 2.
			string ini = Write("mail.ini", Ini.Replace("[Assignments]\n", "[Assignments]\nOrder = Orders(Sender)\nList = @Lists\n"));
			Run(new[] { ini }, f =>
			{
				Table(f, "dgvTags").Rows[0][1] = DBNull.Value;
				Assert.Equal("|Enter the property that receives the tag value", Leave(f, "dgvTags", 0));
				Table(f, "dgvKeywords").Rows.Add("lone words", null);
				Assert.Equal("|Enter the category set for these keywords", Leave(f, "dgvKeywords", 1));
				Assert.Equal("|", Leave(f, "dgvAssignments", 0));
				Assert.Equal("|", Leave(f, "dgvAssignments", 1));
				Table(f, "dgvAssignments").Rows[2][0] = DBNull.Value;
				Assert.Equal("Enter the property that receives the assigned value|", Leave(f, "dgvAssignments", 2));
				Table(f, "dgvAssignments").Rows[1][1] = DBNull.Value;
				// An emptied value gets its own message, unlike the missing-column message for
				// "Customers".
				Assert.Equal("|Enter a table column as Table(Column) or a lookup list as @List", Leave(f, "dgvAssignments", 1));
			}, Click("No"));
		}

		[Fact]
		public void SavesANewFileWholeAndOpensItAtTheNextStart()
		{
			// An empty remembered file name makes a start without arguments open no file, so
			// saving must ask for a path.
			Stored["IniFileName"] = "";
			string ini = Write("new.ini", Ini); // replaced whole, its [Extra] goes
			var seen = Run(new string[0], f =>
			{
				Get<TextBox>(f, "txtVaultName").Text = "Fresh";
				f.ValidateChildren(); // as leaving the box does
				// The answers type the path into Save As, then confirm the "Save" and "Save
				// configuration" messages.
				Get<Button>(f, "btnOK").PerformClick();
			}, SaveAs(ini), Click("OK"), Click("OK"));
			Assert.Equal(new[] { "Save As", "Save", "Save configuration" }, seen);
			string text = File.ReadAllText(ini);
			Assert.DoesNotContain("[Extra]", text);
			// A whole write puts the known sections in a fixed order: Meridian, then Mail, then
			// Keywords later.
			Assert.True(text.IndexOf("[Meridian]") < text.IndexOf("[Mail]") && text.IndexOf("[Mail]") < text.IndexOf("[Keywords]"));
			Assert.Equal("Fresh", Load(ini).VaultSettings.VaultName);

			// A second start without arguments opens the file the save remembered.
			Run(new string[0], f => Assert.Equal("Fresh", Get<TextBox>(f, "txtVaultName").Text));
		}
	}
}
