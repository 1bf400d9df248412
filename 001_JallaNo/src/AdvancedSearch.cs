/*
 * A search dialog that builds one query string from an "and" box, an exact-phrase box and three
 * alternative-term boxes. A change in any input box rebuilds the read-only result box through
 * UpdateResultField. OK passes the result text to OnFiltersSetupComplete, but only when that text
 * is non-empty and a handler is attached. Both OK and Cancel close the form.
 */
namespace JallaNo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class AdvancedSearch : Form
    {
        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private TextBox txtResultTerm;
        private TextBox txtAndTerms;
        private Label label1;
        private Label label2;
        private TextBox txtExactTerms;
        private Label label3;
        private TextBox txtOr1Term;
        private Label label4;
        private TextBox txtOr2Term;
        private Label label5;
        private TextBox txtOr3Term;
        private Label label6;

        public AdvancedSearch()
        {
            this.InitializeComponent();
        }

        public AdvancedSearch(string caption, string terms)
        {
            this.InitializeComponent();
            this.Text = caption;
            // Setting the "and" box after the event wiring fires TextChanged when the value
            // differs, so the result box is rebuilt from all the boxes.
            this.txtAndTerms.Text = this.txtResultTerm.Text = terms;
        }

        private void AdvancedSearch_Activated(object sender, EventArgs e)
        {
            this.txtAndTerms.Focus();
        }

        private void AdvancedSearch_Load(object sender, EventArgs e)
        {
            this.Font = SystemFonts.MenuFont;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The dialog closes even when no event is raised.
            if (!(string.IsNullOrEmpty(this.txtResultTerm.Text) || (this.OnFiltersSetupComplete == null)))
            {
                this.OnFiltersSetupComplete(this.txtResultTerm.Text);
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(AdvancedSearch));
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.txtResultTerm = new TextBox();
            this.txtAndTerms = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtExactTerms = new TextBox();
            this.label3 = new Label();
            this.txtOr1Term = new TextBox();
            this.label4 = new Label();
            this.txtOr2Term = new TextBox();
            this.label5 = new Label();
            this.txtOr3Term = new TextBox();
            this.label6 = new Label();
            base.SuspendLayout();
            this.btnCancel.DialogResult = DialogResult.Cancel;
            manager.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            manager.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.txtResultTerm.BackColor = SystemColors.Info;
            manager.ApplyResources(this.txtResultTerm, "txtResultTerm");
            this.txtResultTerm.Name = "txtResultTerm";
            this.txtResultTerm.ReadOnly = true;
            manager.ApplyResources(this.txtAndTerms, "txtAndTerms");
            this.txtAndTerms.Name = "txtAndTerms";
            this.txtAndTerms.TextChanged += new EventHandler(this.TextChangedHandler);
            manager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            manager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            manager.ApplyResources(this.txtExactTerms, "txtExactTerms");
            this.txtExactTerms.Name = "txtExactTerms";
            this.txtExactTerms.TextChanged += new EventHandler(this.TextChangedHandler);
            manager.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            manager.ApplyResources(this.txtOr1Term, "txtOr1Term");
            this.txtOr1Term.Name = "txtOr1Term";
            this.txtOr1Term.TextChanged += new EventHandler(this.TextChangedHandler);
            manager.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = SystemColors.ButtonShadow;
            this.label4.Name = "label4";
            manager.ApplyResources(this.txtOr2Term, "txtOr2Term");
            this.txtOr2Term.Name = "txtOr2Term";
            this.txtOr2Term.TextChanged += new EventHandler(this.TextChangedHandler);
            manager.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = SystemColors.ButtonShadow;
            this.label5.Name = "label5";
            manager.ApplyResources(this.txtOr3Term, "txtOr3Term");
            this.txtOr3Term.Name = "txtOr3Term";
            this.txtOr3Term.TextChanged += new EventHandler(this.TextChangedHandler);
            manager.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            base.AcceptButton = this.btnOK;
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.Controls.Add(this.label6);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.txtOr3Term);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.txtOr2Term);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.txtOr1Term);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtExactTerms);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtAndTerms);
            base.Controls.Add(this.txtResultTerm);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AdvancedSearch";
            base.ShowInTaskbar = false;
            base.Load += new EventHandler(this.AdvancedSearch_Load);
            base.Activated += new EventHandler(this.AdvancedSearch_Activated);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void TextChangedHandler(object sender, EventArgs e)
        {
            this.UpdateResultField();
        }

        public event FiltersSetupHandler OnFiltersSetupComplete;

        /// <summary>
        /// Example: and "foo bar", exact "hello world", alternatives "a" and "b c" give: foo bar
        /// "hello world" a OR "b c".
        /// </summary>
        private void UpdateResultField()
        {
            string alternatives = "";
            string query = this.txtAndTerms.Text;
            if (this.txtExactTerms.Text.Length != 0)
            {
                // Quotes the user typed are stripped so they cannot nest. The phrase is re-quoted
                // only if it still holds a space.
                string exactPhrase = this.txtExactTerms.Text.Replace("\"", "").Trim();
                if (exactPhrase.Contains(" "))
                {
                    query = query + " \"" + exactPhrase + "\"";
                }
                else
                {
                    query = query + " " + exactPhrase;
                }
            }
            // Boxes that are empty or hold only whitespace are skipped, so they add no empty OR
            // operand.
            string[] orTerms = new string[] { this.txtOr1Term.Text.Trim(), this.txtOr2Term.Text.Trim(), this.txtOr3Term.Text.Trim() };
            foreach (string term in orTerms)
            {
                if (!string.IsNullOrEmpty(term))
                {
                    if (term.Contains(" "))
                    {
                        alternatives = alternatives + "\"" + term.Replace("\"", "") + "\" OR ";
                    }
                    else
                    {
                        alternatives = alternatives + term.Replace("\"", "") + " OR ";
                    }
                }
            }
            // Drops the single trailing " OR " separator, which is 4 characters.
            if (alternatives.EndsWith(" OR "))
            {
                alternatives = alternatives.Substring(0, alternatives.Length - 4);
            }
            query = query + " " + alternatives.Trim();
            // Empty parts leave runs of spaces, such as a leading space when the "and" box is
            // empty. These runs become single spaces, and Trim removes the ends.
            query = Regex.Replace(query, @"\s{2,}", " ");
            this.txtResultTerm.Text = query.Trim();
        }

        public delegate void FiltersSetupHandler(string terms);
    }
}
