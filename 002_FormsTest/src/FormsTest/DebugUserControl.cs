/*
 * A debug panel with a multi-line output box and a button that saves the most recent login error
 * as an XML report. SetLoginException stores the error package and copies the output box text into
 * it. The save button then serializes that stored package to a file the user picks. Ctrl+L in the
 * output box sets shared Context values that relate to the license check.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Business.Entities;
using System.Xml.Serialization;
using System.IO;
using Business;

namespace FormsTest
{
    public class DebugUserControl : UserControl
    {
        /// <summary>
        /// Stays null until SetLoginException runs. While it is null, the save button only shows an
        /// informational message.
        /// </summary>
        private LoginErrorPackage _lastError;

        public DebugUserControl()
        {
            InitializeComponent();
            OutputTextBox.KeyDown += new KeyEventHandler(OutputTextBox_KeyDown);
        }

        public TextBox TheTextBox
        {
            get { return OutputTextBox; }
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            SaveLastError();
        }

        private void OutputTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Expedite license check on ctrl+L
            if (e.KeyCode == Keys.L && e.Control)
            {
                Context.ShowLicenseTrace = true;
                // The last check time is set a week back rather than cleared. For example,
                // pressing the keys at noon stores noon of the day seven days earlier.
                Context.Config.LastLicenseCheck = DateTime.Now.AddDays(-7);
            }
        }

        /// <summary>
        /// Sets the LoginException which is saved on error saving
        /// </summary>
        public void SetLoginException(LoginErrorPackage ep)
        {
            _lastError = ep;
            // The text is copied at this moment, so output added to the box after this call is not
            // part of the saved report.
            ep.OutputLog = OutputTextBox.Text;
        }

        private void SaveLastError()
        {
            if (_lastError == null)
            {
                MessageBox.Show("No serious error has occured", "Error reporting", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SaveFile.FileName = "ErrorReport.xml";
            // Nothing is written unless the dialog returns OK, so cancelling the save dialog
            // leaves no file.
            DialogResult res = SaveFile.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                try
                {
                    // File.Create replaces any existing file with the chosen name. A failure while
                    // creating the file or serializing the package is shown in a message box and
                    // is not rethrown.
                    using (FileStream fs = File.Create(SaveFile.FileName))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(LoginErrorPackage));
                        serializer.Serialize(fs, _lastError);
                        fs.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error saving file");
                }
            }
        }

        #region Designer Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OutputTextBox = new System.Windows.Forms.TextBox();
            this.SendButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SaveFile = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // OutputTextBox
            // 
            this.OutputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.OutputTextBox.Location = new System.Drawing.Point(3, 21);
            this.OutputTextBox.Multiline = true;
            this.OutputTextBox.Name = "OutputTextBox";
            this.OutputTextBox.Size = new System.Drawing.Size(144, 97);
            this.OutputTextBox.TabIndex = 0;
            // 
            // SendButton
            // 
            this.SendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SendButton.Location = new System.Drawing.Point(3, 124);
            this.SendButton.Name = "SendButton";
            this.SendButton.Size = new System.Drawing.Size(122, 23);
            this.SendButton.TabIndex = 1;
            this.SendButton.Text = "Save error report";
            this.SendButton.UseVisualStyleBackColor = true;
            this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Debug information:";
            // 
            // DebugUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SendButton);
            this.Controls.Add(this.OutputTextBox);
            this.Name = "DebugUserControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox OutputTextBox;
        private System.Windows.Forms.Button SendButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SaveFileDialog SaveFile;

        #endregion
    }
}
