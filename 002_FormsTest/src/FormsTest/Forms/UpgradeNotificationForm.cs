/*
 * Dialog that offers an upgrade: Download asks VersionUpgrader to open the latest installer and
 * then closes, while Later only closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FormsTest.Logic;

namespace FormsTest.Forms
{
    public partial class UpgradeNotificationForm : Form
    {
        public UpgradeNotificationForm()
        {
            InitializeComponent();

            // The 32×32 picture box gets the system warning icon here, because the designer
            // assigns it no image.
            IconPictureBox.Image = SystemIcons.Warning.ToBitmap();
        }

        private void DownloadButton_Click(object sender, EventArgs e)
        {
            VersionUpgrader.DownloadLatest();
            Close();
        }

        private void LaterButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
