namespace FormsTest.UserControls
{
    partial class VersionInfoUserControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.WhatsNewLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DownloadLinkLabel = new System.Windows.Forms.LinkLabel();
            this.MainLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // WhatsNewLinkLabel
            // 
            this.WhatsNewLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.WhatsNewLinkLabel.AutoSize = true;
            this.WhatsNewLinkLabel.Location = new System.Drawing.Point(372, 6);
            this.WhatsNewLinkLabel.Name = "WhatsNewLinkLabel";
            this.WhatsNewLinkLabel.Size = new System.Drawing.Size(63, 13);
            this.WhatsNewLinkLabel.TabIndex = 1;
            this.WhatsNewLinkLabel.TabStop = true;
            this.WhatsNewLinkLabel.Text = "What\'s new";
            this.WhatsNewLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WhatsNewLinkLabel_LinkClicked);
            // 
            // DownloadLinkLabel
            // 
            this.DownloadLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DownloadLinkLabel.AutoSize = true;
            this.DownloadLinkLabel.Location = new System.Drawing.Point(311, 6);
            this.DownloadLinkLabel.Name = "DownloadLinkLabel";
            this.DownloadLinkLabel.Size = new System.Drawing.Size(55, 13);
            this.DownloadLinkLabel.TabIndex = 2;
            this.DownloadLinkLabel.TabStop = true;
            this.DownloadLinkLabel.Text = "Download";
            this.DownloadLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.DownloadLinkLabel_LinkClicked);
            // 
            // MainLabel
            // 
            this.MainLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(222)))));
            this.MainLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MainLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainLabel.Location = new System.Drawing.Point(0, 0);
            this.MainLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.MainLabel.Name = "MainLabel";
            this.MainLabel.Size = new System.Drawing.Size(446, 24);
            this.MainLabel.TabIndex = 3;
            this.MainLabel.Text = "You should upgrade TorsaRio. Latest version is {0}";
            this.MainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // VersionInfoUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DownloadLinkLabel);
            this.Controls.Add(this.WhatsNewLinkLabel);
            this.Controls.Add(this.MainLabel);
            this.Name = "VersionInfoUserControl";
            this.Size = new System.Drawing.Size(446, 24);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel WhatsNewLinkLabel;
        private System.Windows.Forms.LinkLabel DownloadLinkLabel;
        private System.Windows.Forms.Label MainLabel;
    }
}
