/*
 * Builds a fixed welcome dialog that lists the first setup steps and the trial length; its OK
 * button closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using FormsTest.Logic;

namespace FormsTest.Forms
{
    /// <summary>
    /// Shown once, on the first start: what TorsaRio does and the first steps in the settings.
    /// </summary>
    public class WelcomeForm : Form
    {
        public WelcomeForm()
        {
            Text = "Welcome to TorsaRio";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The 130-pixel label height holds the seven text lines, and the OK button sits below
            // the label at y 155.
            ClientSize = new Size(420, 190);
            // The last line takes its day count from TrialVersionHelper.TrialLengthDays, so with
            // the value 30 the text ends with "for 30 days."
            var label = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(396, 130),
                Text = "TorsaRio synchronizes your Outlook tasks with Google Tasks.\r\n\r\n"
                    + "1. Sign in to your Google account on the Credentials tab.\r\n"
                    + "2. Choose the Outlook task folder on the Preferences tab.\r\n"
                    + "3. Press Synchronize now.\r\n\r\n"
                    + string.Format("You can try TorsaRio for {0} days.", TrialVersionHelper.TrialLengthDays)
            };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 155) };
            Controls.Add(label);
            Controls.Add(okButton);
            // Enter presses OK, which closes the dialog when it is shown modally.
            AcceptButton = okButton;
        }
    }
}
