using System.Drawing;
using System.Windows.Forms;
using Business.Logic;

namespace FormsTest.Forms
{
    /// <summary>
    /// Asks for the authorization code Google shows after sign-in in the browser.
    /// </summary>
    public class EnterAuthCodeForm : Form
    {
        private readonly OAuthLogin _login;
        private readonly TextBox CodeTextBox;

        public EnterAuthCodeForm(OAuthLogin login)
        {
            _login = login;
            Text = "Google Authentication";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 100);
            var label = new Label { Text = "Enter the code Google showed after you signed in:", Location = new Point(12, 12), AutoSize = true };
            CodeTextBox = new TextBox { Location = new Point(12, 34), Width = 336 };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 66) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 66) };
            Controls.AddRange(new Control[] { label, CodeTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// On OK the code is processed after the dialog closes, so a refused code reaches the
        /// caller as an exception.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            DialogResult result = base.ShowDialog();
            if (result == DialogResult.OK)
            {
                _login.ProcessManualToken(CodeTextBox.Text.Trim());
            }
            return result;
        }
    }
}
