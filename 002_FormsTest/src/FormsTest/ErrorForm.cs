/*
 * Shows modal error dialogs in several layouts: a bare message, a message with details, an
 * exception with an optional error report, and login or account-recovery variants. Static entry
 * points build a fresh form, fill its labels and details box, hide the report group or the details
 * area (shrinking the form to match), then call ShowDialogAndLock. Most entry points first check a
 * static flag that the dialog gateway holds true while a dialog is open, and return silently if it
 * is set. Sending a report copies the email and contact choice into ErrorPackage and posts it on a
 * background worker, and the form is disposed after closing unless that worker is still busy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Business.Entities;
using Business.Logic;
using Business;
using System.Diagnostics;
using FormsTest.LicenseService;
using FormsTest.Logic;
using FormsTest.UserControls;

namespace FormsTest
{
    public class ErrorForm : Form
    {
        private const string DefaultTitle = "TorsaRio error";

        /// <summary>
        /// Opened by the link label, which only ShowAccountsRecoveryError makes visible.
        /// </summary>
        private static string AccountsRecoveryUrl = "https://www.google.com/accounts/UpdateAccountRecoveryOptions";

        /// <summary>
        /// Static and copied into each new form by the constructor, so replacing it with a subclass
        /// that overrides the virtual ShowDialog changes how every later form is shown.
        /// </summary>
        public static DialogGateway DefaultDialogGateway = new DialogGateway();

        /// <summary>
        /// Set by SetText or LoginError and read by the report worker; the entry points that leave
        /// it null also hide the report group, so the send button cannot reach it.
        /// </summary>
        public ErrorPackage ErrorPackage { get; private set; }

        private DialogGateway _dialogGateway;

        private IContainer components;
        private TextBox DetailsTextBox;
        private Button OkButton;
        private Button ErrorReportButton;
        private Label ErrorTextLabel;
        private Label DetailsLabel;
        private PictureBox IconPictureBox;
        private BackgroundWorker errorReportWorker;
        private LinkLabel Link;
        private GroupBox ErrorReportGroupBox;
        private TextBox EmailTextBox;
        private CheckBox ContactMeCheckBox;
        private VersionInfoUserControl VersionInfoControl;
        private Label UpgradeLabel;
        private PDButton NotifyButton;

        public ErrorForm()
        {
            // Must run first, since every later step in the constructor touches controls it
            // creates; EnableDisable then enables the send button because the contact box starts
            // unchecked.
            InitializeComponent();
            _dialogGateway = DefaultDialogGateway;
            IconPictureBox.Image = SystemIcons.Error.ToBitmap();
            InitializeEmail();
            VersionInfoControl.VersionInfoReceived += VersionInfoControl_VersionInfoReceived;
            EnableDisable();
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ErrorForm));
            this.DetailsTextBox = new TextBox();
            this.OkButton = new Button();
            this.ErrorReportButton = new Button();
            this.ErrorTextLabel = new Label();
            this.DetailsLabel = new Label();
            this.IconPictureBox = new PictureBox();
            this.errorReportWorker = new BackgroundWorker();
            this.Link = new LinkLabel();
            this.ErrorReportGroupBox = new GroupBox();
            this.UpgradeLabel = new Label();
            this.VersionInfoControl = new VersionInfoUserControl();
            this.EmailTextBox = new TextBox();
            this.ContactMeCheckBox = new CheckBox();
            this.NotifyButton = new PDButton();
            ((ISupportInitialize)(this.IconPictureBox)).BeginInit();
            this.ErrorReportGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DetailsTextBox
            // 
            this.DetailsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.DetailsTextBox.Location = new Point(12, 76);
            this.DetailsTextBox.Multiline = true;
            this.DetailsTextBox.Name = "DetailsTextBox";
            this.DetailsTextBox.ReadOnly = true;
            this.DetailsTextBox.ScrollBars = ScrollBars.Both;
            this.DetailsTextBox.Size = new Size(384, 88);
            this.DetailsTextBox.TabIndex = 0;
            this.DetailsTextBox.Text = "DetailsTextBox";
            this.DetailsTextBox.KeyDown += new KeyEventHandler(this.DetailsTextBox_KeyDown);
            // 
            // OkButton
            // 
            this.OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OkButton.DialogResult = DialogResult.Cancel;
            this.OkButton.Location = new Point(285, 304);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(105, 23);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "&OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // ErrorReportButton
            // 
            this.ErrorReportButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ErrorReportButton.Enabled = false;
            this.ErrorReportButton.Location = new Point(273, 97);
            this.ErrorReportButton.Name = "ErrorReportButton";
            this.ErrorReportButton.Size = new Size(105, 23);
            this.ErrorReportButton.TabIndex = 2;
            this.ErrorReportButton.Text = "&Send Error Report";
            this.ErrorReportButton.UseVisualStyleBackColor = true;
            this.ErrorReportButton.Click += new EventHandler(this.ErrorReportButton_Click);
            // 
            // ErrorTextLabel
            // 
            this.ErrorTextLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ErrorTextLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ErrorTextLabel.Location = new Point(50, 9);
            this.ErrorTextLabel.Name = "ErrorTextLabel";
            this.ErrorTextLabel.Size = new Size(346, 32);
            this.ErrorTextLabel.TabIndex = 3;
            this.ErrorTextLabel.Text = "ErrorTextLabel";
            // 
            // DetailsLabel
            // 
            this.DetailsLabel.AutoSize = true;
            this.DetailsLabel.Location = new Point(9, 54);
            this.DetailsLabel.Name = "DetailsLabel";
            this.DetailsLabel.Size = new Size(42, 13);
            this.DetailsLabel.TabIndex = 4;
            this.DetailsLabel.Text = "Details:";
            // 
            // IconPictureBox
            // 
            this.IconPictureBox.Location = new Point(12, 9);
            this.IconPictureBox.Name = "IconPictureBox";
            this.IconPictureBox.Size = new Size(32, 32);
            this.IconPictureBox.TabIndex = 5;
            this.IconPictureBox.TabStop = false;
            // 
            // errorReportWorker
            // 
            this.errorReportWorker.DoWork += new DoWorkEventHandler(this.errorReportWorker_DoWork);
            this.errorReportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.errorReportWorker_RunWorkerCompleted);
            // 
            // Link
            // 
            this.Link.AutoSize = true;
            this.Link.Location = new Point(57, 54);
            this.Link.Name = "Link";
            this.Link.Size = new Size(189, 13);
            this.Link.TabIndex = 6;
            this.Link.TabStop = true;
            this.Link.Text = "Go to Google Account Recovery page";
            this.Link.Visible = false;
            this.Link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Link_LinkClicked);
            // 
            // ErrorReportGroupBox
            // 
            this.ErrorReportGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ErrorReportGroupBox.Controls.Add(this.UpgradeLabel);
            this.ErrorReportGroupBox.Controls.Add(this.VersionInfoControl);
            this.ErrorReportGroupBox.Controls.Add(this.EmailTextBox);
            this.ErrorReportGroupBox.Controls.Add(this.ContactMeCheckBox);
            this.ErrorReportGroupBox.Controls.Add(this.ErrorReportButton);
            this.ErrorReportGroupBox.Location = new Point(12, 170);
            this.ErrorReportGroupBox.Name = "ErrorReportGroupBox";
            this.ErrorReportGroupBox.Size = new Size(384, 128);
            this.ErrorReportGroupBox.TabIndex = 7;
            this.ErrorReportGroupBox.TabStop = false;
            this.ErrorReportGroupBox.Text = "Error report";
            // 
            // UpgradeLabel
            // 
            this.UpgradeLabel.AutoSize = true;
            this.UpgradeLabel.Location = new Point(7, 101);
            this.UpgradeLabel.Name = "UpgradeLabel";
            this.UpgradeLabel.Size = new Size(173, 13);
            this.UpgradeLabel.TabIndex = 6;
            this.UpgradeLabel.Text = "Upgrading might solve the problem.";
            this.UpgradeLabel.Visible = false;
            // 
            // VersionInfoControl
            // 
            this.VersionInfoControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.VersionInfoControl.Location = new Point(6, 67);
            this.VersionInfoControl.Margin = new Padding(4, 4, 4, 4);
            this.VersionInfoControl.Name = "VersionInfoControl";
            this.VersionInfoControl.Size = new Size(372, 24);
            this.VersionInfoControl.TabIndex = 5;
            // 
            // EmailTextBox
            // 
            this.EmailTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.EmailTextBox.Enabled = false;
            this.EmailTextBox.Location = new Point(7, 44);
            this.EmailTextBox.Name = "EmailTextBox";
            this.EmailTextBox.Size = new Size(371, 20);
            this.EmailTextBox.TabIndex = 4;
            this.EmailTextBox.TextChanged += new EventHandler(this.EmailTextBox_TextChanged);
            // 
            // ContactMeCheckBox
            // 
            this.ContactMeCheckBox.AutoSize = true;
            this.ContactMeCheckBox.Location = new Point(7, 20);
            this.ContactMeCheckBox.Name = "ContactMeCheckBox";
            this.ContactMeCheckBox.Size = new Size(221, 17);
            this.ContactMeCheckBox.TabIndex = 3;
            this.ContactMeCheckBox.Text = "I want to be contacted about this error at:";
            this.ContactMeCheckBox.UseVisualStyleBackColor = true;
            this.ContactMeCheckBox.CheckedChanged += new EventHandler(this.ContactMeCheckBox_CheckedChanged);
            // 
            // NotifyButton
            // 
            this.NotifyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.NotifyButton.Image = ((Image)(resources.GetObject("NotifyButton.Image")));
            this.NotifyButton.ImageAlign = ContentAlignment.MiddleRight;
            this.NotifyButton.IsExpanded = false;
            this.NotifyButton.Location = new Point(73, 304);
            this.NotifyButton.Name = "NotifyButton";
            this.NotifyButton.Size = new Size(135, 23);
            this.NotifyButton.TabIndex = 8;
            this.NotifyButton.Text = "Notify the developers";
            this.NotifyButton.TextAlign = ContentAlignment.MiddleLeft;
            this.NotifyButton.UseVisualStyleBackColor = true;
            this.NotifyButton.Visible = false;
            this.NotifyButton.Expanded += new EventHandler(this.NotifyButton_Expanded);
            this.NotifyButton.Collapsed += new EventHandler(this.NotifyButton_Collapsed);
            // 
            // ErrorForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.OkButton;
            this.ClientSize = new Size(408, 339);
            this.Controls.Add(this.NotifyButton);
            this.Controls.Add(this.ErrorReportGroupBox);
            this.Controls.Add(this.Link);
            this.Controls.Add(this.IconPictureBox);
            this.Controls.Add(this.DetailsLabel);
            this.Controls.Add(this.ErrorTextLabel);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.DetailsTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "ErrorForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Login Error";
            ((ISupportInitialize)(this.IconPictureBox)).EndInit();
            this.ErrorReportGroupBox.ResumeLayout(false);
            this.ErrorReportGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Unlike most other entry points, this overload does not consult the showing flag.
        /// </summary>
        public static void ShowMinimal(string title, string caption)
        {
            ErrorForm f = new ErrorForm();
            f.ErrorTextLabel.Text = caption;
            f.Text = title;
            f.DisableErrorReport();
            f.DisableDetails();
            f.ShowDialogAndLock();
        }

        public static void ShowMinimal(string title, string caption, Exception ex)
        {
            ShowMinimal(title, caption, ex, null);
        }

        /// <summary>
        /// With detailed errors forced on, a package takes precedence over a bare exception; if
        /// both are null the minimal dialog is still shown.
        /// </summary>
        public static void ShowMinimal(string title, string caption, Exception ex, ErrorPackage errorPackage)
        {
            if (Context.Config.AlwaysShowDetailedError)
            {
                if (errorPackage != null)
                {
                    Show(ex, errorPackage, title);
                    return;
                }
                if(ex != null)
                {
                    Show(ex);
                    return;
                }
            }
            ShowMinimal(title, caption);
        }

        public static void Show(string message, string details)
        {
            Show(DefaultTitle, message, details);
        }

        public static void Show(string caption, string message, string details)
        {
            if (IsShowingNow())
                return;
            ErrorForm f = new ErrorForm();
            f.Text = caption;
            f.ErrorTextLabel.Text = message;
            f.DetailsTextBox.Text = details;
            f.DisableErrorReport();
            f.ShowDialogAndLock();
        }

        /// <summary>
        /// ex must be non-null because its message and stack trace are read; the session's last
        /// sync log, when present, is placed before the exception tree.
        /// </summary>
        public static void Show(Exception ex)
        {
            string details = ExceptionHelper.GetExceptionTreeAsString(ex);
            Trace.WriteLine(details);
            if (Context.Session != null && Context.Session.LastSyncLog != null)
                details = Context.Session.LastSyncLog + details;
            ErrorPackage package = new ErrorPackage();
            package.ExceptionMessage = ex.Message;
            package.ExceptionStackTrace = ex.StackTrace;
            package.TraceOutput = details;
            Show(ex, package, "TorsaRio unexpected error");
        }

        public static void Show(Exception ex, ErrorPackage errorPackage, string title)
        {
            if (IsShowingNow())
                return;

            // Login packages get their own layout; LoginError repeats the showing check.
            if (errorPackage is LoginErrorPackage)
            {
                LoginError(ex, (LoginErrorPackage)errorPackage, title);
            }
            else
            {
                ErrorForm f = new ErrorForm();
                f.SetText(errorPackage, ex);
                f.Text = title;
                // An empty or null title falls back to DefaultTitle.
                if (string.IsNullOrEmpty(f.Text))
                    f.Text = DefaultTitle;
                f.ShowDialogAndLock();
            }
        }

        void VersionInfoControl_VersionInfoReceived(Logic.VersionCheckResult result)
        {
            // Only an explicit false shows the upgrade hint; a null result, meaning no answer,
            // leaves it hidden.
            if(VersionInfoControl.HasLatestVersion == false && VersionInfoControl.HasLatestVersion != null)
                UpgradeLabel.Visible = true;
        }

        private void SetText(ErrorPackage errorPackage, Exception ex)
        {
            this.ErrorPackage = errorPackage;
            string details = string.Empty;
            if (errorPackage is SyncErrorPackage)
            {
                SyncErrorPackage p = (SyncErrorPackage) errorPackage;
                details = p.TasksInTransaction;
            }

            // Messages over 80 characters move into the details: a 100-character message shows the
            // generic text in the label, and the details become that message, a blank line, then
            // any sync tasks.
            string mainText = ex.Message;
            if (ex.Message.Length > 80)
            {
                mainText ="An unexpected error has occured";
                details = ex.Message + Environment.NewLine + Environment.NewLine + details;
            }
                        
            // A non-sync package with a short message leaves details empty, so the details area is
            // removed and the form shrinks.
            if (details == string.Empty)
            {
                DisableDetails();
            }
            DetailsTextBox.Text = details;
            // Puts the caret at the start so the text is not shown selected.
            DetailsTextBox.SelectionStart = 0;
            DetailsTextBox.SelectionLength = 0;
            ErrorTextLabel.Text = mainText;
        }

        internal static void ShowAccountsRecoveryError(string caption, string message, string details)
        {
            if (IsShowingNow())
                return;
            
            ErrorForm f = new ErrorForm();
            f.Text = caption;
            f.Link.Visible = true;
            f.ErrorTextLabel.Text = message;
            f.DetailsTextBox.Text = details;
            
            f.DisableErrorReport();
            f.ShowDialogAndLock();
        }

        private void DisableErrorReport()
        {
            ErrorReportGroupBox.Visible = false;
            NotifyButton.Visible = false;
            // With the group box bottom at 298 and the details box bottom at 164, the offset is
            // 134, so the box grows 134 pixels and the form loses 134.
            int offset = ErrorReportGroupBox.Bottom - DetailsTextBox.Bottom;
            DetailsTextBox.Height += offset;
            this.Height -= offset;
            // Mono moves the OK button but does not shrink the box with the form, so the box is
            // ended above the button here.
            DetailsTextBox.Height = OkButton.Top - 6 - DetailsTextBox.Top;
        }

        private void DisableDetails()
        {
            // The label, the 3-pixel gap and the box all go: with defaults 88 + 3 + 13 removes 104
            // pixels from the form height.
            int height = DetailsTextBox.Height + 3 + DetailsLabel.Height;
            DetailsTextBox.Visible = false;
            DetailsLabel.Visible = false;
            this.Height -= height;
        }

        private void InitializeEmail()
        {
            string username = Context.Config.Username;
            if (!string.IsNullOrEmpty(username) && !username.Contains("@"))
            {
                if (Context.Config.IsGoogleAppsAccount)
                    username += "@" + Context.Config.GoogleAppsDomain;
                else
                    username += "@gmail.com";
            }
            EmailTextBox.Text = username;
        }

        /// <summary>
        /// Shared by every form; only DialogGateway.ShowDialog sets and clears it.
        /// </summary>
        private static bool _isShowingNow = false;
        
        private static bool IsShowingNow()
        {
            if (_isShowingNow)
                Trace.WriteLine("Error box supressed");
            return _isShowingNow;
        }

        private static void LoginError(Exception ex, LoginErrorPackage errorPackage, string caption)
        {
            if (IsShowingNow())
                return;
            var p = (LoginErrorPackage) errorPackage;
            // The label text comes from the package's stored message, not from ex; the details
            // start with the URL of the last HTTP log entry when any exist, then the exception
            // message and stack trace.
            string message = errorPackage.ExceptionMessage;
            string details = "";
            
            if(p.HttpLogs.Count > 0)
            {
                details += string.Format("URL: {0}", p.HttpLogs[p.HttpLogs.Count -1].Url);
                details += Environment.NewLine + Environment.NewLine;
            }

            details += ex.Message + Environment.NewLine + ex.StackTrace;

            ErrorForm f = new ErrorForm();
            f.Text = caption;
            // The details are filled below but this layout hides them, while the report group
            // stays visible because ErrorPackage is set.
            f.DisableDetails();
            f.ErrorTextLabel.Text = message;
            f.DetailsTextBox.Text = details;
            f.ErrorPackage = errorPackage;
            f.ShowDialogAndLock();
        }

        private void ShowDialogAndLock()
        {
            if (_dialogGateway == null)
                _dialogGateway = new DialogGateway();
            // Blocks until the modal dialog closes.
            _dialogGateway.ShowDialog(this);
            // A report still being sent shows its result on this form when it completes.
            if (!errorReportWorker.IsBusy)
                Dispose();
        }


        private void EnableDisable()
        {
            // Sending is allowed when no contact is requested, or when it is requested and an
            // email has been entered.
            ErrorReportButton.Enabled = (ContactMeCheckBox.Checked && EmailTextBox.Text.Length > 0) || !ContactMeCheckBox.Checked;
        }

        private void DetailsTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                DetailsTextBox.SelectAll();
            }
            // Copies the whole text, not just the current selection.
            if (e.Control && e.KeyCode == Keys.C)
            {
                Clipboard.SetText(DetailsTextBox.Text);
            }
        }

        private void ContactMeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EmailTextBox.Enabled = ContactMeCheckBox.Checked;
            EnableDisable();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on a worker thread using the fields ErrorReportButton_Click set before starting it;
        /// an exception from the post is not caught here and reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void errorReportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LicenseService.LicenseService client = LicenseChecker.GetClient();
            string data = ObjectStreamer.ObjectToString(ErrorPackage);
            string version = "TorsaRio " + Business.Context.GetAssemblyVersion();
            client.PostError(version, data, ErrorPackage.ExceptionMessage, ErrorPackage.Email, ErrorPackage.ContactMe);
            
        }

        /// <summary>
        /// Runs back on the UI thread, possibly after the form has closed, which is why
        /// ShowDialogAndLock defers disposal while the worker is busy.
        /// </summary>
        private void errorReportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;
            if (e.Error != null)
            {
                // The failure box is shown without an owner window, unlike the success box below.
                MessageBox.Show("Posting of error report failed: " + e.Error.Message, "Error posting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show(this, "Error report sent", "Send complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ErrorReportButton_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // Copies the user's choices into the package before the worker serializes it.
            ErrorPackage.Email = EmailTextBox.Text;
            ErrorPackage.ContactMe = ContactMeCheckBox.Checked;
            ErrorPackage.OutlookVersion = Context.GetOutlookVersionString();
            errorReportWorker.RunWorkerAsync();
        }

        private void Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(AccountsRecoveryUrl);
        }

        /// <summary>
        /// Both directions use the group box height, 128 pixels by default: expanding adds it to
        /// the form and lifts the notify button by it, collapsing reverses both.
        /// </summary>
        private void SetErrorReportBoxState(bool visible)
        {
            ErrorReportGroupBox.Visible = visible;
            int expandSize = ErrorReportGroupBox.Height;
            if (visible)
            {
                this.Height += ErrorReportGroupBox.Height;
                NotifyButton.Top -= expandSize;
            }
            else
            {
                NotifyButton.Top += expandSize;
                this.Height -= ErrorReportGroupBox.Height;
            }

        }

        private void NotifyButton_Collapsed(object sender, EventArgs e)
        {
            SetErrorReportBoxState(false);            
        }

        private void NotifyButton_Expanded(object sender, EventArgs e)
        {
            SetErrorReportBoxState(true);
        }

        private void EmailTextBox_TextChanged(object sender, EventArgs e)
        {
            EnableDisable();
        }


        /// <summary>
        /// Brackets the modal show with the static showing flag so that error dialogs requested
        /// meanwhile are suppressed, and clears the details selection first.
        /// </summary>
        public class DialogGateway
        {
            public virtual void ShowDialog(ErrorForm form)
            {
                _isShowingNow = true;
                form.DetailsTextBox.SelectionStart = 0;
                form.DetailsTextBox.SelectionLength = 0;
                form.ShowDialog();
                _isShowingNow = false;
            }
        }        
    }
}
