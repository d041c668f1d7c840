/*
 * Status strip that checks online for a newer version and shows the outcome. The constructor shows
 * a neutral "checking" state, and Load starts the asynchronous check outside the designer. The
 * callback then picks one of three states: fetch error, newer version available (links shown and
 * background tinted) or up to date. It also records HasLatestVersion and forwards the result to
 * VersionInfoReceived subscribers. The Download and What's new links hand off to VersionUpgrader.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FormsTest.Logic;

namespace FormsTest.UserControls
{
    public partial class VersionInfoUserControl : UserControl
    {
        private const string TextShouldUpgrade = "Latest version of TorsaRio is {0}";
        private const string TextCanUpgrade = "Latest version of TorsaRio is {0}";
        /// <summary>
        /// Tint used when the installed version is below the required minimum. ColorCanUpgrade,
        /// which matches the designer's label colour, is used when only a newer version exists.
        /// </summary>
        internal static Color ColorShouldUpgrade = Color.FromArgb(255, 185, 183);
        internal static Color ColorCanUpgrade = Color.FromArgb(250, 250, 222);

        /// <summary>
        /// Neutral background for the non-upgrade states, taken from SystemColors.Control in the
        /// constructor.
        /// </summary>
        private static Color StandardBackCol;

        public delegate void VersionChecEventHandler(VersionCheckResult result);

        public event VersionChecEventHandler VersionInfoReceived;

        /// <summary>
        /// Stays null until the callback decides, and also after a fetch error. It is false when
        /// the version is below the minimum or not the latest, and true otherwise.
        /// </summary>
        public bool? HasLatestVersion;

        public VersionInfoUserControl()
        {
            InitializeComponent();
            StandardBackCol = SystemColors.Control;
            SetInitialState();
            // The check starts on Load rather than in the constructor, once the "checking" text is
            // already showing.
            Load += VersionInfoUserControl_Load;
        }

        private void VersionInfoUserControl_Load(object sender, EventArgs e)
        {
            // Skips the network check while the control is hosted in the designer.
            if (!(DesignMode))
            {
                var versionService = new VersionChecker();
                versionService.CheckBegin(VersionChecker_Callback);
            }
        }

        public void VersionChecker_Callback(IAsyncResult result)
        {
            // The IAsyncResult handed back is itself the VersionCheckResult, so it is cast to read
            // the outcome.
            var cmi = (VersionCheckResult)result;

            var userControl = Business.Context.GetAssemblyVersion();

            bool hasMinimum = cmi.IsMinimumVersion(userControl);
            bool hasLatest = cmi.IsLatestVersion(userControl);

            // A failed fetch takes precedence over the version comparison and leaves
            // HasLatestVersion unchanged.
            if (!cmi.CompletedOk)
            {
                SetFetchError();
            }
            else if (!hasMinimum || !hasLatest)
            {
                // Failing either check counts as outdated. hasMinimum only chooses the tint, so a
                // version below the minimum gets ColorShouldUpgrade.
                SetNewerVersionExists(cmi.LatestVersion, hasMinimum);
                HasLatestVersion = false;
            }
            else
            {
                HasLatestVersion = true;
                SetVersionOk();
            }

            // Subscribers receive the raw result in every outcome, including a failed fetch.
            if (VersionInfoReceived != null)
            {
                VersionInfoReceived(cmi);
            }
        }

        public void SetVersionOk()
        {
            SetOkStyle();
            MainLabel.Text = "Your version of TorsaRio is up to date";
        }

        public void SetFetchError()
        {
            // An error uses the neutral style, so the links stay hidden.
            SetOkStyle();
            MainLabel.Text = "Error retrieving version information";
        }

        public void SetNewerVersionExists(string newVersion, bool hasMinimum)
        {
            SetUpgradeStyle();

            string text = TextShouldUpgrade;
            // ColorCanUpgrade is the default tint and is replaced only when the minimum version is
            // not met.
            Color col = ColorCanUpgrade;
            if (!hasMinimum)
            {
                text = TextShouldUpgrade;
                col = ColorShouldUpgrade;
            }

            MainLabel.Text = string.Format(text, newVersion);
            SetBackColor(col);
        }

        private void SetInitialState()
        {
            SetOkStyle();
            MainLabel.Text = "Checking for new version...";
        }

        private void SetOkStyle()
        {
            // The background goes back to neutral, undoing any tint from an earlier upgrade state.
            SetBackColor(StandardBackCol);
            DownloadLinkLabel.Visible = false;
            WhatsNewLinkLabel.Visible = false;
            MainLabel.ForeColor = SystemColors.ControlDarkDark;
            MainLabel.BorderStyle = BorderStyle.None;
        }

        private void SetUpgradeStyle()
        {
            DownloadLinkLabel.Visible = true;
            WhatsNewLinkLabel.Visible = true;
            // Mono neither moves hidden anchored links when the strip is resized nor stacks them
            // over the label once shown, so they are put against its right edge, over the label.
            WhatsNewLinkLabel.Left = Width - WhatsNewLinkLabel.Width - 11;
            // With the designer sizes, a Width of 446 and link widths of 63 and 55 give What's new
            // at 446 − 63 − 11 = 372 and Download at 372 − 55 − 6 = 311. These match the
            // designer's own positions.
            DownloadLinkLabel.Left = WhatsNewLinkLabel.Left - DownloadLinkLabel.Width - 6;
            // BeginInvoke queues this to run after the current call returns, and it needs the
            // control's handle to exist. Sending the label to the back of the z-order leaves the
            // links drawn above it.
            BeginInvoke(new MethodInvoker(delegate { MainLabel.BringToFront(); MainLabel.SendToBack(); }));
            MainLabel.ForeColor = SystemColors.ControlText;
            MainLabel.BorderStyle = BorderStyle.FixedSingle;
        }


        private void SetBackColor(Color color)
        {
            MainLabel.BackColor = color;
            // The links take the label's background so they blend into the strip.
            DownloadLinkLabel.BackColor = color;
            WhatsNewLinkLabel.BackColor = color;
        }

        private void DownloadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FormsTest.Logic.VersionUpgrader.DownloadLatest();
        }

        private void WhatsNewLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FormsTest.Logic.VersionUpgrader.ShowChangeLog();
        }


    }
}
