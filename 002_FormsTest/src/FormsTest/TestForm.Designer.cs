namespace FormsTest
{
    partial class TestForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button LoginButton;
        private System.Windows.Forms.TextBox OutputTextBox;
        private System.Windows.Forms.TextBox UsernameTextBox;
        private System.Windows.Forms.TextBox PasswordTextBox;
        private System.Windows.Forms.Button TestButton;
        private System.Windows.Forms.Button JsonButton;
        private System.Windows.Forms.Button JsonIndexButton;
        private System.Windows.Forms.Button GetListButton;
        private System.Windows.Forms.Button SyncButton;
        private System.Windows.Forms.Button GuidButton;
        private System.Windows.Forms.Button MainButton;
        private System.Windows.Forms.Button CalendarButton;
        private System.Windows.Forms.Button WebServiceButton;
        private System.Windows.Forms.Button WebServiceLocalButton;
        private System.Windows.Forms.Button DecodeButton;
        private System.Windows.Forms.Button ReproduceButton;
        private System.Windows.Forms.Button ErrorTestButton;
        private System.Windows.Forms.Button CopyTasksToOutlookButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LoginButton = new System.Windows.Forms.Button();
            this.OutputTextBox = new System.Windows.Forms.TextBox();
            this.UsernameTextBox = new System.Windows.Forms.TextBox();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.TestButton = new System.Windows.Forms.Button();
            this.JsonButton = new System.Windows.Forms.Button();
            this.JsonIndexButton = new System.Windows.Forms.Button();
            this.GetListButton = new System.Windows.Forms.Button();
            this.SyncButton = new System.Windows.Forms.Button();
            this.GuidButton = new System.Windows.Forms.Button();
            this.MainButton = new System.Windows.Forms.Button();
            this.CalendarButton = new System.Windows.Forms.Button();
            this.WebServiceButton = new System.Windows.Forms.Button();
            this.WebServiceLocalButton = new System.Windows.Forms.Button();
            this.DecodeButton = new System.Windows.Forms.Button();
            this.ReproduceButton = new System.Windows.Forms.Button();
            this.ErrorTestButton = new System.Windows.Forms.Button();
            this.CopyTasksToOutlookButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LoginButton
            // 
            this.LoginButton.Location = new System.Drawing.Point(16, 15);
            this.LoginButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.LoginButton.Name = "LoginButton";
            this.LoginButton.Size = new System.Drawing.Size(124, 28);
            this.LoginButton.TabIndex = 0;
            this.LoginButton.Text = "&Login";
            this.LoginButton.UseVisualStyleBackColor = true;
            this.LoginButton.Click += new System.EventHandler(this.LoginButton_Click);
            // 
            // OutputTextBox
            // 
            this.OutputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.OutputTextBox.Location = new System.Drawing.Point(16, 192);
            this.OutputTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.OutputTextBox.Multiline = true;
            this.OutputTextBox.Name = "OutputTextBox";
            this.OutputTextBox.Size = new System.Drawing.Size(527, 253);
            this.OutputTextBox.TabIndex = 1;
            // 
            // UsernameTextBox
            // 
            this.UsernameTextBox.Location = new System.Drawing.Point(163, 17);
            this.UsernameTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.UsernameTextBox.Name = "UsernameTextBox";
            this.UsernameTextBox.Size = new System.Drawing.Size(132, 22);
            this.UsernameTextBox.TabIndex = 2;
            this.UsernameTextBox.Text = "USERNAME_PLACEHOLDER";
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(163, 49);
            this.PasswordTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.Size = new System.Drawing.Size(132, 22);
            this.PasswordTextBox.TabIndex = 3;
            this.PasswordTextBox.Text = "PASSWORD_PLACEHOLDER";
            // 
            // TestButton
            // 
            this.TestButton.Location = new System.Drawing.Point(325, 15);
            this.TestButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.TestButton.Name = "TestButton";
            this.TestButton.Size = new System.Drawing.Size(100, 28);
            this.TestButton.TabIndex = 5;
            this.TestButton.Text = "OutlookGet";
            this.TestButton.UseVisualStyleBackColor = true;
            this.TestButton.Click += new System.EventHandler(this.TestButton_Click);
            // 
            // JsonButton
            // 
            this.JsonButton.Location = new System.Drawing.Point(325, 50);
            this.JsonButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.JsonButton.Name = "JsonButton";
            this.JsonButton.Size = new System.Drawing.Size(100, 28);
            this.JsonButton.TabIndex = 6;
            this.JsonButton.Text = "Json";
            this.JsonButton.UseVisualStyleBackColor = true;
            this.JsonButton.Click += new System.EventHandler(this.JsonButton_Click);
            // 
            // JsonIndexButton
            // 
            this.JsonIndexButton.Location = new System.Drawing.Point(447, 50);
            this.JsonIndexButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.JsonIndexButton.Name = "JsonIndexButton";
            this.JsonIndexButton.Size = new System.Drawing.Size(100, 28);
            this.JsonIndexButton.TabIndex = 7;
            this.JsonIndexButton.Text = "JsonIndex";
            this.JsonIndexButton.UseVisualStyleBackColor = true;
            this.JsonIndexButton.Click += new System.EventHandler(this.JsonIndexButton_Click);
            // 
            // GetListButton
            // 
            this.GetListButton.Location = new System.Drawing.Point(447, 14);
            this.GetListButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.GetListButton.Name = "GetListButton";
            this.GetListButton.Size = new System.Drawing.Size(100, 28);
            this.GetListButton.TabIndex = 10;
            this.GetListButton.Text = "Get List";
            this.GetListButton.UseVisualStyleBackColor = true;
            this.GetListButton.Click += new System.EventHandler(this.GetListButton_Click);
            // 
            // SyncButton
            // 
            this.SyncButton.Location = new System.Drawing.Point(16, 156);
            this.SyncButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.SyncButton.Name = "SyncButton";
            this.SyncButton.Size = new System.Drawing.Size(531, 28);
            this.SyncButton.TabIndex = 11;
            this.SyncButton.Text = "SYNC!";
            this.SyncButton.UseVisualStyleBackColor = true;
            this.SyncButton.Click += new System.EventHandler(this.SyncButton_Click);
            // 
            // GuidButton
            // 
            this.GuidButton.Location = new System.Drawing.Point(16, 50);
            this.GuidButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.GuidButton.Name = "GuidButton";
            this.GuidButton.Size = new System.Drawing.Size(124, 28);
            this.GuidButton.TabIndex = 12;
            this.GuidButton.Text = "G&uid";
            this.GuidButton.UseVisualStyleBackColor = true;
            this.GuidButton.Click += new System.EventHandler(this.GuidButton_Click);
            // 
            // MainButton
            // 
            this.MainButton.Location = new System.Drawing.Point(16, 86);
            this.MainButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MainButton.Name = "MainButton";
            this.MainButton.Size = new System.Drawing.Size(124, 28);
            this.MainButton.TabIndex = 13;
            this.MainButton.Text = "Main";
            this.MainButton.UseVisualStyleBackColor = true;
            this.MainButton.Click += new System.EventHandler(this.MainButton_Click);
            // 
            // CalendarButton
            // 
            this.CalendarButton.Location = new System.Drawing.Point(163, 86);
            this.CalendarButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.CalendarButton.Name = "CalendarButton";
            this.CalendarButton.Size = new System.Drawing.Size(80, 28);
            this.CalendarButton.TabIndex = 14;
            this.CalendarButton.Text = "Calendar";
            this.CalendarButton.UseVisualStyleBackColor = true;
            this.CalendarButton.Click += new System.EventHandler(this.CalendarButton_Click);
            // 
            // WebServiceButton
            // 
            this.WebServiceButton.Location = new System.Drawing.Point(447, 85);
            this.WebServiceButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.WebServiceButton.Name = "WebServiceButton";
            this.WebServiceButton.Size = new System.Drawing.Size(100, 28);
            this.WebServiceButton.TabIndex = 15;
            this.WebServiceButton.Text = "WSClient";
            this.WebServiceButton.UseVisualStyleBackColor = true;
            this.WebServiceButton.Click += new System.EventHandler(this.WebServiceButton_Click);
            // 
            // WebServiceLocalButton
            // 
            this.WebServiceLocalButton.Location = new System.Drawing.Point(325, 86);
            this.WebServiceLocalButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.WebServiceLocalButton.Name = "WebServiceLocalButton";
            this.WebServiceLocalButton.Size = new System.Drawing.Size(100, 28);
            this.WebServiceLocalButton.TabIndex = 16;
            this.WebServiceLocalButton.Text = "WS Local";
            this.WebServiceLocalButton.UseVisualStyleBackColor = true;
            this.WebServiceLocalButton.Click += new System.EventHandler(this.WebServiceLocalButton_Click);
            // 
            // DecodeButton
            // 
            this.DecodeButton.Location = new System.Drawing.Point(243, 86);
            this.DecodeButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.DecodeButton.Name = "DecodeButton";
            this.DecodeButton.Size = new System.Drawing.Size(80, 28);
            this.DecodeButton.TabIndex = 17;
            this.DecodeButton.Text = "Decode";
            this.DecodeButton.UseVisualStyleBackColor = true;
            this.DecodeButton.Click += new System.EventHandler(this.DecodeButton_Click);
            // 
            // ReproduceButton
            // 
            this.ReproduceButton.Location = new System.Drawing.Point(17, 123);
            this.ReproduceButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ReproduceButton.Name = "ReproduceButton";
            this.ReproduceButton.Size = new System.Drawing.Size(160, 28);
            this.ReproduceButton.TabIndex = 18;
            this.ReproduceButton.Text = "Reproduce sync";
            this.ReproduceButton.UseVisualStyleBackColor = true;
            this.ReproduceButton.Click += new System.EventHandler(this.ReproduceButton_Click);
            // 
            // ErrorTestButton
            // 
            this.ErrorTestButton.Location = new System.Drawing.Point(179, 123);
            this.ErrorTestButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ErrorTestButton.Name = "ErrorTestButton";
            this.ErrorTestButton.Size = new System.Drawing.Size(216, 28);
            this.ErrorTestButton.TabIndex = 19;
            this.ErrorTestButton.Text = "ErrorTest";
            this.ErrorTestButton.UseVisualStyleBackColor = true;
            this.ErrorTestButton.Click += new System.EventHandler(this.ErrorTestButton_Click);
            // 
            // CopyTasksToOutlookButton
            // 
            this.CopyTasksToOutlookButton.Location = new System.Drawing.Point(403, 121);
            this.CopyTasksToOutlookButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.CopyTasksToOutlookButton.Name = "CopyTasksToOutlookButton";
            this.CopyTasksToOutlookButton.Size = new System.Drawing.Size(144, 28);
            this.CopyTasksToOutlookButton.TabIndex = 20;
            this.CopyTasksToOutlookButton.Text = "XmlToOutlook";
            this.CopyTasksToOutlookButton.UseVisualStyleBackColor = true;
            this.CopyTasksToOutlookButton.Click += new System.EventHandler(this.CopyTasksToOutlookButton_Click);
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 466);
            this.Controls.Add(this.CopyTasksToOutlookButton);
            this.Controls.Add(this.ErrorTestButton);
            this.Controls.Add(this.ReproduceButton);
            this.Controls.Add(this.DecodeButton);
            this.Controls.Add(this.WebServiceLocalButton);
            this.Controls.Add(this.WebServiceButton);
            this.Controls.Add(this.CalendarButton);
            this.Controls.Add(this.MainButton);
            this.Controls.Add(this.GuidButton);
            this.Controls.Add(this.SyncButton);
            this.Controls.Add(this.GetListButton);
            this.Controls.Add(this.JsonIndexButton);
            this.Controls.Add(this.JsonButton);
            this.Controls.Add(this.TestButton);
            this.Controls.Add(this.PasswordTextBox);
            this.Controls.Add(this.UsernameTextBox);
            this.Controls.Add(this.OutputTextBox);
            this.Controls.Add(this.LoginButton);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "TestForm";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
