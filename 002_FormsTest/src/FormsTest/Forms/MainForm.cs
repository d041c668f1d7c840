using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

#if DEBUG
namespace FormsTest.Forms
{
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button SyncButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox LicenseKeyTextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label LicenseStatusLabel;
        private System.Windows.Forms.Button VerifyLicenseButton;
        private System.Windows.Forms.GroupBox LicenseGroupBox;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage PreferencesTabPage;
        private System.Windows.Forms.CheckBox DeleteEmptyCheckBox;
        private System.Windows.Forms.TextBox PrefixCharTextBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown IntervalNum;
        private System.Windows.Forms.CheckBox AutoSyncCheckBox;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TextBox GoogleTasksDomainTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox ProxyPortTextBox;
        private System.Windows.Forms.Label ProxyPortLabel;
        private System.Windows.Forms.Label ProxyHostLabel;
        private System.Windows.Forms.TextBox ProxyHostTextBox;
        private System.Windows.Forms.TabPage AdvancedTabPage;
        private System.Windows.Forms.Button WipeButton;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TabPage AboutTab;
        private System.Windows.Forms.LinkLabel ForumLink;
        private System.Windows.Forms.LinkLabel MailLink;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.LinkLabel HomePageLink;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label VersionLabel;
        private System.Windows.Forms.Timer OutlookShutdownCheckTimer;
        private System.Windows.Forms.LinkLabel MultiCategoryLinkLabel;
        private FormsTest.UserControls.VersionInfoUserControl versionInfoUserControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox ProxySettingsGroupBox;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox ProxyDomainTextBox;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox ProxyPasswordTextBox;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox ProxyUsernameTextBox;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox ProxyAuthRequired;
        private System.Windows.Forms.RadioButton ProxyManualRadioButton;
        private System.Windows.Forms.RadioButton ProxyIeRadioButton;
        private System.Windows.Forms.CheckBox SkipOrderSyncCheckBox;
        private System.Windows.Forms.CheckBox ParallellHttpCheckBox;
        private System.Windows.Forms.CheckBox FlaggedMailItemsCheckBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.BindingSource outlookFolderBindingSource;
        private System.Windows.Forms.BindingSource configBindingSource;
        private System.Windows.Forms.ComboBox FolderToSyncComboBox;
        private System.Windows.Forms.BindingSource configModelBindingSource;
        private System.Windows.Forms.TextBox TodoFolderNameTextBox;
        private System.Windows.Forms.Label label6;
        private Csla.Server.Hosts.WebServicePortal webServicePortal1;
        private System.Windows.Forms.ErrorProvider errorProviderForConfig;
        private Csla.Windows.ReadWriteAuthorization readWriteAuthorization1;
        private System.Windows.Forms.ErrorProvider errorProviderForModel;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button FolderTodoSelectButton;
        private System.Windows.Forms.TextBox TrialDaysLeftTextBox;
        private System.Windows.Forms.Label label14;
        private FormsTest.UserControls.OAuthStateUserControl oAuthStateUserControl1;
        private System.Windows.Forms.Button TestRunButton;
        private System.Windows.Forms.CheckBox WarnDeleteCheckBox;
        private System.Windows.Forms.GroupBox MailSyncGroupBox;
        private System.Windows.Forms.CheckBox MailBodyCheckbox;
        private System.Windows.Forms.LinkLabel CategoryArticleLinkLabel;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown MaximumThreadCount;
        private System.Windows.Forms.Button FolderDefaultSelectButton;
        private System.Windows.Forms.TextBox DefaultListNameTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox DupeContentTaskCheckBox;
        private System.Windows.Forms.Button GcButton;
        private System.Windows.Forms.Button BgSyncButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown MaxComReferencesNumUpDown;
        private System.Windows.Forms.CheckBox AlternativeAuthCheckBox;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SyncButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.LicenseKeyTextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.LicenseStatusLabel = new System.Windows.Forms.Label();
            this.VerifyLicenseButton = new System.Windows.Forms.Button();
            this.LicenseGroupBox = new System.Windows.Forms.GroupBox();
            this.TrialDaysLeftTextBox = new System.Windows.Forms.TextBox();
            this.configModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label14 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.PrefixCharTextBox = new System.Windows.Forms.TextBox();
            this.GoogleTasksDomainTextBox = new System.Windows.Forms.TextBox();
            this.TestRunButton = new System.Windows.Forms.Button();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.GcButton = new System.Windows.Forms.Button();
            this.BgSyncButton = new System.Windows.Forms.Button();
            this.oAuthStateUserControl1 = new FormsTest.UserControls.OAuthStateUserControl();
            this.PreferencesTabPage = new System.Windows.Forms.TabPage();
            this.DupeContentTaskCheckBox = new System.Windows.Forms.CheckBox();
            this.configBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.FolderDefaultSelectButton = new System.Windows.Forms.Button();
            this.DefaultListNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CategoryArticleLinkLabel = new System.Windows.Forms.LinkLabel();
            this.label19 = new System.Windows.Forms.Label();
            this.MailSyncGroupBox = new System.Windows.Forms.GroupBox();
            this.MailBodyCheckbox = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.TodoFolderNameTextBox = new System.Windows.Forms.TextBox();
            this.FolderTodoSelectButton = new System.Windows.Forms.Button();
            this.WarnDeleteCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.FolderToSyncComboBox = new System.Windows.Forms.ComboBox();
            this.outlookFolderBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label11 = new System.Windows.Forms.Label();
            this.FlaggedMailItemsCheckBox = new System.Windows.Forms.CheckBox();
            this.SkipOrderSyncCheckBox = new System.Windows.Forms.CheckBox();
            this.MultiCategoryLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DeleteEmptyCheckBox = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.IntervalNum = new System.Windows.Forms.NumericUpDown();
            this.AutoSyncCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ProxySettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.label24 = new System.Windows.Forms.Label();
            this.ProxyDomainTextBox = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.ProxyPasswordTextBox = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.ProxyUsernameTextBox = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.ProxyAuthRequired = new System.Windows.Forms.CheckBox();
            this.ProxyHostTextBox = new System.Windows.Forms.TextBox();
            this.ProxyHostLabel = new System.Windows.Forms.Label();
            this.ProxyPortTextBox = new System.Windows.Forms.TextBox();
            this.ProxyManualRadioButton = new System.Windows.Forms.RadioButton();
            this.ProxyIeRadioButton = new System.Windows.Forms.RadioButton();
            this.label9 = new System.Windows.Forms.Label();
            this.ProxyPortLabel = new System.Windows.Forms.Label();
            this.AdvancedTabPage = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.MaxComReferencesNumUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.MaximumThreadCount = new System.Windows.Forms.NumericUpDown();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.ParallellHttpCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.WipeButton = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.AboutTab = new System.Windows.Forms.TabPage();
            this.ForumLink = new System.Windows.Forms.LinkLabel();
            this.MailLink = new System.Windows.Forms.LinkLabel();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.HomePageLink = new System.Windows.Forms.LinkLabel();
            this.label15 = new System.Windows.Forms.Label();
            this.VersionLabel = new System.Windows.Forms.Label();
            this.OutlookShutdownCheckTimer = new System.Windows.Forms.Timer(this.components);
            this.versionInfoUserControl1 = new FormsTest.UserControls.VersionInfoUserControl();
            this.webServicePortal1 = new Csla.Server.Hosts.WebServicePortal();
            this.errorProviderForConfig = new System.Windows.Forms.ErrorProvider(this.components);
            this.readWriteAuthorization1 = new Csla.Windows.ReadWriteAuthorization(this.components);
            this.errorProviderForModel = new System.Windows.Forms.ErrorProvider(this.components);
            this.AlternativeAuthCheckBox = new System.Windows.Forms.CheckBox();
            this.LicenseGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configModelBindingSource)).BeginInit();
            this.MainTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.PreferencesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configBindingSource)).BeginInit();
            this.MailSyncGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outlookFolderBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalNum)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.ProxySettingsGroupBox.SuspendLayout();
            this.AdvancedTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxComReferencesNumUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaximumThreadCount)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.AboutTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForModel)).BeginInit();
            this.SuspendLayout();
            // 
            // SyncButton
            // 
            this.SyncButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.SyncButton, false);
            this.SyncButton.Location = new System.Drawing.Point(153, 502);
            this.SyncButton.Name = "SyncButton";
            this.SyncButton.Size = new System.Drawing.Size(109, 23);
            this.SyncButton.TabIndex = 5;
            this.SyncButton.Text = "&Synchronize now";
            this.SyncButton.UseVisualStyleBackColor = true;
            this.SyncButton.Click += new System.EventHandler(this.SyncButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.CloseButton, false);
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(268, 502);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(109, 23);
            this.CloseButton.TabIndex = 7;
            this.CloseButton.Text = "&Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // label4
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label4, false);
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(70, 257);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 13);
            this.label4.TabIndex = 9;
            // 
            // label7
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label7, false);
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "&Licence key:";
            // 
            // LicenseKeyTextBox
            // 
            this.LicenseKeyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.LicenseKeyTextBox, false);
            this.LicenseKeyTextBox.Location = new System.Drawing.Point(113, 19);
            this.LicenseKeyTextBox.Name = "LicenseKeyTextBox";
            this.LicenseKeyTextBox.PasswordChar = '*';
            this.LicenseKeyTextBox.Size = new System.Drawing.Size(229, 20);
            this.LicenseKeyTextBox.TabIndex = 15;
            this.LicenseKeyTextBox.Enter += new System.EventHandler(this.LicenceKeyTextBox_Enter);
            this.LicenseKeyTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LicenseKeyTextBox_KeyDown);
            this.LicenseKeyTextBox.Leave += new System.EventHandler(this.LicenceKeyTextBox_Leave);
            // 
            // label8
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label8, false);
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 48);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(79, 13);
            this.label8.TabIndex = 16;
            this.label8.Text = "Licence status:";
            // 
            // LicenseStatusLabel
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.LicenseStatusLabel, false);
            this.LicenseStatusLabel.AutoSize = true;
            this.LicenseStatusLabel.Location = new System.Drawing.Point(101, 48);
            this.LicenseStatusLabel.Name = "LicenseStatusLabel";
            this.LicenseStatusLabel.Size = new System.Drawing.Size(13, 13);
            this.LicenseStatusLabel.TabIndex = 17;
            this.LicenseStatusLabel.Text = "?";
            // 
            // VerifyLicenseButton
            // 
            this.VerifyLicenseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.VerifyLicenseButton, false);
            this.VerifyLicenseButton.Location = new System.Drawing.Point(270, 43);
            this.VerifyLicenseButton.Name = "VerifyLicenseButton";
            this.VerifyLicenseButton.Size = new System.Drawing.Size(75, 23);
            this.VerifyLicenseButton.TabIndex = 18;
            this.VerifyLicenseButton.Text = "V&erify";
            this.VerifyLicenseButton.UseVisualStyleBackColor = true;
            this.VerifyLicenseButton.Click += new System.EventHandler(this.VerifyLicenseButton_Click);
            // 
            // LicenseGroupBox
            // 
            this.LicenseGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.LicenseGroupBox, false);
            this.LicenseGroupBox.Controls.Add(this.TrialDaysLeftTextBox);
            this.LicenseGroupBox.Controls.Add(this.label14);
            this.LicenseGroupBox.Controls.Add(this.LicenseKeyTextBox);
            this.LicenseGroupBox.Controls.Add(this.label7);
            this.LicenseGroupBox.Controls.Add(this.LicenseStatusLabel);
            this.LicenseGroupBox.Controls.Add(this.VerifyLicenseButton);
            this.LicenseGroupBox.Controls.Add(this.label8);
            this.LicenseGroupBox.Location = new System.Drawing.Point(6, 102);
            this.LicenseGroupBox.Name = "LicenseGroupBox";
            this.LicenseGroupBox.Size = new System.Drawing.Size(360, 119);
            this.LicenseGroupBox.TabIndex = 20;
            this.LicenseGroupBox.TabStop = false;
            this.LicenseGroupBox.Text = "TorsaRio License";
            // 
            // TrialDaysLeftTextBox
            // 
            this.TrialDaysLeftTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.TrialDaysLeftTextBox, false);
            this.TrialDaysLeftTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.configModelBindingSource, "DaysLeftOfTrial", true));
            this.TrialDaysLeftTextBox.Location = new System.Drawing.Point(273, 72);
            this.TrialDaysLeftTextBox.Name = "TrialDaysLeftTextBox";
            this.TrialDaysLeftTextBox.ReadOnly = true;
            this.TrialDaysLeftTextBox.Size = new System.Drawing.Size(69, 20);
            this.TrialDaysLeftTextBox.TabIndex = 26;
            // 
            // configModelBindingSource
            // 
            this.configModelBindingSource.DataSource = typeof(FormsTest.ViewModels.ConfigModel);
            // 
            // label14
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label14, false);
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(11, 72);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(82, 13);
            this.label14.TabIndex = 25;
            this.label14.Text = "Days left of trial:";
            // 
            // PrefixCharTextBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.PrefixCharTextBox, false);
            this.PrefixCharTextBox.Location = new System.Drawing.Point(211, 163);
            this.PrefixCharTextBox.MaxLength = 1;
            this.PrefixCharTextBox.Name = "PrefixCharTextBox";
            this.PrefixCharTextBox.Size = new System.Drawing.Size(58, 20);
            this.PrefixCharTextBox.TabIndex = 29;
            this.toolTip1.SetToolTip(this.PrefixCharTextBox, "Set this if you utilize multiple categories in Outlook and want better control ove" +
        "r which list on Google the task is placed in.");
            // 
            // GoogleTasksDomainTextBox
            // 
            this.GoogleTasksDomainTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.GoogleTasksDomainTextBox, false);
            this.GoogleTasksDomainTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.GoogleTasksDomainTextBox.Enabled = false;
            this.GoogleTasksDomainTextBox.Location = new System.Drawing.Point(138, 196);
            this.GoogleTasksDomainTextBox.Name = "GoogleTasksDomainTextBox";
            this.GoogleTasksDomainTextBox.Size = new System.Drawing.Size(193, 20);
            this.GoogleTasksDomainTextBox.TabIndex = 26;
            this.toolTip1.SetToolTip(this.GoogleTasksDomainTextBox, "Can be used to bypass corporate proxies. A custom proxy server must be configured " +
        "externally and set up to forward to mail.google.com.");
            this.GoogleTasksDomainTextBox.Visible = false;
            // 
            // TestRunButton
            // 
            this.TestRunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.TestRunButton, false);
            this.TestRunButton.Location = new System.Drawing.Point(38, 502);
            this.TestRunButton.Name = "TestRunButton";
            this.TestRunButton.Size = new System.Drawing.Size(109, 23);
            this.TestRunButton.TabIndex = 24;
            this.TestRunButton.Text = "Perform test run";
            this.toolTip1.SetToolTip(this.TestRunButton, "This will execute a test synchronization - no tasks will be changed here or at Go" +
        "ogle");
            this.TestRunButton.UseVisualStyleBackColor = true;
            this.TestRunButton.Click += new System.EventHandler(this.TestRunButton_Click);
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
             | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.readWriteAuthorization1.SetApplyAuthorization(this.MainTabControl, false);
            this.MainTabControl.Controls.Add(this.tabPage1);
            this.MainTabControl.Controls.Add(this.PreferencesTabPage);
            this.MainTabControl.Controls.Add(this.tabPage3);
            this.MainTabControl.Controls.Add(this.AdvancedTabPage);
            this.MainTabControl.Controls.Add(this.AboutTab);
            this.MainTabControl.Location = new System.Drawing.Point(5, 28);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(380, 460);
            this.MainTabControl.TabIndex = 22;
            this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.MainTabControl_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.tabPage1, false);
            this.tabPage1.Controls.Add(this.GcButton);
            this.tabPage1.Controls.Add(this.BgSyncButton);
            this.tabPage1.Controls.Add(this.oAuthStateUserControl1);
            this.tabPage1.Controls.Add(this.LicenseGroupBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(372, 434);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Credentials";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // GcButton
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.GcButton, false);
            this.GcButton.Location = new System.Drawing.Point(87, 275);
            this.GcButton.Name = "GcButton";
            this.GcButton.Size = new System.Drawing.Size(75, 23);
            this.GcButton.TabIndex = 23;
            this.GcButton.Text = "GC";
            this.GcButton.UseVisualStyleBackColor = true;
            this.GcButton.Visible = false;
            this.GcButton.Click += new System.EventHandler(this.GcButton_Click);
            // 
            // BgSyncButton
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.BgSyncButton, false);
            this.BgSyncButton.Location = new System.Drawing.Point(6, 275);
            this.BgSyncButton.Name = "BgSyncButton";
            this.BgSyncButton.Size = new System.Drawing.Size(75, 23);
            this.BgSyncButton.TabIndex = 22;
            this.BgSyncButton.Text = "BgSync";
            this.BgSyncButton.UseVisualStyleBackColor = true;
            this.BgSyncButton.Visible = false;
            this.BgSyncButton.Click += new System.EventHandler(this.BgSyncButton_Click);
            // 
            // oAuthStateUserControl1
            // 
            this.oAuthStateUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.oAuthStateUserControl1, false);
            this.oAuthStateUserControl1.Location = new System.Drawing.Point(6, 6);
            this.oAuthStateUserControl1.Margin = new System.Windows.Forms.Padding(4);
            this.oAuthStateUserControl1.Name = "oAuthStateUserControl1";
            this.oAuthStateUserControl1.Size = new System.Drawing.Size(360, 90);
            this.oAuthStateUserControl1.TabIndex = 21;
            // 
            // PreferencesTabPage
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.PreferencesTabPage, false);
            this.PreferencesTabPage.Controls.Add(this.DupeContentTaskCheckBox);
            this.PreferencesTabPage.Controls.Add(this.FolderDefaultSelectButton);
            this.PreferencesTabPage.Controls.Add(this.DefaultListNameTextBox);
            this.PreferencesTabPage.Controls.Add(this.label2);
            this.PreferencesTabPage.Controls.Add(this.CategoryArticleLinkLabel);
            this.PreferencesTabPage.Controls.Add(this.label19);
            this.PreferencesTabPage.Controls.Add(this.MailSyncGroupBox);
            this.PreferencesTabPage.Controls.Add(this.WarnDeleteCheckBox);
            this.PreferencesTabPage.Controls.Add(this.checkBox1);
            this.PreferencesTabPage.Controls.Add(this.FolderToSyncComboBox);
            this.PreferencesTabPage.Controls.Add(this.label11);
            this.PreferencesTabPage.Controls.Add(this.FlaggedMailItemsCheckBox);
            this.PreferencesTabPage.Controls.Add(this.SkipOrderSyncCheckBox);
            this.PreferencesTabPage.Controls.Add(this.MultiCategoryLinkLabel);
            this.PreferencesTabPage.Controls.Add(this.DeleteEmptyCheckBox);
            this.PreferencesTabPage.Controls.Add(this.PrefixCharTextBox);
            this.PreferencesTabPage.Controls.Add(this.label10);
            this.PreferencesTabPage.Controls.Add(this.label5);
            this.PreferencesTabPage.Controls.Add(this.IntervalNum);
            this.PreferencesTabPage.Controls.Add(this.AutoSyncCheckBox);
            this.PreferencesTabPage.Location = new System.Drawing.Point(4, 22);
            this.PreferencesTabPage.Name = "PreferencesTabPage";
            this.PreferencesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.PreferencesTabPage.Size = new System.Drawing.Size(372, 434);
            this.PreferencesTabPage.TabIndex = 1;
            this.PreferencesTabPage.Text = "Preferences";
            this.PreferencesTabPage.UseVisualStyleBackColor = true;
            // 
            // DupeContentTaskCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.DupeContentTaskCheckBox, false);
            this.DupeContentTaskCheckBox.AutoSize = true;
            this.DupeContentTaskCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "DupeTasksContentCheck", true));
            this.DupeContentTaskCheckBox.Location = new System.Drawing.Point(9, 135);
            this.DupeContentTaskCheckBox.Name = "DupeContentTaskCheckBox";
            this.DupeContentTaskCheckBox.Size = new System.Drawing.Size(260, 17);
            this.DupeContentTaskCheckBox.TabIndex = 51;
            this.DupeContentTaskCheckBox.Text = "Search for and remove duplicate tasks each sync";
            this.DupeContentTaskCheckBox.UseVisualStyleBackColor = true;
            // 
            // configBindingSource
            // 
            this.configBindingSource.DataSource = typeof(Config);
            this.configBindingSource.CurrentItemChanged += new System.EventHandler(this.configBindingSource_CurrentItemChanged);
            // 
            // FolderDefaultSelectButton
            // 
            this.FolderDefaultSelectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.FolderDefaultSelectButton, false);
            this.FolderDefaultSelectButton.Location = new System.Drawing.Point(297, 223);
            this.FolderDefaultSelectButton.Name = "FolderDefaultSelectButton";
            this.FolderDefaultSelectButton.Size = new System.Drawing.Size(63, 23);
            this.FolderDefaultSelectButton.TabIndex = 46;
            this.FolderDefaultSelectButton.Text = "Select...";
            this.FolderDefaultSelectButton.UseVisualStyleBackColor = true;
            this.FolderDefaultSelectButton.Click += new System.EventHandler(this.FolderDefaultSelectButton_Click);
            // 
            // DefaultListNameTextBox
            // 
            this.DefaultListNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.DefaultListNameTextBox, false);
            this.DefaultListNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.configBindingSource, "DefaultListName", true));
            this.DefaultListNameTextBox.Location = new System.Drawing.Point(10, 225);
            this.DefaultListNameTextBox.Name = "DefaultListNameTextBox";
            this.DefaultListNameTextBox.Size = new System.Drawing.Size(282, 20);
            this.DefaultListNameTextBox.TabIndex = 50;
            // 
            // label2
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label2, false);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 206);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(220, 13);
            this.label2.TabIndex = 49;
            this.label2.Text = "Google List name for Outlook blank category:";
            // 
            // CategoryArticleLinkLabel
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.CategoryArticleLinkLabel, false);
            this.CategoryArticleLinkLabel.AutoSize = true;
            this.CategoryArticleLinkLabel.Location = new System.Drawing.Point(273, 186);
            this.CategoryArticleLinkLabel.Name = "CategoryArticleLinkLabel";
            this.CategoryArticleLinkLabel.Size = new System.Drawing.Size(55, 13);
            this.CategoryArticleLinkLabel.TabIndex = 48;
            this.CategoryArticleLinkLabel.TabStop = true;
            this.CategoryArticleLinkLabel.Text = "About lists";
            // 
            // label19
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label19, false);
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(8, 186);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(217, 13);
            this.label19.TabIndex = 47;
            this.label19.Text = "Learn more about how TorsaRio treats lists:";
            // 
            // MailSyncGroupBox
            // 
            this.MailSyncGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.MailSyncGroupBox, false);
            this.MailSyncGroupBox.Controls.Add(this.MailBodyCheckbox);
            this.MailSyncGroupBox.Controls.Add(this.label6);
            this.MailSyncGroupBox.Controls.Add(this.TodoFolderNameTextBox);
            this.MailSyncGroupBox.Controls.Add(this.FolderTodoSelectButton);
            this.MailSyncGroupBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.configBindingSource, "SyncTodoList", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.MailSyncGroupBox.Location = new System.Drawing.Point(9, 327);
            this.MailSyncGroupBox.Name = "MailSyncGroupBox";
            this.MailSyncGroupBox.Size = new System.Drawing.Size(357, 97);
            this.MailSyncGroupBox.TabIndex = 46;
            this.MailSyncGroupBox.TabStop = false;
            this.MailSyncGroupBox.Text = "Mail sync options";
            // 
            // MailBodyCheckbox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.MailBodyCheckbox, false);
            this.MailBodyCheckbox.AutoSize = true;
            this.MailBodyCheckbox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "SyncMailBody", true));
            this.MailBodyCheckbox.Location = new System.Drawing.Point(8, 20);
            this.MailBodyCheckbox.Name = "MailBodyCheckbox";
            this.MailBodyCheckbox.Size = new System.Drawing.Size(111, 17);
            this.MailBodyCheckbox.TabIndex = 45;
            this.MailBodyCheckbox.Text = "Include mail body ";
            this.MailBodyCheckbox.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label6, false);
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 42);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(190, 13);
            this.label6.TabIndex = 41;
            this.label6.Text = "Target folder for ToDo-mails at Google:";
            // 
            // TodoFolderNameTextBox
            // 
            this.TodoFolderNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.TodoFolderNameTextBox, true);
            this.TodoFolderNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.configBindingSource, "TodoListGoogleNameGui", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.TodoFolderNameTextBox.Location = new System.Drawing.Point(7, 62);
            this.TodoFolderNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.TodoFolderNameTextBox.Name = "TodoFolderNameTextBox";
            this.TodoFolderNameTextBox.Size = new System.Drawing.Size(276, 20);
            this.TodoFolderNameTextBox.TabIndex = 42;
            // 
            // FolderTodoSelectButton
            // 
            this.FolderTodoSelectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.FolderTodoSelectButton, false);
            this.FolderTodoSelectButton.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.configBindingSource, "SyncTodoList", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.FolderTodoSelectButton.Location = new System.Drawing.Point(288, 60);
            this.FolderTodoSelectButton.Name = "FolderTodoSelectButton";
            this.FolderTodoSelectButton.Size = new System.Drawing.Size(63, 23);
            this.FolderTodoSelectButton.TabIndex = 44;
            this.FolderTodoSelectButton.Text = "Select...";
            this.FolderTodoSelectButton.UseVisualStyleBackColor = true;
            this.FolderTodoSelectButton.Click += new System.EventHandler(this.FolderTodoSelectButton_Click);
            // 
            // WarnDeleteCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.WarnDeleteCheckBox, false);
            this.WarnDeleteCheckBox.AutoSize = true;
            this.WarnDeleteCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "DeleteWarning", true));
            this.WarnDeleteCheckBox.Location = new System.Drawing.Point(9, 112);
            this.WarnDeleteCheckBox.Name = "WarnDeleteCheckBox";
            this.WarnDeleteCheckBox.Size = new System.Drawing.Size(296, 17);
            this.WarnDeleteCheckBox.TabIndex = 45;
            this.WarnDeleteCheckBox.Text = "Prompt warning if attempting to delete more than 10 tasks";
            this.WarnDeleteCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.checkBox1, false);
            this.checkBox1.AutoSize = true;
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "SyncClearedCompleted", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox1.Location = new System.Drawing.Point(9, 89);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(284, 17);
            this.checkBox1.TabIndex = 43;
            this.checkBox1.Text = "Synchronize tasks in Google folder \"Completed Tasks\"";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // FolderToSyncComboBox
            // 
            this.FolderToSyncComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.FolderToSyncComboBox, false);
            this.FolderToSyncComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.configModelBindingSource, "FolderToSync", true));
            this.FolderToSyncComboBox.DataSource = this.outlookFolderBindingSource;
            this.FolderToSyncComboBox.DisplayMember = "DisplayName";
            this.FolderToSyncComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FolderToSyncComboBox.FormattingEnabled = true;
            this.FolderToSyncComboBox.Location = new System.Drawing.Point(10, 270);
            this.FolderToSyncComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.FolderToSyncComboBox.Name = "FolderToSyncComboBox";
            this.FolderToSyncComboBox.Size = new System.Drawing.Size(337, 21);
            this.FolderToSyncComboBox.TabIndex = 37;
            this.FolderToSyncComboBox.ValueMember = "Name";
            // 
            // outlookFolderBindingSource
            // 
            this.outlookFolderBindingSource.DataSource = typeof(Business.Entities.Config.OutlookFolder);
            // 
            // label11
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label11, false);
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 253);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(110, 13);
            this.label11.TabIndex = 36;
            this.label11.Text = "Folder to synchronzie:";
            // 
            // FlaggedMailItemsCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.FlaggedMailItemsCheckBox, false);
            this.FlaggedMailItemsCheckBox.AutoSize = true;
            this.FlaggedMailItemsCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.FlaggedMailItemsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "SyncTodoList", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.FlaggedMailItemsCheckBox.Location = new System.Drawing.Point(11, 304);
            this.FlaggedMailItemsCheckBox.Name = "FlaggedMailItemsCheckBox";
            this.FlaggedMailItemsCheckBox.Size = new System.Drawing.Size(178, 17);
            this.FlaggedMailItemsCheckBox.TabIndex = 34;
            this.FlaggedMailItemsCheckBox.Text = "Sync flagged mail items as tasks";
            this.FlaggedMailItemsCheckBox.CheckedChanged += new System.EventHandler(this.FlaggedMailItemsCheckBox_CheckedChanged);
            this.FlaggedMailItemsCheckBox.UseVisualStyleBackColor = false;
            // 
            // SkipOrderSyncCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.SkipOrderSyncCheckBox, false);
            this.SkipOrderSyncCheckBox.AutoSize = true;
            this.SkipOrderSyncCheckBox.Location = new System.Drawing.Point(9, 66);
            this.SkipOrderSyncCheckBox.Name = "SkipOrderSyncCheckBox";
            this.SkipOrderSyncCheckBox.Size = new System.Drawing.Size(186, 17);
            this.SkipOrderSyncCheckBox.TabIndex = 33;
            this.SkipOrderSyncCheckBox.Text = "Do not sync the order of the tasks";
            this.SkipOrderSyncCheckBox.UseVisualStyleBackColor = true;
            // 
            // MultiCategoryLinkLabel
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.MultiCategoryLinkLabel, false);
            this.MultiCategoryLinkLabel.AutoSize = true;
            this.MultiCategoryLinkLabel.Location = new System.Drawing.Point(273, 167);
            this.MultiCategoryLinkLabel.Name = "MultiCategoryLinkLabel";
            this.MultiCategoryLinkLabel.Size = new System.Drawing.Size(63, 13);
            this.MultiCategoryLinkLabel.TabIndex = 32;
            this.MultiCategoryLinkLabel.TabStop = true;
            this.MultiCategoryLinkLabel.Text = "About prefix";
            this.MultiCategoryLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.MultiCategoryLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MultiCategoryLinkLabel_LinkClicked);
            // 
            // DeleteEmptyCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.DeleteEmptyCheckBox, false);
            this.DeleteEmptyCheckBox.AutoSize = true;
            this.DeleteEmptyCheckBox.Location = new System.Drawing.Point(9, 43);
            this.DeleteEmptyCheckBox.Name = "DeleteEmptyCheckBox";
            this.DeleteEmptyCheckBox.Size = new System.Drawing.Size(271, 17);
            this.DeleteEmptyCheckBox.TabIndex = 30;
            this.DeleteEmptyCheckBox.Text = "&Delete empty list at Google when last task is deleted";
            this.DeleteEmptyCheckBox.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label10, false);
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 166);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(188, 13);
            this.label10.TabIndex = 28;
            this.label10.Text = "Character &prefix for preferred category:";
            // 
            // label5
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label5, false);
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(216, 21);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 13);
            this.label5.TabIndex = 27;
            this.label5.Text = "&minutes";
            // 
            // IntervalNum
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.IntervalNum, false);
            this.IntervalNum.Location = new System.Drawing.Point(157, 17);
            this.IntervalNum.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.IntervalNum.Name = "IntervalNum";
            this.IntervalNum.Size = new System.Drawing.Size(53, 20);
            this.IntervalNum.TabIndex = 25;
            // 
            // AutoSyncCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.AutoSyncCheckBox, false);
            this.AutoSyncCheckBox.AutoSize = true;
            this.AutoSyncCheckBox.Location = new System.Drawing.Point(9, 20);
            this.AutoSyncCheckBox.Name = "AutoSyncCheckBox";
            this.AutoSyncCheckBox.Size = new System.Drawing.Size(142, 17);
            this.AutoSyncCheckBox.TabIndex = 26;
            this.AutoSyncCheckBox.Text = "&Automatically sync every";
            this.AutoSyncCheckBox.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.tabPage3, false);
            this.tabPage3.Controls.Add(this.ProxySettingsGroupBox);
            this.tabPage3.Controls.Add(this.ProxyManualRadioButton);
            this.tabPage3.Controls.Add(this.ProxyIeRadioButton);
            this.tabPage3.Controls.Add(this.GoogleTasksDomainTextBox);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.ProxyPortLabel);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(372, 434);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Connection";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // ProxySettingsGroupBox
            // 
            this.ProxySettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxySettingsGroupBox, false);
            this.ProxySettingsGroupBox.Controls.Add(this.label24);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyDomainTextBox);
            this.ProxySettingsGroupBox.Controls.Add(this.label23);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyPasswordTextBox);
            this.ProxySettingsGroupBox.Controls.Add(this.label22);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyUsernameTextBox);
            this.ProxySettingsGroupBox.Controls.Add(this.label21);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyAuthRequired);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyHostTextBox);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyHostLabel);
            this.ProxySettingsGroupBox.Controls.Add(this.ProxyPortTextBox);
            this.ProxySettingsGroupBox.Location = new System.Drawing.Point(9, 40);
            this.ProxySettingsGroupBox.Name = "ProxySettingsGroupBox";
            this.ProxySettingsGroupBox.Size = new System.Drawing.Size(336, 137);
            this.ProxySettingsGroupBox.TabIndex = 29;
            this.ProxySettingsGroupBox.TabStop = false;
            this.ProxySettingsGroupBox.Text = "Manual proxy settings";
            // 
            // label24
            // 
            this.label24.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.label24, false);
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(198, 22);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(29, 13);
            this.label24.TabIndex = 32;
            this.label24.Text = "Port:";
            // 
            // ProxyDomainTextBox
            // 
            this.ProxyDomainTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyDomainTextBox, false);
            this.ProxyDomainTextBox.Location = new System.Drawing.Point(72, 100);
            this.ProxyDomainTextBox.Name = "ProxyDomainTextBox";
            this.ProxyDomainTextBox.Size = new System.Drawing.Size(99, 20);
            this.ProxyDomainTextBox.TabIndex = 31;
            // 
            // label23
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label23, false);
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(11, 103);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(46, 13);
            this.label23.TabIndex = 30;
            this.label23.Text = "Domain:";
            // 
            // ProxyPasswordTextBox
            // 
            this.ProxyPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyPasswordTextBox, false);
            this.ProxyPasswordTextBox.Location = new System.Drawing.Point(239, 68);
            this.ProxyPasswordTextBox.Name = "ProxyPasswordTextBox";
            this.ProxyPasswordTextBox.PasswordChar = '*';
            this.ProxyPasswordTextBox.Size = new System.Drawing.Size(91, 20);
            this.ProxyPasswordTextBox.TabIndex = 29;
            // 
            // label22
            // 
            this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.label22, false);
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(176, 71);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(56, 13);
            this.label22.TabIndex = 28;
            this.label22.Text = "Password:";
            // 
            // ProxyUsernameTextBox
            // 
            this.ProxyUsernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyUsernameTextBox, false);
            this.ProxyUsernameTextBox.Location = new System.Drawing.Point(72, 68);
            this.ProxyUsernameTextBox.Name = "ProxyUsernameTextBox";
            this.ProxyUsernameTextBox.Size = new System.Drawing.Size(99, 20);
            this.ProxyUsernameTextBox.TabIndex = 27;
            // 
            // label21
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label21, false);
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(8, 71);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(58, 13);
            this.label21.TabIndex = 26;
            this.label21.Text = "Username:";
            // 
            // ProxyAuthRequired
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyAuthRequired, false);
            this.ProxyAuthRequired.AutoSize = true;
            this.ProxyAuthRequired.Location = new System.Drawing.Point(10, 47);
            this.ProxyAuthRequired.Name = "ProxyAuthRequired";
            this.ProxyAuthRequired.Size = new System.Drawing.Size(135, 17);
            this.ProxyAuthRequired.TabIndex = 25;
            this.ProxyAuthRequired.Text = "Authentication required";
            this.ProxyAuthRequired.UseVisualStyleBackColor = true;
            this.ProxyAuthRequired.CheckedChanged += new System.EventHandler(this.ProxyAuthRequired_CheckedChanged);
            // 
            // ProxyHostTextBox
            // 
            this.ProxyHostTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyHostTextBox, false);
            this.ProxyHostTextBox.Location = new System.Drawing.Point(45, 19);
            this.ProxyHostTextBox.Name = "ProxyHostTextBox";
            this.ProxyHostTextBox.Size = new System.Drawing.Size(126, 20);
            this.ProxyHostTextBox.TabIndex = 21;
            // 
            // ProxyHostLabel
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyHostLabel, false);
            this.ProxyHostLabel.AutoSize = true;
            this.ProxyHostLabel.Location = new System.Drawing.Point(7, 22);
            this.ProxyHostLabel.Name = "ProxyHostLabel";
            this.ProxyHostLabel.Size = new System.Drawing.Size(32, 13);
            this.ProxyHostLabel.TabIndex = 22;
            this.ProxyHostLabel.Text = "Host:";
            // 
            // ProxyPortTextBox
            // 
            this.ProxyPortTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyPortTextBox, false);
            this.ProxyPortTextBox.Location = new System.Drawing.Point(240, 19);
            this.ProxyPortTextBox.Name = "ProxyPortTextBox";
            this.ProxyPortTextBox.Size = new System.Drawing.Size(90, 20);
            this.ProxyPortTextBox.TabIndex = 24;
            // 
            // ProxyManualRadioButton
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyManualRadioButton, false);
            this.ProxyManualRadioButton.AutoSize = true;
            this.ProxyManualRadioButton.Location = new System.Drawing.Point(179, 15);
            this.ProxyManualRadioButton.Name = "ProxyManualRadioButton";
            this.ProxyManualRadioButton.Size = new System.Drawing.Size(99, 17);
            this.ProxyManualRadioButton.TabIndex = 28;
            this.ProxyManualRadioButton.TabStop = true;
            this.ProxyManualRadioButton.Text = "Manual settings";
            this.ProxyManualRadioButton.UseVisualStyleBackColor = true;
            // 
            // ProxyIeRadioButton
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyIeRadioButton, false);
            this.ProxyIeRadioButton.AutoSize = true;
            this.ProxyIeRadioButton.Location = new System.Drawing.Point(17, 15);
            this.ProxyIeRadioButton.Name = "ProxyIeRadioButton";
            this.ProxyIeRadioButton.Size = new System.Drawing.Size(147, 17);
            this.ProxyIeRadioButton.TabIndex = 27;
            this.ProxyIeRadioButton.TabStop = true;
            this.ProxyIeRadioButton.Text = "Use proxy settings from IE";
            this.ProxyIeRadioButton.UseVisualStyleBackColor = true;
            this.ProxyIeRadioButton.CheckedChanged += new System.EventHandler(this.ProxyIeRadioButton_CheckedChanged);
            // 
            // label9
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label9, false);
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(13, 199);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(115, 13);
            this.label9.TabIndex = 25;
            this.label9.Text = "Google Tasks Domain:";
            this.label9.Visible = false;
            // 
            // ProxyPortLabel
            // 
            this.ProxyPortLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.ProxyPortLabel, false);
            this.ProxyPortLabel.AutoSize = true;
            this.ProxyPortLabel.Location = new System.Drawing.Point(267, 62);
            this.ProxyPortLabel.Name = "ProxyPortLabel";
            this.ProxyPortLabel.Size = new System.Drawing.Size(29, 13);
            this.ProxyPortLabel.TabIndex = 23;
            this.ProxyPortLabel.Text = "Port:";
            // 
            // AdvancedTabPage
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.AdvancedTabPage, false);
            this.AdvancedTabPage.Controls.Add(this.AlternativeAuthCheckBox);
            this.AdvancedTabPage.Controls.Add(this.label3);
            this.AdvancedTabPage.Controls.Add(this.MaxComReferencesNumUpDown);
            this.AdvancedTabPage.Controls.Add(this.label1);
            this.AdvancedTabPage.Controls.Add(this.MaximumThreadCount);
            this.AdvancedTabPage.Controls.Add(this.checkBox3);
            this.AdvancedTabPage.Controls.Add(this.checkBox2);
            this.AdvancedTabPage.Controls.Add(this.ParallellHttpCheckBox);
            this.AdvancedTabPage.Controls.Add(this.groupBox1);
            this.AdvancedTabPage.Location = new System.Drawing.Point(4, 22);
            this.AdvancedTabPage.Name = "AdvancedTabPage";
            this.AdvancedTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.AdvancedTabPage.Size = new System.Drawing.Size(372, 434);
            this.AdvancedTabPage.TabIndex = 3;
            this.AdvancedTabPage.Text = "Advanced";
            this.AdvancedTabPage.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label3, false);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(67, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(227, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Maximum simultaneous COM object references";
            // 
            // MaxComReferencesNumUpDown
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.MaxComReferencesNumUpDown, false);
            this.MaxComReferencesNumUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.configBindingSource, "MaxComObjectCount", true));
            this.MaxComReferencesNumUpDown.Location = new System.Drawing.Point(13, 61);
            this.MaxComReferencesNumUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.MaxComReferencesNumUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxComReferencesNumUpDown.Name = "MaxComReferencesNumUpDown";
            this.MaxComReferencesNumUpDown.Size = new System.Drawing.Size(48, 20);
            this.MaxComReferencesNumUpDown.TabIndex = 14;
            this.MaxComReferencesNumUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label1, false);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(67, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Maximum thread count";
            // 
            // MaximumThreadCount
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.MaximumThreadCount, false);
            this.MaximumThreadCount.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.configBindingSource, "MaxHttpThreadCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.MaximumThreadCount.Location = new System.Drawing.Point(13, 35);
            this.MaximumThreadCount.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.MaximumThreadCount.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.MaximumThreadCount.Name = "MaximumThreadCount";
            this.MaximumThreadCount.Size = new System.Drawing.Size(48, 20);
            this.MaximumThreadCount.TabIndex = 12;
            this.MaximumThreadCount.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // checkBox3
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.checkBox3, false);
            this.checkBox3.AutoSize = true;
            this.checkBox3.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "UseProxiedTorsaRioService", true));
            this.checkBox3.Location = new System.Drawing.Point(13, 115);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(155, 17);
            this.checkBox3.TabIndex = 11;
            this.checkBox3.Text = "Use proxied license service";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.checkBox2, false);
            this.checkBox2.AutoSize = true;
            this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "AlwaysShowDetailedError", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox2.Location = new System.Drawing.Point(13, 92);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(254, 17);
            this.checkBox2.TabIndex = 10;
            this.checkBox2.Text = "Show detailed error dialogs also for known errors";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // ParallellHttpCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ParallellHttpCheckBox, false);
            this.ParallellHttpCheckBox.AutoSize = true;
            this.ParallellHttpCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "UseParallellHttp", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ParallellHttpCheckBox.Location = new System.Drawing.Point(13, 16);
            this.ParallellHttpCheckBox.Name = "ParallellHttpCheckBox";
            this.ParallellHttpCheckBox.Size = new System.Drawing.Size(241, 17);
            this.ParallellHttpCheckBox.TabIndex = 7;
            this.ParallellHttpCheckBox.Text = "Run multiple HTTP commands simultaneously";
            this.ParallellHttpCheckBox.UseVisualStyleBackColor = true;
            this.ParallellHttpCheckBox.CheckedChanged += new System.EventHandler(this.ParallellHttpCheckBox_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.groupBox1, false);
            this.groupBox1.Controls.Add(this.WipeButton);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Location = new System.Drawing.Point(4, 166);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(362, 159);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Synchronization history";
            // 
            // WipeButton
            // 
            this.WipeButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.readWriteAuthorization1.SetApplyAuthorization(this.WipeButton, false);
            this.WipeButton.Location = new System.Drawing.Point(126, 133);
            this.WipeButton.Name = "WipeButton";
            this.WipeButton.Size = new System.Drawing.Size(90, 23);
            this.WipeButton.TabIndex = 0;
            this.WipeButton.Text = "Wipe history";
            this.WipeButton.UseVisualStyleBackColor = true;
            this.WipeButton.Click += new System.EventHandler(this.WipeButton_Click);
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.label12, false);
            this.label12.Location = new System.Drawing.Point(6, 47);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(350, 83);
            this.label12.TabIndex = 1;
            this.label12.Text = resources.GetString("label12.Text");
            // 
            // AboutTab
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.AboutTab, false);
            this.AboutTab.Controls.Add(this.ForumLink);
            this.AboutTab.Controls.Add(this.MailLink);
            this.AboutTab.Controls.Add(this.label18);
            this.AboutTab.Controls.Add(this.label17);
            this.AboutTab.Controls.Add(this.label16);
            this.AboutTab.Controls.Add(this.HomePageLink);
            this.AboutTab.Controls.Add(this.label15);
            this.AboutTab.Controls.Add(this.VersionLabel);
            this.AboutTab.Location = new System.Drawing.Point(4, 22);
            this.AboutTab.Name = "AboutTab";
            this.AboutTab.Padding = new System.Windows.Forms.Padding(3);
            this.AboutTab.Size = new System.Drawing.Size(372, 434);
            this.AboutTab.TabIndex = 4;
            this.AboutTab.Text = "About";
            this.AboutTab.UseVisualStyleBackColor = true;
            // 
            // ForumLink
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.ForumLink, false);
            this.ForumLink.AutoSize = true;
            this.ForumLink.Location = new System.Drawing.Point(137, 120);
            this.ForumLink.Name = "ForumLink";
            this.ForumLink.Size = new System.Drawing.Size(177, 13);
            this.ForumLink.TabIndex = 7;
            this.ForumLink.TabStop = true;
            this.ForumLink.Text = "groups.google.com/group/torsario";
            this.ForumLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ForumLink_LinkClicked);
            // 
            // MailLink
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.MailLink, false);
            this.MailLink.AutoSize = true;
            this.MailLink.Location = new System.Drawing.Point(137, 96);
            this.MailLink.Name = "MailLink";
            this.MailLink.Size = new System.Drawing.Size(98, 13);
            this.MailLink.TabIndex = 6;
            this.MailLink.TabStop = true;
            this.MailLink.Text = "support@torsario.example";
            this.MailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MailLink_LinkClicked);
            // 
            // label18
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label18, false);
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(20, 73);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(65, 13);
            this.label18.TabIndex = 5;
            this.label18.Text = "Home page:";
            // 
            // label17
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label17, false);
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(20, 120);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(90, 13);
            this.label17.TabIndex = 4;
            this.label17.Text = "Discussion forum:";
            // 
            // label16
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label16, false);
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(20, 96);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(47, 13);
            this.label16.TabIndex = 3;
            this.label16.Text = "Contact:";
            // 
            // HomePageLink
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.HomePageLink, false);
            this.HomePageLink.AutoSize = true;
            this.HomePageLink.Location = new System.Drawing.Point(137, 73);
            this.HomePageLink.Name = "HomePageLink";
            this.HomePageLink.Size = new System.Drawing.Size(100, 13);
            this.HomePageLink.TabIndex = 2;
            this.HomePageLink.TabStop = true;
            this.HomePageLink.Text = "www.torsario.example";
            this.HomePageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HomePageLink_LinkClicked);
            // 
            // label15
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.label15, false);
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(20, 50);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(113, 13);
            this.label15.TabIndex = 1;
            this.label15.Text = "By Example Software";
            // 
            // VersionLabel
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.VersionLabel, false);
            this.VersionLabel.AutoSize = true;
            this.VersionLabel.Location = new System.Drawing.Point(20, 16);
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Size = new System.Drawing.Size(61, 13);
            this.VersionLabel.TabIndex = 0;
            this.VersionLabel.Text = "[VERSION]";
            // 
            // OutlookShutdownCheckTimer
            // 
            this.OutlookShutdownCheckTimer.Interval = 30000;
            this.OutlookShutdownCheckTimer.Tick += new System.EventHandler(this.OutlookShutdownCheckTimer_Tick);
            // 
            // versionInfoUserControl1
            // 
            this.versionInfoUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.readWriteAuthorization1.SetApplyAuthorization(this.versionInfoUserControl1, false);
            this.versionInfoUserControl1.Location = new System.Drawing.Point(5, 2);
            this.versionInfoUserControl1.Margin = new System.Windows.Forms.Padding(4);
            this.versionInfoUserControl1.Name = "versionInfoUserControl1";
            this.versionInfoUserControl1.Size = new System.Drawing.Size(376, 24);
            this.versionInfoUserControl1.TabIndex = 23;
            this.versionInfoUserControl1.VersionInfoReceived += new FormsTest.UserControls.VersionInfoUserControl.VersionChecEventHandler(this.versionInfoUserControl1_VersionInfoReceived);
            // 
            // errorProviderForConfig
            // 
            this.errorProviderForConfig.ContainerControl = this;
            this.errorProviderForConfig.DataSource = this.configBindingSource;
            // 
            // errorProviderForModel
            // 
            this.errorProviderForModel.ContainerControl = this;
            this.errorProviderForModel.DataSource = this.configModelBindingSource;
            // 
            // AlternativeAuthCheckBox
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this.AlternativeAuthCheckBox, false);
            this.AlternativeAuthCheckBox.AutoSize = true;
            this.AlternativeAuthCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configModelBindingSource, "UseManualHttpTokeProcessor", true));
            this.AlternativeAuthCheckBox.Location = new System.Drawing.Point(13, 138);
            this.AlternativeAuthCheckBox.Name = "AlternativeAuthCheckBox";
            this.AlternativeAuthCheckBox.Size = new System.Drawing.Size(223, 17);
            this.AlternativeAuthCheckBox.TabIndex = 16;
            this.AlternativeAuthCheckBox.Text = "Use alternative authentication mechanism";
            this.toolTip1.SetToolTip(this.AlternativeAuthCheckBox, "Try if you\'re unable to log in normally");
            this.AlternativeAuthCheckBox.UseVisualStyleBackColor = true;
            // 
            // readWriteAuthorization1
            // 
            this.readWriteAuthorization1.SetApplyAuthorization(this, false);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(389, 537);
            this.Controls.Add(this.TestRunButton);
            this.Controls.Add(this.versionInfoUserControl1);
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SyncButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(389, 480);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TorsaRio Settings";
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.LicenseGroupBox.ResumeLayout(false);
            this.LicenseGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configModelBindingSource)).EndInit();
            this.MainTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.PreferencesTabPage.ResumeLayout(false);
            this.PreferencesTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configBindingSource)).EndInit();
            this.MailSyncGroupBox.ResumeLayout(false);
            this.MailSyncGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outlookFolderBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalNum)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.ProxySettingsGroupBox.ResumeLayout(false);
            this.ProxySettingsGroupBox.PerformLayout();
            this.AdvancedTabPage.ResumeLayout(false);
            this.AdvancedTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxComReferencesNumUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaximumThreadCount)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.AboutTab.ResumeLayout(false);
            this.AboutTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public MainForm(bool stayAliveWhenClosed)
            :this()
        {
            // The daemon's form is hidden until ShowSafe shows it, and closing it only hides it.
            _stayAliveWhenClosed = stayAliveWhenClosed;
            Context.IsMainFormShowing = !stayAliveWhenClosed;
        }

        private readonly bool _stayAliveWhenClosed;

        public MainForm()
        {
            _licenseChecker = new FormsTest.Logic.LicenseChecker(15);

            InitializeComponent();

            CreateHandle();

            Context.IsMainFormShowing = true;
            Context.Session.SessionComplete += new MethodInvoker(Session_SessionComplete);
            Context.Session.SessionStarting += new MethodInvoker(Session_SessionStarting);
            Context.Session.ErrorOccured += new FormsTest.Entities.Session.TorsaRioErrorHandler(Session_ErrorOccured);
            DebugControl = new DebugUserControl();
            VersionLabel.Text = Business.Context.AppName + " v" + Business.Context.GetAssemblyVersion();

            this.Disposed += new EventHandler(MainForm_Disposed);

            BindUI();
            EnableDisable();
            LockIfSyncingNow();
            System.Diagnostics.Trace.WriteLine(System.DateTime.Now + " TorsaRio v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + " running. (779)");
            System.Diagnostics.Trace.WriteLine("B-Version: " + Business.Context.GetAssemblyVersion());

            ShowAppsWarningIfExisting();
        }

        private void ShowAppsWarningIfExisting()
        {
            if (Context.Config.IsWarnedAboutGoogleAppsSync)
            {
                // already warned
                return;
            }

            bool shouldWarn = new Business.Logic.AppsChecker().ShouldWarnAboutGoogleApps();

            if (shouldWarn)
            {
                MessageBox.Show(this, "Google Apps Sync is installed. This tool also support synchronization of tasks. You have to either disable tasks synchronization in Google Apps Sync, or uninstall TorsaRio", "TorsaRio installed alongside Google Apps Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Context.Config.IsWarnedAboutGoogleAppsSync = true;
                Context.Config.Save();
            }
        }

        void Session_ErrorOccured(Exception ex, Business.Entities.ErrorPackage package, string caption)
        {
            DebugControl.TheTextBox.Text += ex.Message + Environment.NewLine + ex.StackTrace;
        }

        void MainForm_Disposed(object sender, EventArgs e)
        {
            Context.IsMainFormShowing = false;
            Context.Session.SessionComplete -= new MethodInvoker(Session_SessionComplete);
            Context.Session.SessionStarting -= new MethodInvoker(Session_SessionStarting);
            Context.Session.ErrorOccured -= new FormsTest.Entities.Session.TorsaRioErrorHandler(Session_ErrorOccured);
        }

        ~MainForm()
        {
        }

        private void EnableAll(bool p)
        {
            if (!p)
            {
                // unbind error provider
                errorProviderForConfig.DataSource = null;
                errorProviderForModel.DataSource = null;

                // suspend binding while disabled (databinding of disabled controls cause exception)
                configModelBindingSource.SuspendBinding();
                configBindingSource.SuspendBinding();
            }

            SyncButton.Enabled = p;
            CloseButton.Enabled = p;

            LicenseGroupBox.Enabled = p;

            MainTabControl.Enabled = p;

            if (p)
            {
                // rebind
                configModelBindingSource.ResumeBinding();
                configBindingSource.ResumeBinding();
                errorProviderForConfig.DataSource = configBindingSource;
                errorProviderForModel.DataSource = configModelBindingSource;
            }
        }

        private void SaveConfig()
        {
            if (_isBinding)
            {
                return;
            }

            Context.Config.SyncInterval = (int)IntervalNum.Value;
            Context.Config.Autosync = AutoSyncCheckBox.Checked;
            Context.Config.DeleteEmptyListsFromGoogle = DeleteEmptyCheckBox.Checked;
            Context.Config.LicenseKey = LicenseKeyTextBox.Text;
            Context.Config.IsUsingProxy = ProxyManualRadioButton.Checked;
            Context.Config.IsUsingProxyAuthentication = ProxyAuthRequired.Checked;
            Context.Config.ProxyHost = ProxyHostTextBox.Text;

            Context.Config.GoogleTasksDomain = GoogleTasksDomainTextBox.Text;

            Context.Config.ProxyUserName = ProxyUsernameTextBox.Text;
            Context.Config.ProxyPassword = ProxyPasswordTextBox.Text;
            Context.Config.ProxyDomain = ProxyDomainTextBox.Text;
            Context.Config.SkipOrderSync = SkipOrderSyncCheckBox.Checked;
            
            int.TryParse(ProxyPortTextBox.Text, out Context.Config.ProxyPort);

            if(PrefixCharTextBox.Text.Trim() != String.Empty)
            {
                Context.Config.PrimaryCategoryPrefix = PrefixCharTextBox.Text.Trim()[0];
            }
            else
            {
                Context.Config.PrimaryCategoryPrefix = null;
            }
            Context.Config.Save();
        }

        private void BindUI()
        {
            _isBinding = true;

            Config config = Context.Config;

            AutoSyncCheckBox.Checked = config.Autosync;
            DeleteEmptyCheckBox.Checked = config.DeleteEmptyListsFromGoogle;
            IntervalNum.Value = config.SyncInterval;
            LicenseKeyTextBox.Text = config.LicenseKey;             
            LicenseStatusLabel.Text = config.LicenseOk() ? "Registered" : "Trial version";
            ProxyManualRadioButton.Checked = config.IsUsingProxy;
            ProxyIeRadioButton.Checked = !config.IsUsingProxy;
            ProxyHostTextBox.Text = config.ProxyHost;
            ProxyPortTextBox.Text = config.ProxyPort.ToString();
            ProxyUsernameTextBox.Text = config.ProxyUserName;
            ProxyPasswordTextBox.Text = config.ProxyPassword;
            ProxyDomainTextBox.Text = config.ProxyDomain;
            ProxyAuthRequired.Checked = config.IsUsingProxyAuthentication;
            GoogleTasksDomainTextBox.Text = config.GoogleTasksDomain;

            if (_licenseServerCommProblem && config.LicenseOk())
            {
                LicenseStatusLabel.Text += "*";
            }
            PrefixCharTextBox.Text = config.PrimaryCategoryPrefix == null ? string.Empty : config.PrimaryCategoryPrefix.ToString();
            SkipOrderSyncCheckBox.Checked = config.SkipOrderSync;

            _isBinding = false;

            configBindingSource.DataSource = Context.Config;

            _configModel = new ViewModels.ConfigModel(config);
            configModelBindingSource.DataSource = _configModel;

            outlookFolderBindingSource.DataSource = _configModel.FoldersToSync;
            _configModel.FoldersToSync.LoadErrorOccured += new Business.Entities.ExceptionEventHandler(FoldersToSync_LoadErrorOccured);
            // Mono's binding does not refresh controls on PropertyChanged, so the folder chosen on load is pushed to the combo box here.
            _configModel.FoldersToSync.LoadComplete += delegate { configModelBindingSource.ResetBindings(false); };
        }

        void FoldersToSync_LoadErrorOccured(object sender, Csla.Core.ErrorEventArgs args)
        {
            CommonDialogs.ShowError(args.Error);
        }

        private void LockIfSyncingNow()
        {
            if (Context.Session.IsSyncing)
            {
                EnableAll(false);
                if (!Context.Session.IsSyncing)
                {
                    // done syncing during first disable - no wonder the GUI is locked still
                    EnableAll(true);
                }
            }
       }

        private bool CheckForServicePack()
        {
            if (!FormsTest.Logic.WindowsFunctions.IsServicePackInstalled())
            {
                MessageBox.Show(this, "You need the .NET FrameWork 3.5 Service Pack 1 installed for this program to function properly. Aborting.", "TorsaRio Prerequisite Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
            return true;
        }

        private void ShowDebugTextBox()
        {
            var tbForm = new TextBoxForm("Debug output", true);
            tbForm.Show();

            if (_textBoxTraceListener != null)
            {
                // clean-up old listeners
                System.Diagnostics.Trace.Listeners.Remove(_textBoxTraceListener);
            }

            _textBoxTraceListener = new TextBoxTraceListener(tbForm.TextBox);

            System.Diagnostics.Trace.Listeners.Add(_textBoxTraceListener);
            _debug = true;
        }

        private void EnableDisable()
        {
            ProxyUsernameTextBox.Enabled = ProxyAuthRequired.Checked;
            ProxyPasswordTextBox.Enabled = ProxyAuthRequired.Checked;
            ProxyDomainTextBox.Enabled = ProxyAuthRequired.Checked;

            ProxySettingsGroupBox.Enabled = !ProxyIeRadioButton.Checked;

            ParallellHttpCheckBox.Enabled = Context.Config.UseNewApi;

            MaximumThreadCount.Enabled = Context.Config.UseParallellHttp;
        }

        System.Threading.Timer _mailTimer;

        private void SendMail(object timer)
        {
            _mailTimer.Dispose();
            _mailTimer = null;
            Context.Session.OutlookApi.CreateMail(MailLink.Text, "");
        }

        DebugUserControl DebugControl;

        internal void ShowSafe()
        {
            // we're showing the window. Used when we debuted with the tray icon only, and requested this window
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ShowAndBringToFront));
            }
            else
            {
                ShowAndBringToFront();
            }
        }

        private void ShowAndBringToFront()
        {
            bool wasVisible = Visible;
            if (FolderToSyncComboBox.DataSource == null)
            {
                // closed before and kept alive: bind the settings again
                configBindingSource.ResumeBinding();
                FolderToSyncComboBox.DataSource = outlookFolderBindingSource;
                FolderToSyncComboBox.DisplayMember = "DisplayName";
                BindUI();
            }
            Context.IsMainFormShowing = true;
            Show();
            if (wasVisible)
            {
                // it was already visible, but it is obscured by other windows, 
                // the SetForegroundWindow API won't help with Windows XP, so trick it by minimizing and maximizing
                // this sucks, but it works
                WindowState = FormWindowState.Minimized;
                WindowState = FormWindowState.Normal;
            }
            else
            {
                // otherwise just foreground it
                Activate();
                BringToFront();
            }
        }

        private void QuitIfOutlookHasQuit()
        {
            int outlookProcesses = System.Diagnostics.Process.GetProcessesByName("outlook").Length;
            if (outlookProcesses == 0)
            {
                Program.Shutdown();
            }
        }

        FormsTest.Logic.LicenseChecker _licenseChecker;

        private void LicenseCheckBegin()
        {
            VerifyLicenseButton.Enabled = false;
            _licenseChecker.PerformCheckBegin(LicenceCheckComplete);
        }

        private void LicenceCheckComplete(FormsTest.Logic.LicenseCheckEventArgs args)
        {
            if (Visible)
            {
                BindUI();
            }

            Cursor = Cursors.Default;
            VerifyLicenseButton.Enabled = true;
            CommonDialogs.ShowLicenseCheckResult(args, true);
            _configModel.UpdateDaysLeftOfTrial();
        }

        private void SyncNow(bool testRun)
        {
            SaveConfig();

            if (!CommonDialogs.CheckForConfigValid(Context.Config, _configModel))
            {
                return;
            }

            if (!CommonDialogs.CheckCredentialsSet())
            {
                return;
            }

            DebugControl.TheTextBox.Clear();

            if (!Context.Session.IsSyncing)
            {
                if (!CheckForServicePack())
                {
                    return;
                }

                CommonDialogs.CheckForAccountChange(this);
                var folderChangeDialogResult = CommonDialogs.CheckForOutlookFolderChange(this, testRun);
                if (folderChangeDialogResult == DialogResult.Cancel)
                {
                    return;
                }
                
                bool forceFullSync = folderChangeDialogResult == DialogResult.Yes;
                if (!forceFullSync)
                {
                    // remove old batch if one exists
                    SyncForm.CloseSingleton();
                }

                if (!Context.Config.IsTrialExpired())
                {
                    SyncForm.ShowAndDoBatch(new Business.Entities.SyncBatchAction(testRun), forceFullSync);
                }
            }
        }

        private void Session_SessionStarting()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Session_SessionStarting));
                return;
            }
            EnableAll(false);
        }

        private void Session_SessionComplete()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Session_SessionComplete));
                return;
            }
            EnableAll(true);
        }

        private void SyncButton_Click(object sender, EventArgs e)
        {
            SyncNow(false);
        }

        private void TestRunButton_Click(object sender, EventArgs e)
        {
            SyncNow(true);
        }

        private void DebugControl_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                SaveConfig();
                CommonDialogs.CheckForAccountChange(this);
                e.Cancel = !CommonDialogs.CheckForConfigValid(Context.Config, _configModel);

                if (!e.Cancel)
                {
                    var folderChangedDialogResult = CommonDialogs.CheckForOutlookFolderChange(this, false);
                    if (folderChangedDialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }


                if (!e.Cancel)
                {
                    UnbindUI();
                    Context.Session.StartOrStopTimer();
                    if (_stayAliveWhenClosed)
                    {
                        e.Cancel = true;
                        Hide();
                        Context.IsMainFormShowing = false;
                        return;
                    }
                    Dispose();
                }
            }
            catch (Exception exc)
            {
                CommonDialogs.ShowError(exc);
                e.Cancel = true;
            }
        }

        private void UnbindUI()
        {
            configBindingSource.EndEdit();
            configBindingSource.SuspendBinding();

            FolderToSyncComboBox.DataSource = null;
        }


        private void MainForm_Activated(object sender, EventArgs e)
        {
            BringToFront();
        }

        private void LicenseKeyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.Alt && e.KeyCode == Keys.D)
            {
                ShowDebugTextBox();
                GoogleTasksDomainTextBox.Enabled = true;
            }
        }

        private void LicenceKeyTextBox_Enter(object sender, EventArgs e)
        {
            LicenseKeyTextBox.PasswordChar = '\0'; // show the key in plain text
        }

        private void LicenceKeyTextBox_Leave(object sender, EventArgs e)
        {
            LicenseKeyTextBox.PasswordChar = '*'; // hide the key
        }

        private void VerifyLicenseButton_Click(object sender, EventArgs e)
        {
            SaveConfig();

            Cursor = Cursors.WaitCursor;
            LicenseCheckBegin();
        }

        bool _debug;
        
        bool _licenseServerCommProblem;

        private void WipeButton_Click(object sender, EventArgs e)
        {
            DialogResult confirmResult = MessageBox.Show(this, "Are you sure you want to wipe all synchronization history?", "Sync history wipe", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (confirmResult == DialogResult.Yes)
            {
                FormsTest.Entities.Session.WipeAllHistory();
                MessageBox.Show(this, "Wipe complete.", "Sync history wipe", MessageBoxButtons.OK);
            }
        }

        private void HomePageLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + HomePageLink.Text);
        }

        private void MailLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveConfig();
            Close();
            _mailTimer = new System.Threading.Timer(SendMail, null, 200, -1);
        }

        private void ForumLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + ForumLink.Text);
        }

        private void OutlookShutdownCheckTimer_Tick(object sender, EventArgs e)
        {
            if (Visible)
            {
                // settings shown - don't bother
                return;
            }
            QuitIfOutlookHasQuit();
        }

        private void CategoryArticleLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.torsario.example/categories-intro.php");

        }

        private void MultiCategoryLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.torsario.example/categories-multiple.php");

        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void versionInfoUserControl1_VersionInfoReceived(FormsTest.Logic.VersionCheckResult result)
        {
            // evaluate
            CommonDialogs.ProcessMinimumVersionCheck(result);
        }

        bool _isBinding = false;
        private TextBoxForm _debugForm;
        private ViewModels.ConfigModel _configModel;
        private TextBoxTraceListener _textBoxTraceListener;

        private void configBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            readWriteAuthorization1.ResetControlAuthorization();
            EnableDisable();
        }

        private string GoogleFolderSelectPrompt()
        {
            if (!Context.Session.IsLoggedIn)
            {
                MessageBox.Show(this, "You must log in before selecting a list. Please check the credentials tab", "No account connected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            using (var listSelectForm = new ListChoserForm(Context.Session.GoogleApi))
            {
                var result = listSelectForm.ShowDialog();
                return result == DialogResult.OK ? listSelectForm.SelectedList : null;
            }
        }

        private void FolderTodoSelectButton_Click(object sender, EventArgs e)
        {
            string selectedFolder = GoogleFolderSelectPrompt();
            if (selectedFolder != null)
            {
                Context.Config.TodoListGoogleNameGui = selectedFolder;
                TodoFolderNameTextBox.DataBindings[0].ReadValue();
            }
        }

        private void FolderDefaultSelectButton_Click(object sender, EventArgs e)
        {
            var selectedFolder = GoogleFolderSelectPrompt();
            if (selectedFolder != null)
            {
                Context.Config.DefaultListName = selectedFolder;
                DefaultListNameTextBox.DataBindings[0].ReadValue();
            }
        }

        /// <summary>
        /// The mail options follow the box at once: Mono's BindingSource does not pass config changes
        /// on to bound controls (so the Select handlers above read their text boxes again).
        /// </summary>
        private void FlaggedMailItemsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            MailSyncGroupBox.Enabled = FolderTodoSelectButton.Enabled = FlaggedMailItemsCheckBox.Checked;
        }

        /// <summary>
        /// Initiates loading of Outlook folders if the tab page is shown and the folders are not loaded
        /// </summary>
        private void MainTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_configModel == null || _configModel.FoldersToSync == null)
            {
                // binding in progress, _cnfigModel being created
                return;
            }

            if (MainTabControl.SelectedTab == PreferencesTabPage && 
                !_configModel.FoldersToSync.IsLoaded && 
                !_configModel.FoldersToSync.IsLoading)
            {
                // start loading folders only when the tab is selected
                _configModel.LoadFoldersAsync();
            }
        }

        private void ProxyAuthRequired_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisable();
        }

        private void ProxyIeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisable();
        }

        private void ParallellHttpCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void GcButton_Click(object sender, EventArgs e)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void BgSyncButton_Click(object sender, EventArgs e)
        {
            Context.Session.BeginBatch(new Business.Entities.SyncBatchAction());
        }
    }
}

#endif
