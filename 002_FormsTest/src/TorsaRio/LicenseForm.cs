/*
 * Shows the license text, with each [AppName] placeholder in it and in the title replaced by the
 * context's application name, and closes with DialogResult OK from the accept menu item or Cancel
 * from the cancel item.
 */
using System;
using System.Windows.Forms;

namespace TorsaRio
{
    public partial class LicenseForm : Form
    {
        public LicenseForm()
        {
            InitializeComponent();
            this.LicenseTextBox.Text = TorsaRio.Properties.Resources.license.Replace("[AppName]", Business.Context.AppName);
            this.Text = this.Text.Replace("[AppName]", Business.Context.AppName); 

        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
