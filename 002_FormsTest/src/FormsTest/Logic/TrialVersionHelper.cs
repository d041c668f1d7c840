using System;
using System.Windows.Forms;
using FormsTest.Forms;

namespace FormsTest.Logic
{
    /// <summary>
    /// The days of the nag shown in the trial, saved with the config.
    /// </summary>
    public class TrialNagHistory
    {
        public DateTime LastNagDate { get; set; }
    }

    /// <summary>
    /// Trial period counted from the install date (Config.InstalledDate). The last day of the
    /// trial has 0 days left; after it the count goes negative and the trial is expired.
    /// </summary>
    public class TrialVersionHelper
    {
        /// <summary>Length of the trial in days.</summary>
        public const int TrialLengthDays = 30;
        /// <summary>The nag is shown once a day from this many days left.</summary>
        public const int NagFromDaysLeft = 7;

        private readonly Config _config;

        public TrialVersionHelper(Config config)
        {
            _config = config;
        }

        public int GetDaysLeftOfTrial()
        {
            return TrialLengthDays - (DateTime.Today - _config.InstalledDate.Date).Days;
        }

        public bool IsExpired(int daysLeft)
        {
            return daysLeft < 0;
        }

        public bool ShallNag(int daysLeft)
        {
            return daysLeft <= NagFromDaysLeft && _config.TrialNagHistory.LastNagDate.Date != DateTime.Today;
        }

        public void ShowNagForm(int daysLeft)
        {
            _config.TrialNagHistory.LastNagDate = DateTime.Today;
            _config.Save();
            MessageBox.Show(string.Format("{0} days left of the TorsaRio trial. Enter a license key on the Credentials tab of the settings to keep synchronizing after the trial.", daysLeft),
                "TorsaRio trial", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The trial is over: synchronization stops and the purchase form tells why.
        /// </summary>
        public void EndTrialMode()
        {
            CommonDialogs.ShowTrialExpiredForm();
        }

        public void SaveInstalledDate()
        {
            _config.InstalledDate = DateTime.Today;
            _config.Save();
        }
    }
}
