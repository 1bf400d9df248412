/*
 * Edits the configuration held by a SettingsManager. On Load, BindControls optionally reads a file
 * into the manager, points five binding sources at its settings objects, and shows four of its
 * collections as DataTables registered in dsMain. It then accepts those tables so only later edits
 * count. Bound edits, table row changes and dialog results switch Apply on. btnApply.Enabled
 * together with dsMain.HasChanges() is the unsaved state that OK and FormClosing check.
 * SaveChanges asks for a file name, copies the dataset tables back into the manager by table name,
 * writes the file and clears that state. Grid row checks reject half-filled rows; the add buttons
 * build numbered default rows with GetEntrySuffix; the browse buttons run COM dialogs and release
 * their objects.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using LanvaNo.Settings;

namespace JallaNo
{
    public partial class EmailManagerConfUI : Form
    {
        #region Private native functions for vault access

        /// <summary>
        /// The desktop window handle, passed as an Int32, is the parent window for the COM dialogs
        /// in SelectVault and SelectWorkArea.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        #endregion

        /// <summary>
        /// Created in BindControls, so it is null until Load has run; the handlers that read it
        /// depend on that.
        /// </summary>
        SettingsManager manager;
        /// <summary>
        /// Tells frm_OnFiltersSetupComplete which of the four filter text boxes receives the terms
        /// returned by AdvancedSearch.
        /// </summary>
        private enum FiltersEnum
        {
            RequiredInSubject,
            RequiredInBody,
            UnwantedInSubject,
            UnwantedInBody
        }
        /// <summary>
        /// Null when the form is built with the parameterless constructor, and then nothing is
        /// loaded. SaveChanges replaces it with the name chosen in the save dialog.
        /// </summary>
        private string configFilename;
        /// <summary>
        /// Set by each filter button just before FiltersSetup opens the dialog, and read when its
        /// callback runs.
        /// </summary>
        FiltersEnum currentFilter;
        /// <summary>
        /// True only through the parameterless constructor; it is passed unchanged to SaveToFile on
        /// every save.
        /// </summary>
        bool createNewConfig;

        #region Control validation setup

        /// <summary>
        /// Needs InitializeComponent to have run first: it replaces the design-time types in the
        /// binding sources with the manager's live objects and fills the grids.
        /// </summary>
        void BindControls()
        {
            manager = new SettingsManager();

            # region Deserialize configuration and bind controls

            // With no file name, the manager's settings are used as the constructor left them.
            if (configFilename != null)
            {
                manager.InitializeFromFile(configFilename);
            }
            vaultBindingSource.DataSource = manager.VaultSettings;
            mailBoxBindingSource.DataSource = manager.MailBoxSettings;
            applicationBindingSource.DataSource = manager.ApplicationSettings;
            filtersBindingSource.DataSource = manager.Filters;
            smtpBindingSource.DataSource = manager.SmtpSettings;

            // Read before the combo gets its DataSource. Setting the DataSource selects the first
            // enum value and raises SelectedIndexChanged, whose handler writes that value into
            // EmailStorageFormat. The saved value is then restored by SelectedItem.
            EmailStorageFormat activeFormat = manager.ApplicationSettings.EmailStorageFormat;
            comboSettingsMsgFormat.DataSource = Enum.GetValues(typeof(EmailStorageFormat));
            comboSettingsMsgFormat.SelectedItem = activeFormat;

            #endregion

            #region Bind data tables

            // Each table goes the same way: it is shown in its grid, added to dsMain so HasChanges
            // and SaveChanges can find it by name, and hooked to RowChanged to switch Apply on.
            DataTable dt = manager.PropertyMappingCollection.DataTablePresentation;
            dgvPropertyMapping.DataSource = dt;
            dsMain.Tables.Add(dt);
            dt.RowChanged += new DataRowChangeEventHandler(RowChanged);
            //appearance
            dgvPropertyMapping.Columns[0].ReadOnly = true;
            // The first mapping column is fixed, and the designer forbids adding or deleting rows,
            // so the user can only change the values in the other columns.
            dgvPropertyMapping.Columns[0].DefaultCellStyle.ForeColor = Color.Navy;

            dt = manager.AssignmentsCollection.DataTablePresentation;
            dgvAssignments.DataSource = dt;
            dsMain.Tables.Add(dt);
            dt.RowChanged += new DataRowChangeEventHandler(RowChanged);

            dt = manager.TagsCollection.DataTablePresentation;
            dgvTags.DataSource = dt;
            dsMain.Tables.Add(dt);
            dt.RowChanged += new DataRowChangeEventHandler(RowChanged);
            
            dt = manager.KeywordsAndFoldersCollection.DataTablePresentation;
            dgvKeywords.DataSource = dt;
            dsMain.Tables.Add(dt);
            dt.RowChanged += new DataRowChangeEventHandler(RowChanged);

            // Marks every loaded row as unchanged, so dsMain.HasChanges() reports only the user's
            // later edits.
            dsMain.AcceptChanges();

            // Walks the whole control tree, including the tab pages and group boxes.
            HookEdits(this);
            // Adds handlers only under Mono; on .NET the RowValidating handlers wired in the
            // designer do this work.
            RowLeaveChecks(dgvTags, dgvTags_RowValidating);
            RowLeaveChecks(dgvKeywords, dgvKeywords_RowValidating);
            RowLeaveChecks(dgvAssignments, dgvAssignments_RowValidating);

            // The steps above can already have switched Apply on, for example through the combo's
            // selection handler, so it is cleared last.
            btnApply.Enabled = false;

            #endregion

            // Assigning the stored value after binding raises CheckedChanged when the box changes.
            // That sets the enabled state of the dependent search check boxes and the advanced
            // buttons.
            chkSettingsAdvancedSearch.Checked = manager.ApplicationSettings.UseAdvancedSearch; 
        }       

        /// <summary>
        /// Mono's BindingSource raises no CurrentItemChanged when a binding writes into its item,
        /// so an edit in any bound box or check box switches Apply on by itself.
        /// </summary>
        void HookEdits(Control parent)
        {
            // Recurses into every child at any depth. Controls without data bindings, such as the
            // format combo, are not hooked here.
            foreach (Control c in parent.Controls)
            {
                if (c.DataBindings.Count > 0)
                {
                    // A check box's TextChanged only follows its caption, so check boxes also get
                    // CheckedChanged.
                    c.TextChanged += EnableApplyButton;
                    if (c is CheckBox)
                        ((CheckBox)c).CheckedChanged += EnableApplyButton;
                }
                HookEdits(c);
            }
        }

        /// <summary>
        /// Mono's DataGridView never raises RowValidating, so there its RowLeave runs the same row
        /// checks: they mark the cells but cannot keep the user on the row.
        /// </summary>
        static void RowLeaveChecks(DataGridView grid, DataGridViewCellCancelEventHandler check)
        {
            // The Mono.Runtime type resolves only under Mono.
            if (Type.GetType("Mono.Runtime") != null)
                grid.RowLeave += (s, e) =>
                {
                    // Rows with no bound values, such as the grid's new row, are left alone.
                    DataGridViewRow row = e.RowIndex < grid.Rows.Count ? grid.Rows[e.RowIndex] : null;
                    // DBNull is not null, so bound rows with empty cells still pass this test and
                    // reach the checks.
                    if (row != null && row.Cells[0].Value != null && row.Cells[1].Value != null)
                        check(grid, new DataGridViewCellCancelEventArgs(e.ColumnIndex, e.RowIndex));
                };
        }

        /// <summary>
        /// Shared by all four tables: any row action on them, including an add or a delete,
        /// switches Apply on.
        /// </summary>
        void RowChanged(object sender, DataRowChangeEventArgs e)
        {
            btnApply.Enabled = true;
        }
                
        /// <summary>
        /// Runs after each vault binding moves a value. A failed conversion shows the exception
        /// message beside the bound control.
        /// </summary>
        private void vaultBindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            // Only this control's error is set or cleared; errors on other controls stay.
            if (e.BindingCompleteState == BindingCompleteState.Exception)
            {
                errorProvider1.SetError(e.Binding.Control, e.Exception.Message);
            }
            else
            {
                errorProvider1.SetError(e.Binding.Control, "");
            }
        }

        /// <summary>
        /// Reapplies the enabled state tied to the advanced-search box whenever an application
        /// binding completes. Nulls are passed because the handler ignores its arguments.
        /// </summary>
        private void applicationBindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            chkSettingsAdvancedSearch_CheckedChanged(null, null);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// New configuration: no file is read, and createNewConfig is passed to SaveToFile.
        /// </summary>
        public EmailManagerConfUI()
        {
            InitializeComponent();
            createNewConfig = true;
        }

        /// <summary>
        /// The file is read later, in BindControls during Load, not here.
        /// </summary>
        public EmailManagerConfUI(string configFilename)
        {
            InitializeComponent();
            this.configFilename = configFilename;
        }

        #endregion

        #region Main form callbacks

        /// <summary>
        /// Binding runs on Load, once the designer controls exist. The font is set after binding.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            BindControls();
            Font = SystemFonts.MenuFont;  //set fine MenuFont instead of default Windows 7 font
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The form has unsaved work if a bound edit or dialog switched Apply on, or if any
            // grid table has uncommitted rows. No closes and drops them; Cancel keeps the form
            // open.
            if (btnApply.Enabled || dsMain.HasChanges())
            {
                switch (MessageBox.Show(EmailManagerConfUImss.Main_SaveChangesWarn, "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
                {
                    case DialogResult.Yes:
                        // A successful save clears Apply and accepts the dataset, so the Close
                        // inside the OK handler passes this check without asking again. A cancelled
                        // or failed save leaves the changes pending and keeps the form open.
                        btnOK.PerformClick();
                        e.Cancel = btnApply.Enabled || dsMain.HasChanges();
                        break;

                    case DialogResult.No:
                        e.Cancel = false;
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// With nothing pending, OK just closes. Otherwise the form closes only after a save
        /// succeeds. It is hidden first so only the message box shows, and Close then passes
        /// FormClosing because the save cleared both flags.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (btnApply.Enabled || dsMain.HasChanges())
            {
                if (SaveChanges())
                {
                    Visible = false;
                    MessageBox.Show(EmailManagerConfUImss.Main_SaveSuccessMsg + " " + configFilename, "Save configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Saves but keeps the form open; a cancelled or failed save leaves Apply on.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                btnApply.Enabled = false;
            }
        }
        
        /// <summary>
        /// Returns true only when the user confirms a file name and SaveToFile completes.
        /// Cancelling the dialog returns false before the manager is touched.
        /// </summary>
        private bool SaveChanges()
        {
            bool saveSucceeded = false;

            #region Get settings file Name

            // The file dialog can change the process's current directory, so it is restored on
            // both the cancel path and the save path.
            string originalDir = Environment.CurrentDirectory;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "INI files (*.ini)|*.ini|All files (*.*)|*.*";
            dialog.InitialDirectory = Environment.CurrentDirectory;
            // Prefills the last used name; it is null for a new configuration.
            dialog.FileName = configFilename;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                configFilename = dialog.FileName;
                try
                {
                    // Remembers the chosen file in the application settings under IniFileName.
                    Properties.Settings.Default["IniFileName"] = configFilename;
                    Properties.Settings.Default.Save();
                }
                catch
                {
                    //this code fails usually on Windows Vista/Windows 7 because of NT Registry privilege restrictions
                    //we don't fail the save operation
                }
            }
            else
            {
                Environment.CurrentDirectory = originalDir;
                return false;
            }            

            #endregion

            try
            {
                // Tables are found by name, so these names must match the TableName of each
                // collection's DataTablePresentation. A name that does not match gives null.
                manager.PropertyMappingCollection.DataTablePresentation = dsMain.Tables["mapping"];
                manager.AssignmentsCollection.DataTablePresentation = dsMain.Tables["assignments"];
                manager.TagsCollection.DataTablePresentation = dsMain.Tables["tags"];
                manager.KeywordsAndFoldersCollection.DataTablePresentation = dsMain.Tables["categorization"];
                manager.SaveToFile(configFilename, createNewConfig);
                // Reached only when SaveToFile did not throw; on failure the rows stay pending and
                // Apply stays on.
                dsMain.AcceptChanges();
                btnApply.Enabled = false;
                saveSucceeded = true;
            }
            catch (Exception ex)
            {
                // configFilename already holds the newly chosen name even though the write failed.
                MessageBox.Show(ex.Message, "Configuration save failure", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            Environment.CurrentDirectory = originalDir;
            return saveSucceeded;
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shared handler for binding-source changes, hooked edits and the combo, so any edit marks
        /// the form as unsaved.
        /// </summary>
        private void EnableApplyButton(object sender, EventArgs e)
        {
            this.btnApply.Enabled = true;
        }        
        #endregion

        #region Equal entries numbering functions

        /// <summary>
        /// Uses a regex pattern to get the max number in DT for the entries matching the select, then sums 1 to create series
        /// </summary>
        static string GetEntrySuffix(DataTable dt, string select, string pattern)
        {
            // Stays empty when no row matches or when anything below throws, so the new entry gets
            // the bare prefix.
            string numberSuffix = "";
            try
            {
                // The select string is a DataTable filter expression, and its bracketed column
                // names must match the table's columns.
                DataRow[] rows = dt.Select(select);
                // Sized to all matching rows. Slots for names whose suffix does not parse stay 0
                // and sort to the front, so the last element is still the largest number. Example:
                // "New tag name", "New tag name1", "New tag name3" give [1,3,0], sorted [0,1,3],
                // suffix "4".
                int[] foundNumbers = new int[rows.Length];
                int nNumbers = 0;

                if (rows.Length == 0)
                    return "";

                foreach (DataRow row in rows)
                {
                    //here we store all numeric suffices of the entries using search criteria
                    int num;
                    // Only the first column is searched, case-insensitively. A bare prefix leaves
                    // an empty match, which fails TryParse. For example, a lone "New tag name"
                    // leaves [0], so the suffix is "1".
                    if (int.TryParse(System.Text.RegularExpressions.Regex.Match(row[0].ToString(), pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value, out num))
                    {
                        foundNumbers[nNumbers++] = num;
                    }
                }

                //we get the max
                Array.Sort(foundNumbers);
                numberSuffix = (foundNumbers[foundNumbers.Length - 1] + 1).ToString();
            }
            catch { }

            return numberSuffix;
        }

        #endregion

        #region Application settings callbacks

        #region Meridian Element base item

        /// <summary>
        /// SelectVault returns "machine;vault", or null when cancelled.
        /// </summary>
        private void btnVaultBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                string result = SelectVault();
                if (result != null)
                {
                    string[] elements = result.Split(new char[] { ';' });
                    this.txtVaultServerName.Text = elements[0];
                    // Validating after each assignment pushes the text into the bound Vault
                    // settings before the next field changes.
                    this.ValidateChildren();

                    this.txtVaultName.Text = elements[1];
                    this.ValidateChildren();
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating or calling the COM dialogs is reported here, and the
                // text boxes keep their values.
                MessageBox.Show(ex.Message, "Vault Select Failure", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
            }
        }

        private void btnWorkAreaBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                string result = SelectWorkArea();
                if (result != null)
                {
                    this.txtVaultWorkArea.Text = result;
                    this.ValidateChildren();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Work Area Select Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Creates the dialog objects from their CLSIDs and shows the open-vault dialog parented to
        /// the desktop. The dialog hides date/time, datastores and work packages. Returns
        /// "machine;vault" on OK and null otherwise.
        /// </summary>
        private string SelectVault()
        {
            string result = null;

            FenveTor.IxvoRa.Interop.AMVault.AMOpenVault vaultdlg = null;
            FenveTor.IxvoRa.Interop.AMVault.AmContextDlg vault = null;
            FenveTor.IxvoRa.Interop.AMVault.AmVaultLink link = null;
            Guid uid;
            Type type;
            try
            {
                uid = new Guid("3D9CB1A2-5ED3-11D3-9EDC-00E02944A7CD"); //AMOpenVault
                type = Type.GetTypeFromCLSID(uid);
                vaultdlg = (FenveTor.IxvoRa.Interop.AMVault.AMOpenVault)Activator.CreateInstance(type);

                uid = new Guid("E84CED22-7FC5-11D3-9F16-00E02944A7CD"); //AmContextDlg
                type = Type.GetTypeFromCLSID(uid);
                vault = (FenveTor.IxvoRa.Interop.AMVault.AmContextDlg)Activator.CreateInstance(type);

                // link is still null here, so the dialog opens with no vault preselected.
                vaultdlg.SelectedVault = link;
                vaultdlg.ShowDateTime = false;
                vaultdlg.ShowDatastores = false;
                vaultdlg.ShowWorkPackages = false;

                if (vaultdlg.Show(GetDesktopWindow().ToInt32()) == true)
                {
                    result = vaultdlg.SelectedVault.MachineName + ";" + vaultdlg.SelectedVault.VaultName;
                    // Kept so the finally block also releases the returned vault object.
                    link = vaultdlg.SelectedVault;
                }
            }
            finally
            {
                // Runs even if Show throws, releasing each COM object that was created.
                if (vault != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(vault);
                if (vaultdlg != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(vaultdlg);
                if (link != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(link);
            }

            return result;
        }

        /// <summary>
        /// Needs a vault name in the form. It builds a vault link from the server and vault text
        /// boxes, using the vault name as both datastore and vault, and shows the work-area dialog.
        /// Returns null when there is no vault name or the dialog is cancelled.
        /// </summary>
        private string SelectWorkArea()
        {
            string result = null;

            FenveTor.IxvoRa.Interop.AMVault.AmContextDlg vault = null;
            FenveTor.IxvoRa.Interop.AMVault.AmVaultLink link = null;
            Guid uid;
            Type type;
            try
            {
                if (String.IsNullOrEmpty(txtVaultName.Text))
                {
                    MessageBox.Show(EmailManagerConfUImss.Main_WaSelectError, "Work Area Select Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                link = (FenveTor.IxvoRa.Interop.AMVault.AmVaultLink)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("40FCAEB5-5AD5-11D3-9ED1-00E02944A7CD")));
                link.MachineName = txtVaultServerName.Text;

                uid = new Guid("E84CED22-7FC5-11D3-9F16-00E02944A7CD"); //AmContextDlg
                type = Type.GetTypeFromCLSID(uid);
                vault = (FenveTor.IxvoRa.Interop.AMVault.AmContextDlg)Activator.CreateInstance(type);

                link.DataStoreName = txtVaultName.Text;
                link.VaultName = txtVaultName.Text;
                vault.SelectedVault = link;

                if (vault.ShowWorkAreaDlg(GetDesktopWindow().ToInt32()) == true)
                {
                    result = vault.SelectedVault.WorkPackageDisplayName;
                    // An empty pick becomes "" and not null, because the caller treats null as
                    // cancelled and writes "" into the text box.
                    if (String.IsNullOrEmpty(result))
                    {
                        result = "";
                    }
                }
            }
            finally
            {
                if (vault != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(vault);
                if (link != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(link);
            }

            return result;
        }

        #endregion
        
        #region Mail settings

        /// <summary>
        /// Control characters such as backspace pass; any other key that is not a numeric character
        /// is swallowed. Pasted text is not filtered here.
        /// </summary>
        private void txtMBoxPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                e.Handled = false;
                return;
            }
            if (!char.IsNumber(e.KeyChar)) e.Handled = true;
        }

        /// <summary>
        /// Sets the port to 993 when SSL is checked and to 143 when it is not. The second
        /// ValidateChildren pushes the new port into the MailBox settings.
        /// </summary>
        private void chkMBoxSSL_Click(object sender, EventArgs e)
        {
            //txtMBoxPort validation OR Abort edit
            this.ValidateChildren();
            if (((CheckBox)sender).CheckState == CheckState.Checked)
            {
                txtMBoxPort.Text = "993";
            }
            else
            {
                txtMBoxPort.Text = "143";
            }
            this.ValidateChildren();
        }

        /// <summary>
        /// Flags only an empty or all-space port or exactly "0". For example, "00" trims to "00",
        /// not "0", and is accepted.
        /// </summary>
        private void txtMBoxPort_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtMBoxPort.Text.Trim()) || txtMBoxPort.Text.Trim() == "0")
            {
                this.errorProvider1.SetError(txtMBoxPort, EmailManagerConfUImss.Main_PortValueError);
            }
            else
            {
                this.errorProvider1.SetError(txtMBoxPort, "");
            }
        }

        private void txtMBoxAccountName_Validating(object sender, CancelEventArgs e)
        {
        }
                
        #endregion        
        
        #region Local settings changes

        /// <summary>
        /// Writes the selection straight into the settings. This also fires during BindControls
        /// when the DataSource is set, which is why the active format is saved there first.
        /// </summary>
        private void comboSettingsMsgFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            //we don't use the databinding because it's a combobox and the bound table doesn't require more than 1 column
            this.manager.ApplicationSettings.EmailStorageFormat = (EmailStorageFormat)comboSettingsMsgFormat.SelectedItem;
            EnableApplyButton(sender, e);
        }

        /// <summary>
        /// With advanced search on, stemming becomes available, whole-word matching does not, and
        /// the four filter buttons and the keywords button are enabled; turning it off reverses
        /// each of these. Also called with null arguments from
        /// applicationBindingSource_BindingComplete.
        /// </summary>
        private void chkSettingsAdvancedSearch_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSettingsAdvancedSearch.Checked == true)
            {
                this.chkSettingsStemming.Enabled = true;
                this.chkSettingsMatchWholeWord.Enabled = false;
                btnFiltersRequiredSubject.Enabled = btnFiltersRequiredBody.Enabled = btnFiltersUnwantedSubject.Enabled = btnFiltersUnwantedBody.Enabled = btnKeywordsAdvanced.Enabled = true; 
            }
            else
            {
                this.chkSettingsStemming.Enabled = false;
                this.chkSettingsMatchWholeWord.Enabled = true;
                btnFiltersRequiredSubject.Enabled = btnFiltersRequiredBody.Enabled = btnFiltersUnwantedSubject.Enabled = btnFiltersUnwantedBody.Enabled = btnKeywordsAdvanced.Enabled = false; 
            }

            ValidateChildren();
        }

        /// <summary>
        /// Stemming and case-sensitive search cannot both be edited: checking stemming disables the
        /// case-sensitive box.
        /// </summary>
        private void chkSettingsStemming_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSettingsStemming.Checked == true)
                this.chkSettingsCaseSensitive.Enabled = false;
            else
                this.chkSettingsCaseSensitive.Enabled = true;

            ValidateChildren();
        }                

        #endregion

        #region ApplicationSettings       
        
        /// <summary>
        /// Any change to the application settings object switches Apply on.
        /// </summary>
        private void applicationBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = true;
        }

        #endregion
                
        #region Filters resolution sequencing

        /// <summary>
        /// Wired to check box clicks so the bound Checked value is committed at once, not when
        /// focus leaves.
        /// </summary>
        void ToValidate(object sender, EventArgs e)
        {
            ValidateChildren();
        }

        /// <summary>
        /// Callback from AdvancedSearch. It writes into the text box selected by currentFilter; the
        /// button handler's ValidateChildren afterwards pushes that text into the Filters settings.
        /// </summary>
        void frm_OnFiltersSetupComplete(string terms)
        {
            switch (currentFilter)
            {
                case FiltersEnum.RequiredInSubject:
                    this.txtFiltersRequiredSubject.Text = terms;
                    break;
                case FiltersEnum.RequiredInBody:
                    this.txtFiltersRequiredBody.Text = terms;
                    break;
                case FiltersEnum.UnwantedInSubject:
                    this.txtFiltersUnwantedSubject.Text = terms;
                    break;
                case FiltersEnum.UnwantedInBody:
                    this.txtFiltersUnwantedBody.Text = terms;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The dialog is modal. Apply is switched on once it closes, whether or not terms came
        /// back.
        /// </summary>
        private void FiltersSetup(string caption, string terms)
        {
            AdvancedSearch frm = new AdvancedSearch(caption, terms);
            frm.OnFiltersSetupComplete += frm_OnFiltersSetupComplete;
            frm.ShowDialog();
            btnApply.Enabled = true;
        }

        /// <summary>
        /// currentFilter must be set before the dialog opens, since the callback reads it to pick
        /// the target box.
        /// </summary>
        private void btnFiltersRequiredSubject_Click(object sender, EventArgs e)
        {
            currentFilter = FiltersEnum.RequiredInSubject;
            FiltersSetup(EmailManagerConfUImss.Main_SubjectTextRequired, txtFiltersRequiredSubject.Text);
            ValidateChildren();
        }

        private void btnFiltersRequiredBody_Click(object sender, EventArgs e)
        {
            currentFilter = FiltersEnum.RequiredInBody;
            FiltersSetup(EmailManagerConfUImss.Main_BodyTextRequired, txtFiltersRequiredBody.Text);
            ValidateChildren();
        }

        private void btnFiltersUnwantedSubject_Click(object sender, EventArgs e)
        {
            currentFilter = FiltersEnum.UnwantedInSubject;
            FiltersSetup(EmailManagerConfUImss.Main_SubjectTextUnwanted, txtFiltersUnwantedSubject.Text);
            ValidateChildren();
        }

        private void btnFiltersUnwantedBody_Click(object sender, EventArgs e)
        {
            currentFilter = FiltersEnum.UnwantedInBody;
            FiltersSetup(EmailManagerConfUImss.Main_BodyTextUnwanted, txtFiltersUnwantedBody.Text);
            ValidateChildren();
        }
                        
        #endregion
                
        #region Tags management
        
        /// <summary>
        /// Clears earlier errors, then rejects a row with only one of its two cells filled, marking
        /// the empty cell and keeping the user on the row. A row with both cells empty passes.
        /// </summary>
        private void dgvTags_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            dgv.Rows[e.RowIndex].Cells[0].ErrorText = "";
            dgv.Rows[e.RowIndex].Cells[1].ErrorText = "";

            if (dgv.Rows[e.RowIndex].Cells[0].Value != DBNull.Value
                && dgv.Rows[e.RowIndex].Cells[1].Value == DBNull.Value)
            {
                dgv.Rows[e.RowIndex].Cells[1].ErrorText = EmailManagerConfUImss.Main_DataIncompleteTagValue;
                e.Cancel = true;
            }

            if (dgv.Rows[e.RowIndex].Cells[1].Value != DBNull.Value
                && dgv.Rows[e.RowIndex].Cells[0].Value == DBNull.Value)
            {
                dgv.Rows[e.RowIndex].Cells[0].ErrorText = EmailManagerConfUImss.Main_DataIncompleteTagName;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Adds a numbered default pair. The first add gives "New tag name"/"IC property", the next
        /// "New tag name1"/"IC property1", then "…2". The resource column names must match the
        /// table's columns for the filter to work.
        /// </summary>
        private void btnTagsAddNew_Click(object sender, EventArgs e)
        {
            const string tagPrefix = "New tag name";
            const string propertyPrefix = "IC property";
            string tagColumnName = EmailManagerConfUImss.Main_ColumnTagName;
            string propertyColumnName = EmailManagerConfUImss.Main_ColumnPropertyName;
            string searchCriteria;
            string numberSuffix;

            DataTable dt = dgvTags.DataSource as DataTable;

            searchCriteria = String.Format("[{0}] like '{1}%' OR [{2}] like '{3}%'", tagColumnName, tagPrefix, propertyColumnName, propertyPrefix);
            numberSuffix = GetEntrySuffix(dt, searchCriteria, string.Format("(?<=({0}|{1})).*", tagPrefix, propertyPrefix));

            DataRow newRow = dt.NewRow();
            newRow[0] = tagPrefix + numberSuffix;
            newRow[1] = propertyPrefix + numberSuffix;
            dt.Rows.Add(newRow);
        }

        private void toolStripMenuItemAddTag_Click(object sender, EventArgs e)
        {
            btnTagsAddNew.PerformClick();
        }

        /// <summary>
        /// Acts on the row of the first selected cell. Nothing happens when its name is empty or
        /// the answer is No or Cancel.
        /// </summary>
        private void toolStripMenuItemDeleteTag_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedCellCollection selectedCells = dgvTags.SelectedCells;
            if (selectedCells.Count > 0)
            {
                int selectedIndex = selectedCells[0].RowIndex;
                string tagName;

                tagName = Convert.ToString(dgvTags.Rows[selectedIndex].Cells[0].Value);
                if (String.IsNullOrEmpty(tagName))
                    return;

                if (MessageBox.Show(String.Format(EmailManagerConfUImss.Main_DeleteTagBindingMsg, tagName), "Tag delete", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DataTable dt = dgvTags.DataSource as DataTable;
                    if (dt != null)
                    {
                        // The grid row's own item is deleted, so the confirmed row goes whatever
                        // the grid's sort order and whatever deleted rows the table still holds.
                        ((DataRowView)dgvTags.Rows[selectedIndex].DataBoundItem).Delete();
                        this.btnApply.Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Delete is offered only while a cell is selected. Menu items are looked up by the Name
        /// strings set in the designer.
        /// </summary>
        private void contextMenuTags_Opening(object sender, CancelEventArgs e)
        {
            contextMenuTags.Items["toolStripMenuItemDeleteTag"].Enabled = true;
            if (dgvTags.SelectedCells.Count == 0)
            {
                contextMenuTags.Items["toolStripMenuItemDeleteTag"].Enabled = false;
            }
        }
        
        #endregion

        #region Keywords management

        /// <summary>
        /// The form's Tag set to true is the flag dgvKeywords_RowValidating checks to skip its row
        /// checks while the dialog is open; it is reset to null when the dialog closes.
        /// </summary>
        private void btnKeywordsAdvanced_Click(object sender, EventArgs e)
        {
            this.Tag = true;
            string keywordsEntry = "";

            Validate(); // attempt to validate all controls (so we don't get the opportunity to go "advanced" thru a bad entry)

            // Existing terms are offered only when the first selected cell is in the keywords
            // column; otherwise the dialog starts empty.
            if (dgvKeywords.SelectedCells.Count > 0
                && dgvKeywords.SelectedCells[0].ColumnIndex == 0)
            {
                keywordsEntry = Convert.ToString(dgvKeywords.SelectedCells[0].Value);
            }

            AdvancedSearch frm = new AdvancedSearch("Advanced keywords setup", keywordsEntry);
            frm.OnFiltersSetupComplete += new AdvancedSearch.FiltersSetupHandler(keywords_OnFiltersSetupComplete);
            frm.ShowDialog();
            this.Tag = null;
        }

        private void keywords_OnFiltersSetupComplete(string terms)
        {
            // The target row is read from the selection when the dialog finishes, not when it
            // opened.
            int rowIndex = -1;
            if (dgvKeywords.SelectedCells.Count > 0)
            {
                rowIndex = dgvKeywords.SelectedCells[0].RowIndex;
            }

            DataTable dt = dgvKeywords.DataSource as DataTable;
            if (dt != null)
            {
                try
                {
                    // The grid row's own item takes the terms, whatever the sort order and the
                    // deleted rows, and ends its edit, so RowChanged marks the change. With nothing
                    // selected, rowIndex is -1; the grid's empty new row has no item. Both throw
                    // here, and the catch appends a new row instead.
                    DataRowView item = (DataRowView)dgvKeywords.Rows[rowIndex].DataBoundItem;
                    item[0] = terms;
                    item.EndEdit();
                }
                catch
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = terms;
                    // A row appended here gets the same default category text that btnKeywordsAdd
                    // uses.
                    dr[1] = "categoryA;categoryB";
                    dt.Rows.Add(dr);
                }
            }
        }

        /// <summary>
        /// Same numbering as the tags: "search keywords"/"categoryA;categoryB" first, then "search
        /// keywords1"/"categoryA;categoryB1", and so on.
        /// </summary>
        private void btnKeywordsAdd_Click(object sender, EventArgs e)
        {
            const string tagPrefix = "search keywords";
            const string propertyPrefix = "categoryA;categoryB";
            string tagColumnName = EmailManagerConfUImss.Main_ColumnKeywords;
            string propertyColumnName = EmailManagerConfUImss.Main_ColumnCategorySet;
            string searchCriteria;
            string numberSuffix;

            DataTable dt = dgvKeywords.DataSource as DataTable;

            searchCriteria = String.Format("[{0}] like '{1}%' OR [{2}] like '{3}%'", tagColumnName, tagPrefix, propertyColumnName, propertyPrefix);
            numberSuffix = GetEntrySuffix(dt, searchCriteria, string.Format("(?<=({0}|{1})).*", tagPrefix, propertyPrefix));

            DataRow newRow = dt.NewRow();
            newRow[0] = tagPrefix + numberSuffix;
            newRow[1] = propertyPrefix + numberSuffix;
            dt.Rows.Add(newRow);
        }

        /// <summary>
        /// Same half-filled-row check as the tags, with the keyword messages, except while the
        /// advanced dialog has set the form's Tag.
        /// </summary>
        private void dgvKeywords_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (this.Tag != null)
            {
                //do not validate controls when using the advanced search form
                return;
            }

            DataGridView dgv = (DataGridView)sender;
            dgv.Rows[e.RowIndex].Cells[0].ErrorText = "";
            dgv.Rows[e.RowIndex].Cells[1].ErrorText = "";

            if (dgv.Rows[e.RowIndex].Cells[0].Value != DBNull.Value
                && dgv.Rows[e.RowIndex].Cells[1].Value == DBNull.Value)
            {
                dgv.Rows[e.RowIndex].Cells[1].ErrorText = EmailManagerConfUImss.Main_DataIncompleteCategory;
                e.Cancel = true;
            }

            if (dgv.Rows[e.RowIndex].Cells[1].Value != DBNull.Value
                && dgv.Rows[e.RowIndex].Cells[0].Value == DBNull.Value)
            {
                dgv.Rows[e.RowIndex].Cells[0].ErrorText = EmailManagerConfUImss.Main_DataIncompleteKeywords;
                e.Cancel = true;
            }
        }

        private void toolStripMenuAddKeywords_Click(object sender, EventArgs e)
        {
            btnKeywordsAdd.PerformClick();
        }

        /// <summary>
        /// Same flow as the tag delete: first selected row, skipped if its keywords are empty,
        /// deleted only on Yes.
        /// </summary>
        private void toolStripMenuDeleteKeywords_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedCellCollection selectedCells = dgvKeywords.SelectedCells;
            if (selectedCells.Count > 0)
            {
                int selectedIndex = selectedCells[0].RowIndex;
                string tagName;

                tagName = Convert.ToString(dgvKeywords.Rows[selectedIndex].Cells[0].Value);
                if (String.IsNullOrEmpty(tagName))
                    return;

                if (MessageBox.Show(String.Format(EmailManagerConfUImss.Main_DeleteKeywordsMsg, tagName), "Keywords delete", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DataTable dt = dgvKeywords.DataSource as DataTable;
                    if (dt != null)
                    {
                        // The grid row's own item is deleted, as for tags.
                        ((DataRowView)dgvKeywords.Rows[selectedIndex].DataBoundItem).Delete();
                        this.btnApply.Enabled = true;
                    }
                }
            }
        }


        private void toolStripMenuItemAdvancedSearchSetup_Click(object sender, EventArgs e)
        {
            btnKeywordsAdvanced.PerformClick();
        }

        /// <summary>
        /// Delete needs a selection. Advanced setup follows the stored UseAdvancedSearch setting,
        /// not the check box, so it reflects only values already committed.
        /// </summary>
        private void contextMenuStripKeywords_Opening(object sender, CancelEventArgs e)
        {
            contextMenuStripKeywords.Items["toolStripMenuDeleteKeywords"].Enabled = true;
            if (dgvKeywords.SelectedCells.Count == 0)
            {
                contextMenuStripKeywords.Items["toolStripMenuDeleteKeywords"].Enabled = false;
            }            

            contextMenuStripKeywords.Items["toolStripMenuItemAdvancedSearchSetup"].Enabled = false;
            if (manager.ApplicationSettings.UseAdvancedSearch)
            {
                contextMenuStripKeywords.Items["toolStripMenuItemAdvancedSearchSetup"].Enabled = true;
            }
        }
        #endregion

        #region Assignment management

        private void AddTableOrList(string name)
        {
            const string tagPrefix = "Property name";
            string propertyPrefix = name;

            DataTable dt = dgvAssignments.DataSource as DataTable;

            string searchCriteria = String.Format("[{0}] like '{1}%' OR [{2}] like '{3}%'", 
                EmailManagerConfUImss.Main_ColumnAssignPropName, tagPrefix,
                EmailManagerConfUImss.Main_ColumnAssignTableName, propertyPrefix);
            
            string numberSuffix = GetEntrySuffix(dt, searchCriteria, string.Format("(?<=({0}|{1})).*", tagPrefix, propertyPrefix));

            DataRow newRow = dt.NewRow();
            newRow[0] = tagPrefix + numberSuffix;
            newRow[1] = propertyPrefix + numberSuffix;
            dt.Rows.Add(newRow);
        }

        private void btnAssignmentAddNewTable_Click(object sender, EventArgs e)
        {
            AddTableOrList("Table(Column)");
        }

        private void btnAssignmentsAddNewList_Click(object sender, EventArgs e)
        {
            AddTableOrList("@LookupList");
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one error shows. First a
        /// missing table name, then a malformed table entry, then a missing property name.
        /// </summary>
        private void dgvAssignments_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            string name;
            dgv.Rows[e.RowIndex].Cells[0].ErrorText = "";
            dgv.Rows[e.RowIndex].Cells[1].ErrorText = "";

            if (dgv.Rows[e.RowIndex].Cells[0].Value != DBNull.Value
                && dgv.Rows[e.RowIndex].Cells[1].Value == DBNull.Value)
            {
                dgv.Rows[e.RowIndex].Cells[1].ErrorText = EmailManagerConfUImss.Main_DataIncompleteTableName;
                e.Cancel = true;
                return;
            }

            if (dgv.Rows[e.RowIndex].Cells[1].Value != DBNull.Value)
            {
                name = (string)dgv.Rows[e.RowIndex].Cells[1].Value;
                name = name.Trim();

                // A value that does not start with '@' needs at least two non-empty parts between
                // parentheses. For example, "Orders(Id)" splits into "Orders" and "Id" and passes,
                // "Table(Column)1" gives three parts and passes, and "Orders" gives one part and
                // fails.
                if (!name.StartsWith("@") && name.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries).Length < 2)
                {
                        dgv.Rows[e.RowIndex].Cells[1].ErrorText = EmailManagerConfUImss.Main_DataInvalidColName;
                        e.Cancel = true;
                        return;
                }

                if (dgv.Rows[e.RowIndex].Cells[0].Value == DBNull.Value)
                {
                    dgv.Rows[e.RowIndex].Cells[0].ErrorText = EmailManagerConfUImss.Main_DataIncompletePropName;
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void toolStripMenuItemAddTableAssignment_Click(object sender, EventArgs e)
        {
            btnAssignmentAddNewTable.PerformClick();
        }

        private void toolStripMenuItemAddListAssignment_Click(object sender, EventArgs e)
        {
            btnAssignmentsAddNewList.PerformClick();
        }

        /// <summary>
        /// Same flow as the tag delete, using the assignment's property name as the label.
        /// </summary>
        private void toolStripMenuItemDelete_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedCellCollection selectedCells = dgvAssignments.SelectedCells;
            if (selectedCells.Count > 0)
            {
                int selectedIndex = selectedCells[0].RowIndex;
                string assignmentEntryName;

                assignmentEntryName = Convert.ToString(dgvAssignments.Rows[selectedIndex].Cells[0].Value);
                if (String.IsNullOrEmpty(assignmentEntryName))
                    return;

                if (MessageBox.Show(String.Format(EmailManagerConfUImss.Main_DeleteAssignmentMsg, assignmentEntryName), "Assignment delete", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DataTable dt = dgvAssignments.DataSource as DataTable;
                    if (dt != null)
                    {
                        // The grid row's own item is deleted, as for tags.
                        ((DataRowView)dgvAssignments.Rows[selectedIndex].DataBoundItem).Delete();
                        this.btnApply.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Delete is offered only while a cell is selected in the assignments grid.
        /// </summary>
        private void contextMenuAssignments_Opening(object sender, CancelEventArgs e)
        {
            contextMenuAssignments.Items["toolStripMenuItemDelete"].Enabled = true;
            if (dgvAssignments.SelectedCells.Count == 0)
            {
                contextMenuAssignments.Items["toolStripMenuItemDelete"].Enabled = false;
            }
        }
        #endregion        

        #endregion
    }
}
