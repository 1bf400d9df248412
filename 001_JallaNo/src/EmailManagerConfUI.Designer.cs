namespace JallaNo
{
    partial class EmailManagerConfUI
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailManagerConfUI));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabMeridian = new System.Windows.Forms.TabPage();
            this.btnWorkAreaBrowse = new System.Windows.Forms.Button();
            this.btnVaultBrowse = new System.Windows.Forms.Button();
            this.txtVaultDefaultTargetFolder = new System.Windows.Forms.TextBox();
            this.lbDefaultTargetFolder = new System.Windows.Forms.Label();
            this.txtVaultMailAttachmentDocRefName = new System.Windows.Forms.TextBox();
            this.lbMailAttachmentDocRefName = new System.Windows.Forms.Label();
            this.txtVaultMailAttachmentDocTypeName = new System.Windows.Forms.TextBox();
            this.lblMailAttachmentDocTypeName = new System.Windows.Forms.Label();
            this.txtVaultMailMessageDocTypeName = new System.Windows.Forms.TextBox();
            this.lbMailMessageDocTypeName = new System.Windows.Forms.Label();
            this.txtVaultWorkArea = new System.Windows.Forms.TextBox();
            this.lbVaultWorkArea = new System.Windows.Forms.Label();
            this.txtVaultName = new System.Windows.Forms.TextBox();
            this.lbVaultName = new System.Windows.Forms.Label();
            this.txtVaultServerName = new System.Windows.Forms.TextBox();
            this.tabMailServer = new System.Windows.Forms.TabPage();
            this.lbMBoxMoveToFolder = new System.Windows.Forms.Label();
            this.txtMBoxMoveToFolder = new System.Windows.Forms.TextBox();
            this.lbMBoxFolderName = new System.Windows.Forms.Label();
            this.txtMBoxFolderName = new System.Windows.Forms.TextBox();
            this.txtMBoxPort = new System.Windows.Forms.TextBox();
            this.chkMBoxSSL = new System.Windows.Forms.CheckBox();
            this.lbMBoxPort = new System.Windows.Forms.Label();
            this.lbMBoxPassword = new System.Windows.Forms.Label();
            this.txtMBoxPassword = new System.Windows.Forms.TextBox();
            this.lbMBoxAccountName = new System.Windows.Forms.Label();
            this.txtMBoxAccountName = new System.Windows.Forms.TextBox();
            this.lbMBoxServerName = new System.Windows.Forms.Label();
            this.txtMBoxServerName = new System.Windows.Forms.TextBox();
            this.tabSettings = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkUseNotifications = new System.Windows.Forms.CheckBox();
            this.chkSettingsStoreUnmapped = new System.Windows.Forms.CheckBox();
            this.chkSettingImportUnmapped = new System.Windows.Forms.CheckBox();
            this.chkSettingsThumbnails = new System.Windows.Forms.CheckBox();
            this.chkSettingsLogSkippedMsgs = new System.Windows.Forms.CheckBox();
            this.chkSettingsDeleteMsgs = new System.Windows.Forms.CheckBox();
            this.comboSettingsMsgFormat = new System.Windows.Forms.ComboBox();
            this.lbSettingsMsgFormat = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkSettingsMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.chkSettingsCaseSensitive = new System.Windows.Forms.CheckBox();
            this.chkSettingsStemming = new System.Windows.Forms.CheckBox();
            this.chkSettingsAdvancedSearch = new System.Windows.Forms.CheckBox();
            this.tabFilters = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFiltersIgnoreAttachments = new System.Windows.Forms.TextBox();
            this.btnFiltersUnwantedBody = new System.Windows.Forms.Button();
            this.btnFiltersUnwantedSubject = new System.Windows.Forms.Button();
            this.btnFiltersRequiredBody = new System.Windows.Forms.Button();
            this.btnFiltersRequiredSubject = new System.Windows.Forms.Button();
            this.lbFiltersIgnoreBody = new System.Windows.Forms.Label();
            this.txtFiltersUnwantedBody = new System.Windows.Forms.TextBox();
            this.lbFiltersIgnoreSubject = new System.Windows.Forms.Label();
            this.txtFiltersUnwantedSubject = new System.Windows.Forms.TextBox();
            this.lbFiltersRequiredBody = new System.Windows.Forms.Label();
            this.txtFiltersRequiredBody = new System.Windows.Forms.TextBox();
            this.lbFiltersRequiredSubject = new System.Windows.Forms.Label();
            this.txtFiltersRequiredSubject = new System.Windows.Forms.TextBox();
            this.tabTags = new System.Windows.Forms.TabPage();
            this.chkRemoveTags = new System.Windows.Forms.CheckBox();
            this.btnTagsAddNew = new System.Windows.Forms.Button();
            this.dgvTags = new System.Windows.Forms.DataGridView();
            this.contextMenuTags = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddTag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeleteTag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCancelTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPropertyMapping = new System.Windows.Forms.TabPage();
            this.dgvPropertyMapping = new System.Windows.Forms.DataGridView();
            this.tabAssignments = new System.Windows.Forms.TabPage();
            this.btnAssignmentsAddNewList = new System.Windows.Forms.Button();
            this.btnAssignmentAddNewTable = new System.Windows.Forms.Button();
            this.dgvAssignments = new System.Windows.Forms.DataGridView();
            this.contextMenuAssignments = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddTableAssignment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddListAssignment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.tabKeywords = new System.Windows.Forms.TabPage();
            this.btnKeywordsAdd = new System.Windows.Forms.Button();
            this.btnKeywordsAdvanced = new System.Windows.Forms.Button();
            this.dgvKeywords = new System.Windows.Forms.DataGridView();
            this.contextMenuStripKeywords = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuAddKeywords = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAdvancedSearchSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuDeleteKeywords = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.tabSmtp = new System.Windows.Forms.TabPage();
            this.lbSmtpBoxName = new System.Windows.Forms.Label();
            this.txtSmtpBox = new System.Windows.Forms.TextBox();
            this.lbSmtpPassword = new System.Windows.Forms.Label();
            this.txtSmtpPassword = new System.Windows.Forms.TextBox();
            this.txtSmtpPortNumber = new System.Windows.Forms.TextBox();
            this.chkSmtpSSL = new System.Windows.Forms.CheckBox();
            this.lbSmtpPort = new System.Windows.Forms.Label();
            this.lbSmtpAccount = new System.Windows.Forms.Label();
            this.txtSmtpAccountName = new System.Windows.Forms.TextBox();
            this.lbSmtpDisplayName = new System.Windows.Forms.Label();
            this.txtSmtpDisplayName = new System.Windows.Forms.TextBox();
            this.lbSmtpServerName = new System.Windows.Forms.Label();
            this.txtSmtpServerName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.dsMain = new System.Data.DataSet();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.vaultBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.mailBoxBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.applicationBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.filtersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.smtpBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tabControl1.SuspendLayout();
            this.tabMeridian.SuspendLayout();
            this.tabMailServer.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabFilters.SuspendLayout();
            this.tabTags.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTags)).BeginInit();
            this.contextMenuTags.SuspendLayout();
            this.tabPropertyMapping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropertyMapping)).BeginInit();
            this.tabAssignments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAssignments)).BeginInit();
            this.contextMenuAssignments.SuspendLayout();
            this.tabKeywords.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvKeywords)).BeginInit();
            this.contextMenuStripKeywords.SuspendLayout();
            this.tabSmtp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vaultBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mailBoxBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filtersBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabMeridian);
            this.tabControl1.Controls.Add(this.tabMailServer);
            this.tabControl1.Controls.Add(this.tabSettings);
            this.tabControl1.Controls.Add(this.tabFilters);
            this.tabControl1.Controls.Add(this.tabTags);
            this.tabControl1.Controls.Add(this.tabPropertyMapping);
            this.tabControl1.Controls.Add(this.tabAssignments);
            this.tabControl1.Controls.Add(this.tabKeywords);
            this.tabControl1.Controls.Add(this.tabSmtp);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.tabControl1, ((bool)(resources.GetObject("tabControl1.ShowHelp"))));
            // 
            // tabMeridian
            // 
            this.tabMeridian.Controls.Add(this.btnWorkAreaBrowse);
            this.tabMeridian.Controls.Add(this.btnVaultBrowse);
            this.tabMeridian.Controls.Add(this.txtVaultDefaultTargetFolder);
            this.tabMeridian.Controls.Add(this.lbDefaultTargetFolder);
            this.tabMeridian.Controls.Add(this.txtVaultMailAttachmentDocRefName);
            this.tabMeridian.Controls.Add(this.lbMailAttachmentDocRefName);
            this.tabMeridian.Controls.Add(this.txtVaultMailAttachmentDocTypeName);
            this.tabMeridian.Controls.Add(this.lblMailAttachmentDocTypeName);
            this.tabMeridian.Controls.Add(this.txtVaultMailMessageDocTypeName);
            this.tabMeridian.Controls.Add(this.lbMailMessageDocTypeName);
            this.tabMeridian.Controls.Add(this.txtVaultWorkArea);
            this.tabMeridian.Controls.Add(this.lbVaultWorkArea);
            this.tabMeridian.Controls.Add(this.txtVaultName);
            this.tabMeridian.Controls.Add(this.lbVaultName);
            this.tabMeridian.Controls.Add(this.txtVaultServerName);
            resources.ApplyResources(this.tabMeridian, "tabMeridian");
            this.tabMeridian.Name = "tabMeridian";
            this.helpProvider1.SetShowHelp(this.tabMeridian, ((bool)(resources.GetObject("tabMeridian.ShowHelp"))));
            this.tabMeridian.UseVisualStyleBackColor = true;
            // 
            // btnWorkAreaBrowse
            // 
            resources.ApplyResources(this.btnWorkAreaBrowse, "btnWorkAreaBrowse");
            this.helpProvider1.SetHelpString(this.btnWorkAreaBrowse, resources.GetString("btnWorkAreaBrowse.HelpString"));
            this.btnWorkAreaBrowse.Name = "btnWorkAreaBrowse";
            this.helpProvider1.SetShowHelp(this.btnWorkAreaBrowse, ((bool)(resources.GetObject("btnWorkAreaBrowse.ShowHelp"))));
            this.btnWorkAreaBrowse.UseVisualStyleBackColor = true;
            this.btnWorkAreaBrowse.Click += new System.EventHandler(this.btnWorkAreaBrowse_Click);
            // 
            // btnVaultBrowse
            // 
            resources.ApplyResources(this.btnVaultBrowse, "btnVaultBrowse");
            this.helpProvider1.SetHelpString(this.btnVaultBrowse, resources.GetString("btnVaultBrowse.HelpString"));
            this.btnVaultBrowse.Name = "btnVaultBrowse";
            this.helpProvider1.SetShowHelp(this.btnVaultBrowse, ((bool)(resources.GetObject("btnVaultBrowse.ShowHelp"))));
            this.btnVaultBrowse.UseVisualStyleBackColor = true;
            this.btnVaultBrowse.Click += new System.EventHandler(this.btnVaultBrowse_Click);
            // 
            // txtVaultDefaultTargetFolder
            // 
            resources.ApplyResources(this.txtVaultDefaultTargetFolder, "txtVaultDefaultTargetFolder");
            this.txtVaultDefaultTargetFolder.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "DefaultTargetFolder", true));
            this.helpProvider1.SetHelpString(this.txtVaultDefaultTargetFolder, resources.GetString("txtVaultDefaultTargetFolder.HelpString"));
            this.txtVaultDefaultTargetFolder.Name = "txtVaultDefaultTargetFolder";
            this.helpProvider1.SetShowHelp(this.txtVaultDefaultTargetFolder, ((bool)(resources.GetObject("txtVaultDefaultTargetFolder.ShowHelp"))));
            // 
            // lbDefaultTargetFolder
            // 
            resources.ApplyResources(this.lbDefaultTargetFolder, "lbDefaultTargetFolder");
            this.lbDefaultTargetFolder.Name = "lbDefaultTargetFolder";
            this.helpProvider1.SetShowHelp(this.lbDefaultTargetFolder, ((bool)(resources.GetObject("lbDefaultTargetFolder.ShowHelp"))));
            // 
            // txtVaultMailAttachmentDocRefName
            // 
            resources.ApplyResources(this.txtVaultMailAttachmentDocRefName, "txtVaultMailAttachmentDocRefName");
            this.txtVaultMailAttachmentDocRefName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "MailAttachmentDocRefName", true));
            this.helpProvider1.SetHelpString(this.txtVaultMailAttachmentDocRefName, resources.GetString("txtVaultMailAttachmentDocRefName.HelpString"));
            this.txtVaultMailAttachmentDocRefName.Name = "txtVaultMailAttachmentDocRefName";
            this.helpProvider1.SetShowHelp(this.txtVaultMailAttachmentDocRefName, ((bool)(resources.GetObject("txtVaultMailAttachmentDocRefName.ShowHelp"))));
            // 
            // lbMailAttachmentDocRefName
            // 
            resources.ApplyResources(this.lbMailAttachmentDocRefName, "lbMailAttachmentDocRefName");
            this.lbMailAttachmentDocRefName.Name = "lbMailAttachmentDocRefName";
            this.helpProvider1.SetShowHelp(this.lbMailAttachmentDocRefName, ((bool)(resources.GetObject("lbMailAttachmentDocRefName.ShowHelp"))));
            // 
            // txtVaultMailAttachmentDocTypeName
            // 
            resources.ApplyResources(this.txtVaultMailAttachmentDocTypeName, "txtVaultMailAttachmentDocTypeName");
            this.txtVaultMailAttachmentDocTypeName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "MailAttachmentDocTypeName", true));
            this.helpProvider1.SetHelpString(this.txtVaultMailAttachmentDocTypeName, resources.GetString("txtVaultMailAttachmentDocTypeName.HelpString"));
            this.txtVaultMailAttachmentDocTypeName.Name = "txtVaultMailAttachmentDocTypeName";
            this.helpProvider1.SetShowHelp(this.txtVaultMailAttachmentDocTypeName, ((bool)(resources.GetObject("txtVaultMailAttachmentDocTypeName.ShowHelp"))));
            // 
            // lblMailAttachmentDocTypeName
            // 
            resources.ApplyResources(this.lblMailAttachmentDocTypeName, "lblMailAttachmentDocTypeName");
            this.lblMailAttachmentDocTypeName.Name = "lblMailAttachmentDocTypeName";
            this.helpProvider1.SetShowHelp(this.lblMailAttachmentDocTypeName, ((bool)(resources.GetObject("lblMailAttachmentDocTypeName.ShowHelp"))));
            // 
            // txtVaultMailMessageDocTypeName
            // 
            resources.ApplyResources(this.txtVaultMailMessageDocTypeName, "txtVaultMailMessageDocTypeName");
            this.txtVaultMailMessageDocTypeName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "MailMessageDocTypeName", true));
            this.helpProvider1.SetHelpString(this.txtVaultMailMessageDocTypeName, resources.GetString("txtVaultMailMessageDocTypeName.HelpString"));
            this.txtVaultMailMessageDocTypeName.Name = "txtVaultMailMessageDocTypeName";
            this.helpProvider1.SetShowHelp(this.txtVaultMailMessageDocTypeName, ((bool)(resources.GetObject("txtVaultMailMessageDocTypeName.ShowHelp"))));
            // 
            // lbMailMessageDocTypeName
            // 
            resources.ApplyResources(this.lbMailMessageDocTypeName, "lbMailMessageDocTypeName");
            this.lbMailMessageDocTypeName.Name = "lbMailMessageDocTypeName";
            this.helpProvider1.SetShowHelp(this.lbMailMessageDocTypeName, ((bool)(resources.GetObject("lbMailMessageDocTypeName.ShowHelp"))));
            // 
            // txtVaultWorkArea
            // 
            resources.ApplyResources(this.txtVaultWorkArea, "txtVaultWorkArea");
            this.txtVaultWorkArea.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "WorkArea", true));
            this.helpProvider1.SetHelpString(this.txtVaultWorkArea, resources.GetString("txtVaultWorkArea.HelpString"));
            this.txtVaultWorkArea.Name = "txtVaultWorkArea";
            this.helpProvider1.SetShowHelp(this.txtVaultWorkArea, ((bool)(resources.GetObject("txtVaultWorkArea.ShowHelp"))));
            // 
            // lbVaultWorkArea
            // 
            resources.ApplyResources(this.lbVaultWorkArea, "lbVaultWorkArea");
            this.lbVaultWorkArea.Name = "lbVaultWorkArea";
            this.helpProvider1.SetShowHelp(this.lbVaultWorkArea, ((bool)(resources.GetObject("lbVaultWorkArea.ShowHelp"))));
            // 
            // txtVaultName
            // 
            resources.ApplyResources(this.txtVaultName, "txtVaultName");
            this.txtVaultName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "VaultName", true));
            this.helpProvider1.SetHelpString(this.txtVaultName, resources.GetString("txtVaultName.HelpString"));
            this.txtVaultName.Name = "txtVaultName";
            this.helpProvider1.SetShowHelp(this.txtVaultName, ((bool)(resources.GetObject("txtVaultName.ShowHelp"))));
            // 
            // lbVaultName
            // 
            resources.ApplyResources(this.lbVaultName, "lbVaultName");
            this.lbVaultName.Name = "lbVaultName";
            this.helpProvider1.SetShowHelp(this.lbVaultName, ((bool)(resources.GetObject("lbVaultName.ShowHelp"))));
            // 
            // txtVaultServerName
            // 
            resources.ApplyResources(this.txtVaultServerName, "txtVaultServerName");
            this.txtVaultServerName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.vaultBindingSource, "ServerName", true));
            this.helpProvider1.SetHelpString(this.txtVaultServerName, resources.GetString("txtVaultServerName.HelpString"));
            this.txtVaultServerName.Name = "txtVaultServerName";
            this.helpProvider1.SetShowHelp(this.txtVaultServerName, ((bool)(resources.GetObject("txtVaultServerName.ShowHelp"))));
            // 
            // tabMailServer
            // 
            this.tabMailServer.Controls.Add(this.checkBox1);
            this.tabMailServer.Controls.Add(this.lbMBoxMoveToFolder);
            this.tabMailServer.Controls.Add(this.txtMBoxMoveToFolder);
            this.tabMailServer.Controls.Add(this.lbMBoxFolderName);
            this.tabMailServer.Controls.Add(this.txtMBoxFolderName);
            this.tabMailServer.Controls.Add(this.txtMBoxPort);
            this.tabMailServer.Controls.Add(this.chkMBoxSSL);
            this.tabMailServer.Controls.Add(this.lbMBoxPort);
            this.tabMailServer.Controls.Add(this.lbMBoxPassword);
            this.tabMailServer.Controls.Add(this.txtMBoxPassword);
            this.tabMailServer.Controls.Add(this.lbMBoxAccountName);
            this.tabMailServer.Controls.Add(this.txtMBoxAccountName);
            this.tabMailServer.Controls.Add(this.lbMBoxServerName);
            this.tabMailServer.Controls.Add(this.txtMBoxServerName);
            resources.ApplyResources(this.tabMailServer, "tabMailServer");
            this.tabMailServer.Name = "tabMailServer";
            this.helpProvider1.SetShowHelp(this.tabMailServer, ((bool)(resources.GetObject("tabMailServer.ShowHelp"))));
            this.tabMailServer.UseVisualStyleBackColor = true;
            // 
            // lbMBoxMoveToFolder
            // 
            resources.ApplyResources(this.lbMBoxMoveToFolder, "lbMBoxMoveToFolder");
            this.lbMBoxMoveToFolder.Name = "lbMBoxMoveToFolder";
            this.helpProvider1.SetShowHelp(this.lbMBoxMoveToFolder, ((bool)(resources.GetObject("lbMBoxMoveToFolder.ShowHelp"))));
            // 
            // txtMBoxMoveToFolder
            // 
            resources.ApplyResources(this.txtMBoxMoveToFolder, "txtMBoxMoveToFolder");
            this.txtMBoxMoveToFolder.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "MoveToFolder", true));
            this.helpProvider1.SetHelpString(this.txtMBoxMoveToFolder, resources.GetString("txtMBoxMoveToFolder.HelpString"));
            this.txtMBoxMoveToFolder.Name = "txtMBoxMoveToFolder";
            this.helpProvider1.SetShowHelp(this.txtMBoxMoveToFolder, ((bool)(resources.GetObject("txtMBoxMoveToFolder.ShowHelp"))));
            // 
            // lbMBoxFolderName
            // 
            resources.ApplyResources(this.lbMBoxFolderName, "lbMBoxFolderName");
            this.lbMBoxFolderName.Name = "lbMBoxFolderName";
            this.helpProvider1.SetShowHelp(this.lbMBoxFolderName, ((bool)(resources.GetObject("lbMBoxFolderName.ShowHelp"))));
            // 
            // txtMBoxFolderName
            // 
            resources.ApplyResources(this.txtMBoxFolderName, "txtMBoxFolderName");
            this.txtMBoxFolderName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "FolderName", true));
            this.helpProvider1.SetHelpString(this.txtMBoxFolderName, resources.GetString("txtMBoxFolderName.HelpString"));
            this.txtMBoxFolderName.Name = "txtMBoxFolderName";
            this.helpProvider1.SetShowHelp(this.txtMBoxFolderName, ((bool)(resources.GetObject("txtMBoxFolderName.ShowHelp"))));
            // 
            // txtMBoxPort
            // 
            resources.ApplyResources(this.txtMBoxPort, "txtMBoxPort");
            this.txtMBoxPort.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "Port", true));
            this.helpProvider1.SetHelpString(this.txtMBoxPort, resources.GetString("txtMBoxPort.HelpString"));
            this.txtMBoxPort.Name = "txtMBoxPort";
            this.helpProvider1.SetShowHelp(this.txtMBoxPort, ((bool)(resources.GetObject("txtMBoxPort.ShowHelp"))));
            this.txtMBoxPort.TextChanged += new System.EventHandler(this.txtMBoxPort_TextChanged);
            this.txtMBoxPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMBoxPort_KeyPress);
            // 
            // chkMBoxSSL
            // 
            resources.ApplyResources(this.chkMBoxSSL, "chkMBoxSSL");
            this.chkMBoxSSL.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.mailBoxBindingSource, "UseSSL", true));
            this.helpProvider1.SetHelpString(this.chkMBoxSSL, resources.GetString("chkMBoxSSL.HelpString"));
            this.chkMBoxSSL.Name = "chkMBoxSSL";
            this.helpProvider1.SetShowHelp(this.chkMBoxSSL, ((bool)(resources.GetObject("chkMBoxSSL.ShowHelp"))));
            this.chkMBoxSSL.UseVisualStyleBackColor = true;
            this.chkMBoxSSL.Click += new System.EventHandler(this.chkMBoxSSL_Click);
            // 
            // lbMBoxPort
            // 
            resources.ApplyResources(this.lbMBoxPort, "lbMBoxPort");
            this.lbMBoxPort.Name = "lbMBoxPort";
            this.helpProvider1.SetShowHelp(this.lbMBoxPort, ((bool)(resources.GetObject("lbMBoxPort.ShowHelp"))));
            // 
            // lbMBoxPassword
            // 
            resources.ApplyResources(this.lbMBoxPassword, "lbMBoxPassword");
            this.lbMBoxPassword.Name = "lbMBoxPassword";
            this.helpProvider1.SetShowHelp(this.lbMBoxPassword, ((bool)(resources.GetObject("lbMBoxPassword.ShowHelp"))));
            // 
            // txtMBoxPassword
            // 
            resources.ApplyResources(this.txtMBoxPassword, "txtMBoxPassword");
            this.txtMBoxPassword.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "Password", true));
            this.helpProvider1.SetHelpString(this.txtMBoxPassword, resources.GetString("txtMBoxPassword.HelpString"));
            this.txtMBoxPassword.Name = "txtMBoxPassword";
            this.helpProvider1.SetShowHelp(this.txtMBoxPassword, ((bool)(resources.GetObject("txtMBoxPassword.ShowHelp"))));
            // 
            // lbMBoxAccountName
            // 
            resources.ApplyResources(this.lbMBoxAccountName, "lbMBoxAccountName");
            this.lbMBoxAccountName.Name = "lbMBoxAccountName";
            this.helpProvider1.SetShowHelp(this.lbMBoxAccountName, ((bool)(resources.GetObject("lbMBoxAccountName.ShowHelp"))));
            // 
            // txtMBoxAccountName
            // 
            resources.ApplyResources(this.txtMBoxAccountName, "txtMBoxAccountName");
            this.txtMBoxAccountName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "AccountName", true));
            this.helpProvider1.SetHelpString(this.txtMBoxAccountName, resources.GetString("txtMBoxAccountName.HelpString"));
            this.txtMBoxAccountName.Name = "txtMBoxAccountName";
            this.helpProvider1.SetShowHelp(this.txtMBoxAccountName, ((bool)(resources.GetObject("txtMBoxAccountName.ShowHelp"))));
            this.txtMBoxAccountName.Validating += new System.ComponentModel.CancelEventHandler(this.txtMBoxAccountName_Validating);
            // 
            // lbMBoxServerName
            // 
            resources.ApplyResources(this.lbMBoxServerName, "lbMBoxServerName");
            this.lbMBoxServerName.Name = "lbMBoxServerName";
            this.helpProvider1.SetShowHelp(this.lbMBoxServerName, ((bool)(resources.GetObject("lbMBoxServerName.ShowHelp"))));
            // 
            // txtMBoxServerName
            // 
            resources.ApplyResources(this.txtMBoxServerName, "txtMBoxServerName");
            this.txtMBoxServerName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mailBoxBindingSource, "ServerName", true));
            this.helpProvider1.SetHelpString(this.txtMBoxServerName, resources.GetString("txtMBoxServerName.HelpString"));
            this.txtMBoxServerName.Name = "txtMBoxServerName";
            this.helpProvider1.SetShowHelp(this.txtMBoxServerName, ((bool)(resources.GetObject("txtMBoxServerName.ShowHelp"))));
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.groupBox2);
            this.tabSettings.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabSettings, "tabSettings");
            this.tabSettings.Name = "tabSettings";
            this.helpProvider1.SetShowHelp(this.tabSettings, ((bool)(resources.GetObject("tabSettings.ShowHelp"))));
            this.tabSettings.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkUseNotifications);
            this.groupBox2.Controls.Add(this.chkSettingsStoreUnmapped);
            this.groupBox2.Controls.Add(this.chkSettingImportUnmapped);
            this.groupBox2.Controls.Add(this.chkSettingsThumbnails);
            this.groupBox2.Controls.Add(this.chkSettingsLogSkippedMsgs);
            this.groupBox2.Controls.Add(this.chkSettingsDeleteMsgs);
            this.groupBox2.Controls.Add(this.comboSettingsMsgFormat);
            this.groupBox2.Controls.Add(this.lbSettingsMsgFormat);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.helpProvider1.SetShowHelp(this.groupBox2, ((bool)(resources.GetObject("groupBox2.ShowHelp"))));
            this.groupBox2.TabStop = false;
            // 
            // chkUseNotifications
            // 
            resources.ApplyResources(this.chkUseNotifications, "chkUseNotifications");
            this.chkUseNotifications.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "UseStatusNotification", true));
            this.helpProvider1.SetHelpString(this.chkUseNotifications, resources.GetString("chkUseNotifications.HelpString"));
            this.chkUseNotifications.Name = "chkUseNotifications";
            this.helpProvider1.SetShowHelp(this.chkUseNotifications, ((bool)(resources.GetObject("chkUseNotifications.ShowHelp"))));
            this.chkUseNotifications.UseVisualStyleBackColor = true;
            this.chkUseNotifications.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsStoreUnmapped
            // 
            resources.ApplyResources(this.chkSettingsStoreUnmapped, "chkSettingsStoreUnmapped");
            this.chkSettingsStoreUnmapped.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "StoreUnmappedUsers", true));
            this.helpProvider1.SetHelpString(this.chkSettingsStoreUnmapped, resources.GetString("chkSettingsStoreUnmapped.HelpString"));
            this.chkSettingsStoreUnmapped.Name = "chkSettingsStoreUnmapped";
            this.helpProvider1.SetShowHelp(this.chkSettingsStoreUnmapped, ((bool)(resources.GetObject("chkSettingsStoreUnmapped.ShowHelp"))));
            this.chkSettingsStoreUnmapped.UseVisualStyleBackColor = true;
            this.chkSettingsStoreUnmapped.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingImportUnmapped
            // 
            resources.ApplyResources(this.chkSettingImportUnmapped, "chkSettingImportUnmapped");
            this.chkSettingImportUnmapped.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "ImportForUnmapped", true));
            this.helpProvider1.SetHelpString(this.chkSettingImportUnmapped, resources.GetString("chkSettingImportUnmapped.HelpString"));
            this.chkSettingImportUnmapped.Name = "chkSettingImportUnmapped";
            this.helpProvider1.SetShowHelp(this.chkSettingImportUnmapped, ((bool)(resources.GetObject("chkSettingImportUnmapped.ShowHelp"))));
            this.chkSettingImportUnmapped.UseVisualStyleBackColor = true;
            this.chkSettingImportUnmapped.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsThumbnails
            // 
            resources.ApplyResources(this.chkSettingsThumbnails, "chkSettingsThumbnails");
            this.chkSettingsThumbnails.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "GenerateThumbnails", true));
            this.helpProvider1.SetHelpString(this.chkSettingsThumbnails, resources.GetString("chkSettingsThumbnails.HelpString"));
            this.chkSettingsThumbnails.Name = "chkSettingsThumbnails";
            this.helpProvider1.SetShowHelp(this.chkSettingsThumbnails, ((bool)(resources.GetObject("chkSettingsThumbnails.ShowHelp"))));
            this.chkSettingsThumbnails.UseVisualStyleBackColor = true;
            this.chkSettingsThumbnails.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsLogSkippedMsgs
            // 
            resources.ApplyResources(this.chkSettingsLogSkippedMsgs, "chkSettingsLogSkippedMsgs");
            this.chkSettingsLogSkippedMsgs.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "LogSkipped", true));
            this.helpProvider1.SetHelpString(this.chkSettingsLogSkippedMsgs, resources.GetString("chkSettingsLogSkippedMsgs.HelpString"));
            this.chkSettingsLogSkippedMsgs.Name = "chkSettingsLogSkippedMsgs";
            this.helpProvider1.SetShowHelp(this.chkSettingsLogSkippedMsgs, ((bool)(resources.GetObject("chkSettingsLogSkippedMsgs.ShowHelp"))));
            this.chkSettingsLogSkippedMsgs.UseVisualStyleBackColor = true;
            this.chkSettingsLogSkippedMsgs.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsDeleteMsgs
            // 
            resources.ApplyResources(this.chkSettingsDeleteMsgs, "chkSettingsDeleteMsgs");
            this.chkSettingsDeleteMsgs.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "DeleteMessages", true));
            this.helpProvider1.SetHelpString(this.chkSettingsDeleteMsgs, resources.GetString("chkSettingsDeleteMsgs.HelpString"));
            this.chkSettingsDeleteMsgs.Name = "chkSettingsDeleteMsgs";
            this.helpProvider1.SetShowHelp(this.chkSettingsDeleteMsgs, ((bool)(resources.GetObject("chkSettingsDeleteMsgs.ShowHelp"))));
            this.chkSettingsDeleteMsgs.UseVisualStyleBackColor = true;
            this.chkSettingsDeleteMsgs.Click += new System.EventHandler(this.ToValidate);
            // 
            // comboSettingsMsgFormat
            // 
            this.comboSettingsMsgFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSettingsMsgFormat.FormattingEnabled = true;
            this.helpProvider1.SetHelpString(this.comboSettingsMsgFormat, resources.GetString("comboSettingsMsgFormat.HelpString"));
            resources.ApplyResources(this.comboSettingsMsgFormat, "comboSettingsMsgFormat");
            this.comboSettingsMsgFormat.Name = "comboSettingsMsgFormat";
            this.helpProvider1.SetShowHelp(this.comboSettingsMsgFormat, ((bool)(resources.GetObject("comboSettingsMsgFormat.ShowHelp"))));
            this.comboSettingsMsgFormat.SelectedIndexChanged += new System.EventHandler(this.comboSettingsMsgFormat_SelectedIndexChanged);
            // 
            // lbSettingsMsgFormat
            // 
            resources.ApplyResources(this.lbSettingsMsgFormat, "lbSettingsMsgFormat");
            this.lbSettingsMsgFormat.Name = "lbSettingsMsgFormat";
            this.helpProvider1.SetShowHelp(this.lbSettingsMsgFormat, ((bool)(resources.GetObject("lbSettingsMsgFormat.ShowHelp"))));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkSettingsMatchWholeWord);
            this.groupBox1.Controls.Add(this.chkSettingsCaseSensitive);
            this.groupBox1.Controls.Add(this.chkSettingsStemming);
            this.groupBox1.Controls.Add(this.chkSettingsAdvancedSearch);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // chkSettingsMatchWholeWord
            // 
            resources.ApplyResources(this.chkSettingsMatchWholeWord, "chkSettingsMatchWholeWord");
            this.chkSettingsMatchWholeWord.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "MatchWholeWord", true));
            this.helpProvider1.SetHelpString(this.chkSettingsMatchWholeWord, resources.GetString("chkSettingsMatchWholeWord.HelpString"));
            this.chkSettingsMatchWholeWord.Name = "chkSettingsMatchWholeWord";
            this.helpProvider1.SetShowHelp(this.chkSettingsMatchWholeWord, ((bool)(resources.GetObject("chkSettingsMatchWholeWord.ShowHelp"))));
            this.chkSettingsMatchWholeWord.UseVisualStyleBackColor = true;
            this.chkSettingsMatchWholeWord.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsCaseSensitive
            // 
            resources.ApplyResources(this.chkSettingsCaseSensitive, "chkSettingsCaseSensitive");
            this.chkSettingsCaseSensitive.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "UseCaseSensitiveSearch", true));
            this.helpProvider1.SetHelpString(this.chkSettingsCaseSensitive, resources.GetString("chkSettingsCaseSensitive.HelpString"));
            this.chkSettingsCaseSensitive.Name = "chkSettingsCaseSensitive";
            this.helpProvider1.SetShowHelp(this.chkSettingsCaseSensitive, ((bool)(resources.GetObject("chkSettingsCaseSensitive.ShowHelp"))));
            this.chkSettingsCaseSensitive.UseVisualStyleBackColor = true;
            this.chkSettingsCaseSensitive.Click += new System.EventHandler(this.ToValidate);
            // 
            // chkSettingsStemming
            // 
            resources.ApplyResources(this.chkSettingsStemming, "chkSettingsStemming");
            this.chkSettingsStemming.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "UseStemming", true));
            this.helpProvider1.SetHelpString(this.chkSettingsStemming, resources.GetString("chkSettingsStemming.HelpString"));
            this.chkSettingsStemming.Name = "chkSettingsStemming";
            this.helpProvider1.SetShowHelp(this.chkSettingsStemming, ((bool)(resources.GetObject("chkSettingsStemming.ShowHelp"))));
            this.chkSettingsStemming.UseVisualStyleBackColor = true;
            this.chkSettingsStemming.Click += new System.EventHandler(this.ToValidate);
            this.chkSettingsStemming.CheckedChanged += new System.EventHandler(this.chkSettingsStemming_CheckedChanged);
            // 
            // chkSettingsAdvancedSearch
            // 
            resources.ApplyResources(this.chkSettingsAdvancedSearch, "chkSettingsAdvancedSearch");
            this.chkSettingsAdvancedSearch.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "UseAdvancedSearch", true));
            this.helpProvider1.SetHelpString(this.chkSettingsAdvancedSearch, resources.GetString("chkSettingsAdvancedSearch.HelpString"));
            this.chkSettingsAdvancedSearch.Name = "chkSettingsAdvancedSearch";
            this.helpProvider1.SetShowHelp(this.chkSettingsAdvancedSearch, ((bool)(resources.GetObject("chkSettingsAdvancedSearch.ShowHelp"))));
            this.chkSettingsAdvancedSearch.UseVisualStyleBackColor = true;
            this.chkSettingsAdvancedSearch.CheckedChanged += new System.EventHandler(this.chkSettingsAdvancedSearch_CheckedChanged);
            // 
            // tabFilters
            // 
            this.tabFilters.Controls.Add(this.label1);
            this.tabFilters.Controls.Add(this.txtFiltersIgnoreAttachments);
            this.tabFilters.Controls.Add(this.btnFiltersUnwantedBody);
            this.tabFilters.Controls.Add(this.btnFiltersUnwantedSubject);
            this.tabFilters.Controls.Add(this.btnFiltersRequiredBody);
            this.tabFilters.Controls.Add(this.btnFiltersRequiredSubject);
            this.tabFilters.Controls.Add(this.lbFiltersIgnoreBody);
            this.tabFilters.Controls.Add(this.txtFiltersUnwantedBody);
            this.tabFilters.Controls.Add(this.lbFiltersIgnoreSubject);
            this.tabFilters.Controls.Add(this.txtFiltersUnwantedSubject);
            this.tabFilters.Controls.Add(this.lbFiltersRequiredBody);
            this.tabFilters.Controls.Add(this.txtFiltersRequiredBody);
            this.tabFilters.Controls.Add(this.lbFiltersRequiredSubject);
            this.tabFilters.Controls.Add(this.txtFiltersRequiredSubject);
            resources.ApplyResources(this.tabFilters, "tabFilters");
            this.tabFilters.Name = "tabFilters";
            this.helpProvider1.SetShowHelp(this.tabFilters, ((bool)(resources.GetObject("tabFilters.ShowHelp"))));
            this.tabFilters.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // txtFiltersIgnoreAttachments
            // 
            resources.ApplyResources(this.txtFiltersIgnoreAttachments, "txtFiltersIgnoreAttachments");
            this.txtFiltersIgnoreAttachments.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filtersBindingSource, "IgnoreAttachments", true));
            this.helpProvider1.SetHelpString(this.txtFiltersIgnoreAttachments, resources.GetString("txtFiltersIgnoreAttachments.HelpString"));
            this.txtFiltersIgnoreAttachments.Name = "txtFiltersIgnoreAttachments";
            this.helpProvider1.SetShowHelp(this.txtFiltersIgnoreAttachments, ((bool)(resources.GetObject("txtFiltersIgnoreAttachments.ShowHelp"))));
            // 
            // btnFiltersUnwantedBody
            // 
            resources.ApplyResources(this.btnFiltersUnwantedBody, "btnFiltersUnwantedBody");
            this.helpProvider1.SetHelpString(this.btnFiltersUnwantedBody, resources.GetString("btnFiltersUnwantedBody.HelpString"));
            this.btnFiltersUnwantedBody.Name = "btnFiltersUnwantedBody";
            this.helpProvider1.SetShowHelp(this.btnFiltersUnwantedBody, ((bool)(resources.GetObject("btnFiltersUnwantedBody.ShowHelp"))));
            this.btnFiltersUnwantedBody.UseVisualStyleBackColor = true;
            this.btnFiltersUnwantedBody.Click += new System.EventHandler(this.btnFiltersUnwantedBody_Click);
            // 
            // btnFiltersUnwantedSubject
            // 
            resources.ApplyResources(this.btnFiltersUnwantedSubject, "btnFiltersUnwantedSubject");
            this.helpProvider1.SetHelpString(this.btnFiltersUnwantedSubject, resources.GetString("btnFiltersUnwantedSubject.HelpString"));
            this.btnFiltersUnwantedSubject.Name = "btnFiltersUnwantedSubject";
            this.helpProvider1.SetShowHelp(this.btnFiltersUnwantedSubject, ((bool)(resources.GetObject("btnFiltersUnwantedSubject.ShowHelp"))));
            this.btnFiltersUnwantedSubject.UseVisualStyleBackColor = true;
            this.btnFiltersUnwantedSubject.Click += new System.EventHandler(this.btnFiltersUnwantedSubject_Click);
            // 
            // btnFiltersRequiredBody
            // 
            resources.ApplyResources(this.btnFiltersRequiredBody, "btnFiltersRequiredBody");
            this.helpProvider1.SetHelpString(this.btnFiltersRequiredBody, resources.GetString("btnFiltersRequiredBody.HelpString"));
            this.btnFiltersRequiredBody.Name = "btnFiltersRequiredBody";
            this.helpProvider1.SetShowHelp(this.btnFiltersRequiredBody, ((bool)(resources.GetObject("btnFiltersRequiredBody.ShowHelp"))));
            this.btnFiltersRequiredBody.UseVisualStyleBackColor = true;
            this.btnFiltersRequiredBody.Click += new System.EventHandler(this.btnFiltersRequiredBody_Click);
            // 
            // btnFiltersRequiredSubject
            // 
            resources.ApplyResources(this.btnFiltersRequiredSubject, "btnFiltersRequiredSubject");
            this.helpProvider1.SetHelpString(this.btnFiltersRequiredSubject, resources.GetString("btnFiltersRequiredSubject.HelpString"));
            this.btnFiltersRequiredSubject.Name = "btnFiltersRequiredSubject";
            this.helpProvider1.SetShowHelp(this.btnFiltersRequiredSubject, ((bool)(resources.GetObject("btnFiltersRequiredSubject.ShowHelp"))));
            this.btnFiltersRequiredSubject.UseVisualStyleBackColor = true;
            this.btnFiltersRequiredSubject.Click += new System.EventHandler(this.btnFiltersRequiredSubject_Click);
            // 
            // lbFiltersIgnoreBody
            // 
            resources.ApplyResources(this.lbFiltersIgnoreBody, "lbFiltersIgnoreBody");
            this.lbFiltersIgnoreBody.Name = "lbFiltersIgnoreBody";
            this.helpProvider1.SetShowHelp(this.lbFiltersIgnoreBody, ((bool)(resources.GetObject("lbFiltersIgnoreBody.ShowHelp"))));
            // 
            // txtFiltersUnwantedBody
            // 
            resources.ApplyResources(this.txtFiltersUnwantedBody, "txtFiltersUnwantedBody");
            this.txtFiltersUnwantedBody.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filtersBindingSource, "IgnoreIfBodyContains", true));
            this.helpProvider1.SetHelpString(this.txtFiltersUnwantedBody, resources.GetString("txtFiltersUnwantedBody.HelpString"));
            this.txtFiltersUnwantedBody.Name = "txtFiltersUnwantedBody";
            this.helpProvider1.SetShowHelp(this.txtFiltersUnwantedBody, ((bool)(resources.GetObject("txtFiltersUnwantedBody.ShowHelp"))));
            // 
            // lbFiltersIgnoreSubject
            // 
            resources.ApplyResources(this.lbFiltersIgnoreSubject, "lbFiltersIgnoreSubject");
            this.lbFiltersIgnoreSubject.Name = "lbFiltersIgnoreSubject";
            this.helpProvider1.SetShowHelp(this.lbFiltersIgnoreSubject, ((bool)(resources.GetObject("lbFiltersIgnoreSubject.ShowHelp"))));
            // 
            // txtFiltersUnwantedSubject
            // 
            resources.ApplyResources(this.txtFiltersUnwantedSubject, "txtFiltersUnwantedSubject");
            this.txtFiltersUnwantedSubject.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filtersBindingSource, "IgnoreIfSubjectContains", true));
            this.helpProvider1.SetHelpString(this.txtFiltersUnwantedSubject, resources.GetString("txtFiltersUnwantedSubject.HelpString"));
            this.txtFiltersUnwantedSubject.Name = "txtFiltersUnwantedSubject";
            this.helpProvider1.SetShowHelp(this.txtFiltersUnwantedSubject, ((bool)(resources.GetObject("txtFiltersUnwantedSubject.ShowHelp"))));
            // 
            // lbFiltersRequiredBody
            // 
            resources.ApplyResources(this.lbFiltersRequiredBody, "lbFiltersRequiredBody");
            this.lbFiltersRequiredBody.Name = "lbFiltersRequiredBody";
            this.helpProvider1.SetShowHelp(this.lbFiltersRequiredBody, ((bool)(resources.GetObject("lbFiltersRequiredBody.ShowHelp"))));
            // 
            // txtFiltersRequiredBody
            // 
            resources.ApplyResources(this.txtFiltersRequiredBody, "txtFiltersRequiredBody");
            this.txtFiltersRequiredBody.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filtersBindingSource, "RequiredInBody", true));
            this.helpProvider1.SetHelpString(this.txtFiltersRequiredBody, resources.GetString("txtFiltersRequiredBody.HelpString"));
            this.txtFiltersRequiredBody.Name = "txtFiltersRequiredBody";
            this.helpProvider1.SetShowHelp(this.txtFiltersRequiredBody, ((bool)(resources.GetObject("txtFiltersRequiredBody.ShowHelp"))));
            // 
            // lbFiltersRequiredSubject
            // 
            resources.ApplyResources(this.lbFiltersRequiredSubject, "lbFiltersRequiredSubject");
            this.lbFiltersRequiredSubject.Name = "lbFiltersRequiredSubject";
            this.helpProvider1.SetShowHelp(this.lbFiltersRequiredSubject, ((bool)(resources.GetObject("lbFiltersRequiredSubject.ShowHelp"))));
            // 
            // txtFiltersRequiredSubject
            // 
            resources.ApplyResources(this.txtFiltersRequiredSubject, "txtFiltersRequiredSubject");
            this.txtFiltersRequiredSubject.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filtersBindingSource, "RequiredInSubject", true));
            this.helpProvider1.SetHelpString(this.txtFiltersRequiredSubject, resources.GetString("txtFiltersRequiredSubject.HelpString"));
            this.txtFiltersRequiredSubject.Name = "txtFiltersRequiredSubject";
            this.helpProvider1.SetShowHelp(this.txtFiltersRequiredSubject, ((bool)(resources.GetObject("txtFiltersRequiredSubject.ShowHelp"))));
            // 
            // tabTags
            // 
            this.tabTags.Controls.Add(this.chkRemoveTags);
            this.tabTags.Controls.Add(this.btnTagsAddNew);
            this.tabTags.Controls.Add(this.dgvTags);
            resources.ApplyResources(this.tabTags, "tabTags");
            this.tabTags.Name = "tabTags";
            this.helpProvider1.SetShowHelp(this.tabTags, ((bool)(resources.GetObject("tabTags.ShowHelp"))));
            this.tabTags.UseVisualStyleBackColor = true;
            // 
            // chkRemoveTags
            // 
            resources.ApplyResources(this.chkRemoveTags, "chkRemoveTags");
            this.chkRemoveTags.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "RemoveProcessedTags", true));
            this.helpProvider1.SetHelpString(this.chkRemoveTags, resources.GetString("chkRemoveTags.HelpString"));
            this.chkRemoveTags.Name = "chkRemoveTags";
            this.helpProvider1.SetShowHelp(this.chkRemoveTags, ((bool)(resources.GetObject("chkRemoveTags.ShowHelp"))));
            this.chkRemoveTags.UseVisualStyleBackColor = true;
            this.chkRemoveTags.Click += new System.EventHandler(this.ToValidate);
            // 
            // btnTagsAddNew
            // 
            this.helpProvider1.SetHelpString(this.btnTagsAddNew, resources.GetString("btnTagsAddNew.HelpString"));
            resources.ApplyResources(this.btnTagsAddNew, "btnTagsAddNew");
            this.btnTagsAddNew.Name = "btnTagsAddNew";
            this.helpProvider1.SetShowHelp(this.btnTagsAddNew, ((bool)(resources.GetObject("btnTagsAddNew.ShowHelp"))));
            this.btnTagsAddNew.UseVisualStyleBackColor = true;
            this.btnTagsAddNew.Click += new System.EventHandler(this.btnTagsAddNew_Click);
            // 
            // dgvTags
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvTags.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTags.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTags.BackgroundColor = System.Drawing.Color.White;
            this.dgvTags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTags.ContextMenuStrip = this.contextMenuTags;
            this.helpProvider1.SetHelpString(this.dgvTags, resources.GetString("dgvTags.HelpString"));
            resources.ApplyResources(this.dgvTags, "dgvTags");
            this.dgvTags.Name = "dgvTags";
            this.dgvTags.RowHeadersVisible = false;
            this.helpProvider1.SetShowHelp(this.dgvTags, ((bool)(resources.GetObject("dgvTags.ShowHelp"))));
            this.dgvTags.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvTags_RowValidating);
            // 
            // contextMenuTags
            // 
            this.contextMenuTags.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddTag,
            this.toolStripMenuItemDeleteTag,
            this.toolStripSeparator1,
            this.toolStripMenuItemCancelTag});
            this.contextMenuTags.Name = "contextMenuTags";
            this.helpProvider1.SetShowHelp(this.contextMenuTags, ((bool)(resources.GetObject("contextMenuTags.ShowHelp"))));
            resources.ApplyResources(this.contextMenuTags, "contextMenuTags");
            this.contextMenuTags.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuTags_Opening);
            // 
            // toolStripMenuItemAddTag
            // 
            this.toolStripMenuItemAddTag.Name = "toolStripMenuItemAddTag";
            resources.ApplyResources(this.toolStripMenuItemAddTag, "toolStripMenuItemAddTag");
            this.toolStripMenuItemAddTag.Click += new System.EventHandler(this.toolStripMenuItemAddTag_Click);
            // 
            // toolStripMenuItemDeleteTag
            // 
            this.toolStripMenuItemDeleteTag.Name = "toolStripMenuItemDeleteTag";
            resources.ApplyResources(this.toolStripMenuItemDeleteTag, "toolStripMenuItemDeleteTag");
            this.toolStripMenuItemDeleteTag.Click += new System.EventHandler(this.toolStripMenuItemDeleteTag_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemCancelTag
            // 
            this.toolStripMenuItemCancelTag.Name = "toolStripMenuItemCancelTag";
            resources.ApplyResources(this.toolStripMenuItemCancelTag, "toolStripMenuItemCancelTag");
            // 
            // tabPropertyMapping
            // 
            this.tabPropertyMapping.Controls.Add(this.dgvPropertyMapping);
            resources.ApplyResources(this.tabPropertyMapping, "tabPropertyMapping");
            this.tabPropertyMapping.Name = "tabPropertyMapping";
            this.helpProvider1.SetShowHelp(this.tabPropertyMapping, ((bool)(resources.GetObject("tabPropertyMapping.ShowHelp"))));
            this.tabPropertyMapping.UseVisualStyleBackColor = true;
            // 
            // dgvPropertyMapping
            // 
            this.dgvPropertyMapping.AllowUserToAddRows = false;
            this.dgvPropertyMapping.AllowUserToDeleteRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvPropertyMapping.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvPropertyMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPropertyMapping.BackgroundColor = System.Drawing.Color.White;
            this.dgvPropertyMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.helpProvider1.SetHelpString(this.dgvPropertyMapping, resources.GetString("dgvPropertyMapping.HelpString"));
            resources.ApplyResources(this.dgvPropertyMapping, "dgvPropertyMapping");
            this.dgvPropertyMapping.MultiSelect = false;
            this.dgvPropertyMapping.Name = "dgvPropertyMapping";
            this.dgvPropertyMapping.RowHeadersVisible = false;
            this.helpProvider1.SetShowHelp(this.dgvPropertyMapping, ((bool)(resources.GetObject("dgvPropertyMapping.ShowHelp"))));
            // 
            // tabAssignments
            // 
            this.tabAssignments.Controls.Add(this.btnAssignmentsAddNewList);
            this.tabAssignments.Controls.Add(this.btnAssignmentAddNewTable);
            this.tabAssignments.Controls.Add(this.dgvAssignments);
            resources.ApplyResources(this.tabAssignments, "tabAssignments");
            this.tabAssignments.Name = "tabAssignments";
            this.helpProvider1.SetShowHelp(this.tabAssignments, ((bool)(resources.GetObject("tabAssignments.ShowHelp"))));
            this.tabAssignments.UseVisualStyleBackColor = true;
            // 
            // btnAssignmentsAddNewList
            // 
            this.helpProvider1.SetHelpString(this.btnAssignmentsAddNewList, resources.GetString("btnAssignmentsAddNewList.HelpString"));
            resources.ApplyResources(this.btnAssignmentsAddNewList, "btnAssignmentsAddNewList");
            this.btnAssignmentsAddNewList.Name = "btnAssignmentsAddNewList";
            this.helpProvider1.SetShowHelp(this.btnAssignmentsAddNewList, ((bool)(resources.GetObject("btnAssignmentsAddNewList.ShowHelp"))));
            this.btnAssignmentsAddNewList.UseVisualStyleBackColor = true;
            this.btnAssignmentsAddNewList.Click += new System.EventHandler(this.btnAssignmentsAddNewList_Click);
            // 
            // btnAssignmentAddNewTable
            // 
            this.helpProvider1.SetHelpString(this.btnAssignmentAddNewTable, resources.GetString("btnAssignmentAddNewTable.HelpString"));
            resources.ApplyResources(this.btnAssignmentAddNewTable, "btnAssignmentAddNewTable");
            this.btnAssignmentAddNewTable.Name = "btnAssignmentAddNewTable";
            this.helpProvider1.SetShowHelp(this.btnAssignmentAddNewTable, ((bool)(resources.GetObject("btnAssignmentAddNewTable.ShowHelp"))));
            this.btnAssignmentAddNewTable.UseVisualStyleBackColor = true;
            this.btnAssignmentAddNewTable.Click += new System.EventHandler(this.btnAssignmentAddNewTable_Click);
            // 
            // dgvAssignments
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvAssignments.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvAssignments.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAssignments.BackgroundColor = System.Drawing.Color.White;
            this.dgvAssignments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAssignments.ContextMenuStrip = this.contextMenuAssignments;
            this.helpProvider1.SetHelpString(this.dgvAssignments, resources.GetString("dgvAssignments.HelpString"));
            resources.ApplyResources(this.dgvAssignments, "dgvAssignments");
            this.dgvAssignments.Name = "dgvAssignments";
            this.dgvAssignments.RowHeadersVisible = false;
            this.helpProvider1.SetShowHelp(this.dgvAssignments, ((bool)(resources.GetObject("dgvAssignments.ShowHelp"))));
            this.dgvAssignments.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvAssignments_RowValidating);
            // 
            // contextMenuAssignments
            // 
            this.contextMenuAssignments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddTableAssignment,
            this.toolStripMenuItemAddListAssignment,
            this.toolStripSeparator4,
            this.toolStripMenuItemDelete,
            this.toolStripSeparator2,
            this.toolStripMenuItemCancel});
            this.contextMenuAssignments.Name = "contextMenuAssignments";
            this.helpProvider1.SetShowHelp(this.contextMenuAssignments, ((bool)(resources.GetObject("contextMenuAssignments.ShowHelp"))));
            resources.ApplyResources(this.contextMenuAssignments, "contextMenuAssignments");
            this.contextMenuAssignments.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuAssignments_Opening);
            // 
            // toolStripMenuItemAddTableAssignment
            // 
            this.toolStripMenuItemAddTableAssignment.Name = "toolStripMenuItemAddTableAssignment";
            resources.ApplyResources(this.toolStripMenuItemAddTableAssignment, "toolStripMenuItemAddTableAssignment");
            this.toolStripMenuItemAddTableAssignment.Click += new System.EventHandler(this.toolStripMenuItemAddTableAssignment_Click);
            // 
            // toolStripMenuItemAddListAssignment
            // 
            this.toolStripMenuItemAddListAssignment.Name = "toolStripMenuItemAddListAssignment";
            resources.ApplyResources(this.toolStripMenuItemAddListAssignment, "toolStripMenuItemAddListAssignment");
            this.toolStripMenuItemAddListAssignment.Click += new System.EventHandler(this.toolStripMenuItemAddListAssignment_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripMenuItemDelete
            // 
            this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
            resources.ApplyResources(this.toolStripMenuItemDelete, "toolStripMenuItemDelete");
            this.toolStripMenuItemDelete.Click += new System.EventHandler(this.toolStripMenuItemDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItemCancel
            // 
            this.toolStripMenuItemCancel.Name = "toolStripMenuItemCancel";
            resources.ApplyResources(this.toolStripMenuItemCancel, "toolStripMenuItemCancel");
            // 
            // tabKeywords
            // 
            this.tabKeywords.Controls.Add(this.btnKeywordsAdd);
            this.tabKeywords.Controls.Add(this.btnKeywordsAdvanced);
            this.tabKeywords.Controls.Add(this.dgvKeywords);
            resources.ApplyResources(this.tabKeywords, "tabKeywords");
            this.tabKeywords.Name = "tabKeywords";
            this.helpProvider1.SetShowHelp(this.tabKeywords, ((bool)(resources.GetObject("tabKeywords.ShowHelp"))));
            this.tabKeywords.UseVisualStyleBackColor = true;
            // 
            // btnKeywordsAdd
            // 
            this.helpProvider1.SetHelpString(this.btnKeywordsAdd, resources.GetString("btnKeywordsAdd.HelpString"));
            resources.ApplyResources(this.btnKeywordsAdd, "btnKeywordsAdd");
            this.btnKeywordsAdd.Name = "btnKeywordsAdd";
            this.helpProvider1.SetShowHelp(this.btnKeywordsAdd, ((bool)(resources.GetObject("btnKeywordsAdd.ShowHelp"))));
            this.btnKeywordsAdd.UseVisualStyleBackColor = true;
            this.btnKeywordsAdd.Click += new System.EventHandler(this.btnKeywordsAdd_Click);
            // 
            // btnKeywordsAdvanced
            // 
            this.btnKeywordsAdvanced.CausesValidation = false;
            this.helpProvider1.SetHelpString(this.btnKeywordsAdvanced, resources.GetString("btnKeywordsAdvanced.HelpString"));
            resources.ApplyResources(this.btnKeywordsAdvanced, "btnKeywordsAdvanced");
            this.btnKeywordsAdvanced.Name = "btnKeywordsAdvanced";
            this.helpProvider1.SetShowHelp(this.btnKeywordsAdvanced, ((bool)(resources.GetObject("btnKeywordsAdvanced.ShowHelp"))));
            this.btnKeywordsAdvanced.UseVisualStyleBackColor = true;
            this.btnKeywordsAdvanced.Click += new System.EventHandler(this.btnKeywordsAdvanced_Click);
            // 
            // dgvKeywords
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvKeywords.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvKeywords.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvKeywords.BackgroundColor = System.Drawing.Color.White;
            this.dgvKeywords.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvKeywords.ContextMenuStrip = this.contextMenuStripKeywords;
            this.helpProvider1.SetHelpString(this.dgvKeywords, resources.GetString("dgvKeywords.HelpString"));
            resources.ApplyResources(this.dgvKeywords, "dgvKeywords");
            this.dgvKeywords.Name = "dgvKeywords";
            this.dgvKeywords.RowHeadersVisible = false;
            this.helpProvider1.SetShowHelp(this.dgvKeywords, ((bool)(resources.GetObject("dgvKeywords.ShowHelp"))));
            this.dgvKeywords.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvKeywords_RowValidating);
            // 
            // contextMenuStripKeywords
            // 
            this.contextMenuStripKeywords.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuAddKeywords,
            this.toolStripMenuItemAdvancedSearchSetup,
            this.toolStripSeparator3,
            this.toolStripMenuDeleteKeywords,
            this.toolStripSeparator5,
            this.toolStripMenuCancel});
            this.contextMenuStripKeywords.Name = "contextMenuStripKeywords";
            this.helpProvider1.SetShowHelp(this.contextMenuStripKeywords, ((bool)(resources.GetObject("contextMenuStripKeywords.ShowHelp"))));
            resources.ApplyResources(this.contextMenuStripKeywords, "contextMenuStripKeywords");
            this.contextMenuStripKeywords.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripKeywords_Opening);
            // 
            // toolStripMenuAddKeywords
            // 
            this.toolStripMenuAddKeywords.Name = "toolStripMenuAddKeywords";
            resources.ApplyResources(this.toolStripMenuAddKeywords, "toolStripMenuAddKeywords");
            this.toolStripMenuAddKeywords.Click += new System.EventHandler(this.toolStripMenuAddKeywords_Click);
            // 
            // toolStripMenuItemAdvancedSearchSetup
            // 
            this.toolStripMenuItemAdvancedSearchSetup.Name = "toolStripMenuItemAdvancedSearchSetup";
            resources.ApplyResources(this.toolStripMenuItemAdvancedSearchSetup, "toolStripMenuItemAdvancedSearchSetup");
            this.toolStripMenuItemAdvancedSearchSetup.Click += new System.EventHandler(this.toolStripMenuItemAdvancedSearchSetup_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripMenuDeleteKeywords
            // 
            this.toolStripMenuDeleteKeywords.Name = "toolStripMenuDeleteKeywords";
            resources.ApplyResources(this.toolStripMenuDeleteKeywords, "toolStripMenuDeleteKeywords");
            this.toolStripMenuDeleteKeywords.Click += new System.EventHandler(this.toolStripMenuDeleteKeywords_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripMenuCancel
            // 
            this.toolStripMenuCancel.Name = "toolStripMenuCancel";
            resources.ApplyResources(this.toolStripMenuCancel, "toolStripMenuCancel");
            // 
            // tabSmtp
            // 
            this.tabSmtp.Controls.Add(this.lbSmtpBoxName);
            this.tabSmtp.Controls.Add(this.txtSmtpBox);
            this.tabSmtp.Controls.Add(this.lbSmtpPassword);
            this.tabSmtp.Controls.Add(this.txtSmtpPassword);
            this.tabSmtp.Controls.Add(this.txtSmtpPortNumber);
            this.tabSmtp.Controls.Add(this.chkSmtpSSL);
            this.tabSmtp.Controls.Add(this.lbSmtpPort);
            this.tabSmtp.Controls.Add(this.lbSmtpAccount);
            this.tabSmtp.Controls.Add(this.txtSmtpAccountName);
            this.tabSmtp.Controls.Add(this.lbSmtpDisplayName);
            this.tabSmtp.Controls.Add(this.txtSmtpDisplayName);
            this.tabSmtp.Controls.Add(this.lbSmtpServerName);
            this.tabSmtp.Controls.Add(this.txtSmtpServerName);
            resources.ApplyResources(this.tabSmtp, "tabSmtp");
            this.tabSmtp.Name = "tabSmtp";
            this.helpProvider1.SetShowHelp(this.tabSmtp, ((bool)(resources.GetObject("tabSmtp.ShowHelp"))));
            this.tabSmtp.UseVisualStyleBackColor = true;
            // 
            // lbSmtpBoxName
            // 
            resources.ApplyResources(this.lbSmtpBoxName, "lbSmtpBoxName");
            this.lbSmtpBoxName.Name = "lbSmtpBoxName";
            this.helpProvider1.SetShowHelp(this.lbSmtpBoxName, ((bool)(resources.GetObject("lbSmtpBoxName.ShowHelp"))));
            // 
            // txtSmtpBox
            // 
            resources.ApplyResources(this.txtSmtpBox, "txtSmtpBox");
            this.txtSmtpBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "MailboxName", true));
            this.helpProvider1.SetHelpString(this.txtSmtpBox, resources.GetString("txtSmtpBox.HelpString"));
            this.txtSmtpBox.Name = "txtSmtpBox";
            this.helpProvider1.SetShowHelp(this.txtSmtpBox, ((bool)(resources.GetObject("txtSmtpBox.ShowHelp"))));
            // 
            // lbSmtpPassword
            // 
            resources.ApplyResources(this.lbSmtpPassword, "lbSmtpPassword");
            this.lbSmtpPassword.Name = "lbSmtpPassword";
            this.helpProvider1.SetShowHelp(this.lbSmtpPassword, ((bool)(resources.GetObject("lbSmtpPassword.ShowHelp"))));
            // 
            // txtSmtpPassword
            // 
            resources.ApplyResources(this.txtSmtpPassword, "txtSmtpPassword");
            this.txtSmtpPassword.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "Password", true));
            this.helpProvider1.SetHelpString(this.txtSmtpPassword, resources.GetString("txtSmtpPassword.HelpString"));
            this.txtSmtpPassword.Name = "txtSmtpPassword";
            this.helpProvider1.SetShowHelp(this.txtSmtpPassword, ((bool)(resources.GetObject("txtSmtpPassword.ShowHelp"))));
            // 
            // txtSmtpPortNumber
            // 
            resources.ApplyResources(this.txtSmtpPortNumber, "txtSmtpPortNumber");
            this.txtSmtpPortNumber.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "Port", true));
            this.helpProvider1.SetHelpString(this.txtSmtpPortNumber, resources.GetString("txtSmtpPortNumber.HelpString"));
            this.txtSmtpPortNumber.Name = "txtSmtpPortNumber";
            this.helpProvider1.SetShowHelp(this.txtSmtpPortNumber, ((bool)(resources.GetObject("txtSmtpPortNumber.ShowHelp"))));
            // 
            // chkSmtpSSL
            // 
            resources.ApplyResources(this.chkSmtpSSL, "chkSmtpSSL");
            this.chkSmtpSSL.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.smtpBindingSource, "UseSSL", true));
            this.helpProvider1.SetHelpString(this.chkSmtpSSL, resources.GetString("chkSmtpSSL.HelpString"));
            this.chkSmtpSSL.Name = "chkSmtpSSL";
            this.helpProvider1.SetShowHelp(this.chkSmtpSSL, ((bool)(resources.GetObject("chkSmtpSSL.ShowHelp"))));
            this.chkSmtpSSL.UseVisualStyleBackColor = true;
            // 
            // lbSmtpPort
            // 
            resources.ApplyResources(this.lbSmtpPort, "lbSmtpPort");
            this.lbSmtpPort.Name = "lbSmtpPort";
            this.helpProvider1.SetShowHelp(this.lbSmtpPort, ((bool)(resources.GetObject("lbSmtpPort.ShowHelp"))));
            // 
            // lbSmtpAccount
            // 
            resources.ApplyResources(this.lbSmtpAccount, "lbSmtpAccount");
            this.lbSmtpAccount.Name = "lbSmtpAccount";
            this.helpProvider1.SetShowHelp(this.lbSmtpAccount, ((bool)(resources.GetObject("lbSmtpAccount.ShowHelp"))));
            // 
            // txtSmtpAccountName
            // 
            resources.ApplyResources(this.txtSmtpAccountName, "txtSmtpAccountName");
            this.txtSmtpAccountName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "AccountName", true));
            this.helpProvider1.SetHelpString(this.txtSmtpAccountName, resources.GetString("txtSmtpAccountName.HelpString"));
            this.txtSmtpAccountName.Name = "txtSmtpAccountName";
            this.helpProvider1.SetShowHelp(this.txtSmtpAccountName, ((bool)(resources.GetObject("txtSmtpAccountName.ShowHelp"))));
            // 
            // lbSmtpDisplayName
            // 
            resources.ApplyResources(this.lbSmtpDisplayName, "lbSmtpDisplayName");
            this.lbSmtpDisplayName.Name = "lbSmtpDisplayName";
            this.helpProvider1.SetShowHelp(this.lbSmtpDisplayName, ((bool)(resources.GetObject("lbSmtpDisplayName.ShowHelp"))));
            // 
            // txtSmtpDisplayName
            // 
            resources.ApplyResources(this.txtSmtpDisplayName, "txtSmtpDisplayName");
            this.txtSmtpDisplayName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "DisplayName", true));
            this.helpProvider1.SetHelpString(this.txtSmtpDisplayName, resources.GetString("txtSmtpDisplayName.HelpString"));
            this.txtSmtpDisplayName.Name = "txtSmtpDisplayName";
            this.helpProvider1.SetShowHelp(this.txtSmtpDisplayName, ((bool)(resources.GetObject("txtSmtpDisplayName.ShowHelp"))));
            // 
            // lbSmtpServerName
            // 
            resources.ApplyResources(this.lbSmtpServerName, "lbSmtpServerName");
            this.lbSmtpServerName.Name = "lbSmtpServerName";
            this.helpProvider1.SetShowHelp(this.lbSmtpServerName, ((bool)(resources.GetObject("lbSmtpServerName.ShowHelp"))));
            // 
            // txtSmtpServerName
            // 
            resources.ApplyResources(this.txtSmtpServerName, "txtSmtpServerName");
            this.txtSmtpServerName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.smtpBindingSource, "ServerName", true));
            this.helpProvider1.SetHelpString(this.txtSmtpServerName, resources.GetString("txtSmtpServerName.HelpString"));
            this.txtSmtpServerName.Name = "txtSmtpServerName";
            this.helpProvider1.SetShowHelp(this.txtSmtpServerName, ((bool)(resources.GetObject("txtSmtpServerName.ShowHelp"))));
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.helpProvider1.SetHelpString(this.btnOK, resources.GetString("btnOK.HelpString"));
            this.btnOK.Name = "btnOK";
            this.helpProvider1.SetShowHelp(this.btnOK, ((bool)(resources.GetObject("btnOK.ShowHelp"))));
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.helpProvider1.SetHelpString(this.btnCancel, resources.GetString("btnCancel.HelpString"));
            this.btnCancel.Name = "btnCancel";
            this.helpProvider1.SetShowHelp(this.btnCancel, ((bool)(resources.GetObject("btnCancel.ShowHelp"))));
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.helpProvider1.SetHelpString(this.btnApply, resources.GetString("btnApply.HelpString"));
            this.btnApply.Name = "btnApply";
            this.helpProvider1.SetShowHelp(this.btnApply, ((bool)(resources.GetObject("btnApply.ShowHelp"))));
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // dsMain
            // 
            this.dsMain.DataSetName = "NewDataSet";
            this.dsMain.Locale = new System.Globalization.CultureInfo("");
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.applicationBindingSource, "ProcessSubfolders", true));
            this.helpProvider1.SetHelpString(this.checkBox1, resources.GetString("checkBox1.HelpString"));
            this.checkBox1.Name = "checkBox1";
            this.helpProvider1.SetShowHelp(this.checkBox1, ((bool)(resources.GetObject("checkBox1.ShowHelp"))));
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // vaultBindingSource
            // 
            this.vaultBindingSource.DataSource = typeof(LanvaNo.Settings.Vault);
            this.vaultBindingSource.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.vaultBindingSource_BindingComplete);
            this.vaultBindingSource.CurrentItemChanged += new System.EventHandler(this.EnableApplyButton);
            // 
            // mailBoxBindingSource
            // 
            this.mailBoxBindingSource.DataSource = typeof(LanvaNo.Settings.MailBox);
            this.mailBoxBindingSource.CurrentItemChanged += new System.EventHandler(this.EnableApplyButton);
            // 
            // applicationBindingSource
            // 
            this.applicationBindingSource.DataSource = typeof(LanvaNo.Settings.Application);
            this.applicationBindingSource.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.applicationBindingSource_BindingComplete);
            this.applicationBindingSource.CurrentItemChanged += new System.EventHandler(this.applicationBindingSource_CurrentItemChanged);
            // 
            // filtersBindingSource
            // 
            this.filtersBindingSource.DataSource = typeof(LanvaNo.Settings.Filters);
            this.filtersBindingSource.CurrentItemChanged += new System.EventHandler(this.EnableApplyButton);
            // 
            // smtpBindingSource
            // 
            this.smtpBindingSource.DataSource = typeof(LanvaNo.Settings.SmtpBox);
            this.smtpBindingSource.CurrentItemChanged += new System.EventHandler(this.EnableApplyButton);
            // 
            // EmailManagerConfUI
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailManagerConfUI";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabMeridian.ResumeLayout(false);
            this.tabMeridian.PerformLayout();
            this.tabMailServer.ResumeLayout(false);
            this.tabMailServer.PerformLayout();
            this.tabSettings.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabFilters.ResumeLayout(false);
            this.tabFilters.PerformLayout();
            this.tabTags.ResumeLayout(false);
            this.tabTags.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTags)).EndInit();
            this.contextMenuTags.ResumeLayout(false);
            this.tabPropertyMapping.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropertyMapping)).EndInit();
            this.tabAssignments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAssignments)).EndInit();
            this.contextMenuAssignments.ResumeLayout(false);
            this.tabKeywords.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvKeywords)).EndInit();
            this.contextMenuStripKeywords.ResumeLayout(false);
            this.tabSmtp.ResumeLayout(false);
            this.tabSmtp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vaultBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mailBoxBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filtersBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.smtpBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabMeridian;
        private System.Windows.Forms.TabPage tabMailServer;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.TabPage tabFilters;
        private System.Windows.Forms.TabPage tabSettings;
        private System.Windows.Forms.TabPage tabTags;
        private System.Windows.Forms.TabPage tabPropertyMapping;
        private System.Windows.Forms.TabPage tabAssignments;
        private System.Windows.Forms.TabPage tabKeywords;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.TextBox txtVaultMailMessageDocTypeName;
        private System.Windows.Forms.Label lbMailMessageDocTypeName;
        private System.Windows.Forms.TextBox txtVaultWorkArea;
        private System.Windows.Forms.Label lbVaultWorkArea;
        private System.Windows.Forms.TextBox txtVaultName;
        private System.Windows.Forms.Label lbVaultName;
        private System.Windows.Forms.TextBox txtVaultMailAttachmentDocRefName;
        private System.Windows.Forms.Label lbMailAttachmentDocRefName;
        private System.Windows.Forms.TextBox txtVaultMailAttachmentDocTypeName;
        private System.Windows.Forms.Label lblMailAttachmentDocTypeName;
        private System.Windows.Forms.TextBox txtVaultDefaultTargetFolder;
        private System.Windows.Forms.Label lbDefaultTargetFolder;
        private System.Windows.Forms.Button btnWorkAreaBrowse;
        private System.Windows.Forms.Button btnVaultBrowse;
        private System.Windows.Forms.Label lbMBoxServerName;
        private System.Windows.Forms.TextBox txtMBoxServerName;
        private System.Windows.Forms.Label lbMBoxAccountName;
        private System.Windows.Forms.TextBox txtMBoxAccountName;
        private System.Windows.Forms.Label lbMBoxPassword;
        private System.Windows.Forms.TextBox txtMBoxPassword;
        private System.Windows.Forms.BindingSource vaultBindingSource;
        private System.Windows.Forms.BindingSource mailBoxBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TextBox txtVaultServerName;
        private System.Windows.Forms.CheckBox chkMBoxSSL;
        private System.Windows.Forms.Label lbMBoxPort;
        private System.Windows.Forms.TextBox txtMBoxPort;
        private System.Windows.Forms.Label lbMBoxFolderName;
        private System.Windows.Forms.TextBox txtMBoxFolderName;
        private System.Windows.Forms.DataGridView dgvPropertyMapping;
        private System.Data.DataSet dsMain;
        private System.Windows.Forms.DataGridView dgvAssignments;
        private System.Windows.Forms.DataGridView dgvTags;
        private System.Windows.Forms.BindingSource applicationBindingSource;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkSettingsMatchWholeWord;
        private System.Windows.Forms.CheckBox chkSettingsCaseSensitive;
        private System.Windows.Forms.CheckBox chkSettingsStemming;
        private System.Windows.Forms.CheckBox chkSettingsAdvancedSearch;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkSettingsStoreUnmapped;
        private System.Windows.Forms.CheckBox chkSettingImportUnmapped;
        private System.Windows.Forms.CheckBox chkSettingsThumbnails;
        private System.Windows.Forms.CheckBox chkSettingsLogSkippedMsgs;
        private System.Windows.Forms.CheckBox chkSettingsDeleteMsgs;
        private System.Windows.Forms.ComboBox comboSettingsMsgFormat;
        private System.Windows.Forms.Label lbSettingsMsgFormat;
        private System.Windows.Forms.Label lbFiltersIgnoreBody;
        private System.Windows.Forms.TextBox txtFiltersUnwantedBody;
        private System.Windows.Forms.Label lbFiltersIgnoreSubject;
        private System.Windows.Forms.TextBox txtFiltersUnwantedSubject;
        private System.Windows.Forms.Label lbFiltersRequiredBody;
        private System.Windows.Forms.TextBox txtFiltersRequiredBody;
        private System.Windows.Forms.Label lbFiltersRequiredSubject;
        private System.Windows.Forms.TextBox txtFiltersRequiredSubject;
        private System.Windows.Forms.Button btnFiltersRequiredSubject;
        private System.Windows.Forms.Button btnFiltersUnwantedBody;
        private System.Windows.Forms.Button btnFiltersUnwantedSubject;
        private System.Windows.Forms.Button btnFiltersRequiredBody;
        private System.Windows.Forms.BindingSource filtersBindingSource;
        private System.Windows.Forms.DataGridView dgvKeywords;
        private System.Windows.Forms.Button btnKeywordsAdvanced;
        private System.Windows.Forms.Label lbMBoxMoveToFolder;
        private System.Windows.Forms.TextBox txtMBoxMoveToFolder;
        private System.Windows.Forms.Button btnTagsAddNew;
        private System.Windows.Forms.Button btnAssignmentAddNewTable;
        private System.Windows.Forms.Button btnAssignmentsAddNewList;
        private System.Windows.Forms.Button btnKeywordsAdd;
        private System.Windows.Forms.ContextMenuStrip contextMenuTags;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddTag;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeleteTag;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCancelTag;
        private System.Windows.Forms.ContextMenuStrip contextMenuAssignments;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddTableAssignment;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddListAssignment;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCancel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripKeywords;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAddKeywords;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAdvancedSearchSetup;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuDeleteKeywords;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCancel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFiltersIgnoreAttachments;
        private System.Windows.Forms.CheckBox chkRemoveTags;
        private System.Windows.Forms.BindingSource smtpBindingSource;
        private System.Windows.Forms.TabPage tabSmtp;
        private System.Windows.Forms.Label lbSmtpPassword;
        private System.Windows.Forms.TextBox txtSmtpPassword;
        private System.Windows.Forms.TextBox txtSmtpPortNumber;
        private System.Windows.Forms.CheckBox chkSmtpSSL;
        private System.Windows.Forms.Label lbSmtpPort;
        private System.Windows.Forms.Label lbSmtpAccount;
        private System.Windows.Forms.TextBox txtSmtpAccountName;
        private System.Windows.Forms.Label lbSmtpDisplayName;
        private System.Windows.Forms.TextBox txtSmtpDisplayName;
        private System.Windows.Forms.Label lbSmtpServerName;
        private System.Windows.Forms.TextBox txtSmtpServerName;
        private System.Windows.Forms.Label lbSmtpBoxName;
        private System.Windows.Forms.TextBox txtSmtpBox;
        private System.Windows.Forms.CheckBox chkUseNotifications;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
