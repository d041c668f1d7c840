/*
 * Builds a fixed dialog saying that the trial has ended, with a link that opens the product's home
 * page and an OK button that closes it.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FormsTest.Logic;

namespace FormsTest.Forms
{
    /// <summary>
    /// Tells that the trial has expired and links to the home page, where a license key is bought.
    /// </summary>
    public class PurchaseTorsaRio : Form
    {
        public PurchaseTorsaRio()
        {
            Text = "TorsaRio trial expired";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 120);
            // The label has a fixed size, so a longer message would be cut off instead of
            // enlarging the form.
            var label = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(376, 40),
                Text = "The TorsaRio trial has expired, so synchronization is stopped. Buy a license key and enter it on the Credentials tab of the settings."
            };
            var link = new LinkLabel { Text = AddressBook.TorsaRioUrlHttp, Location = new Point(12, 58), AutoSize = true };
            // Process.Start with an http address opens it in the default browser, and the dialog
            // stays open.
            link.LinkClicked += (s, e) => Process.Start(AddressBook.TorsaRioUrlHttp);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(313, 87) };
            Controls.AddRange(new Control[] { label, link, okButton });
            // Enter presses OK, whose DialogResult closes the dialog when it is shown modally.
            AcceptButton = okButton;
        }
    }
}
