namespace FormsTest.Forms
{
    partial class TaskEditor
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.DelListbutton = new System.Windows.Forms.Button();
            this.CreateListButton = new System.Windows.Forms.Button();
            this.ListNameTextBox = new System.Windows.Forms.TextBox();
            this.RenameListButton = new System.Windows.Forms.Button();
            this.TransactionalCheckBox = new System.Windows.Forms.CheckBox();
            this.CommitButton = new System.Windows.Forms.Button();
            this.MoveButton = new System.Windows.Forms.Button();
            this.MoveUpButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(559, 290);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(567, 316);
            this.tabControl1.TabIndex = 0;
            // 
            // DelListbutton
            // 
            this.DelListbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DelListbutton.Location = new System.Drawing.Point(16, 357);
            this.DelListbutton.Name = "DelListbutton";
            this.DelListbutton.Size = new System.Drawing.Size(75, 23);
            this.DelListbutton.TabIndex = 1;
            this.DelListbutton.Text = "Delete List";
            this.DelListbutton.UseVisualStyleBackColor = true;
            this.DelListbutton.Click += new System.EventHandler(this.DelListbutton_Click);
            // 
            // CreateListButton
            // 
            this.CreateListButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CreateListButton.Location = new System.Drawing.Point(102, 357);
            this.CreateListButton.Name = "CreateListButton";
            this.CreateListButton.Size = new System.Drawing.Size(75, 23);
            this.CreateListButton.TabIndex = 2;
            this.CreateListButton.Text = "Create List";
            this.CreateListButton.UseVisualStyleBackColor = true;
            this.CreateListButton.Click += new System.EventHandler(this.CreateListButton_Click);
            // 
            // ListNameTextBox
            // 
            this.ListNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ListNameTextBox.Location = new System.Drawing.Point(285, 359);
            this.ListNameTextBox.Name = "ListNameTextBox";
            this.ListNameTextBox.Size = new System.Drawing.Size(290, 20);
            this.ListNameTextBox.TabIndex = 3;
            // 
            // RenameListButton
            // 
            this.RenameListButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RenameListButton.Location = new System.Drawing.Point(187, 357);
            this.RenameListButton.Name = "RenameListButton";
            this.RenameListButton.Size = new System.Drawing.Size(75, 23);
            this.RenameListButton.TabIndex = 4;
            this.RenameListButton.Text = "Rename";
            this.RenameListButton.UseVisualStyleBackColor = true;
            this.RenameListButton.Click += new System.EventHandler(this.RenameListButton_Click);
            // 
            // TransactionalCheckBox
            // 
            this.TransactionalCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TransactionalCheckBox.AutoSize = true;
            this.TransactionalCheckBox.Location = new System.Drawing.Point(16, 335);
            this.TransactionalCheckBox.Name = "TransactionalCheckBox";
            this.TransactionalCheckBox.Size = new System.Drawing.Size(90, 17);
            this.TransactionalCheckBox.TabIndex = 5;
            this.TransactionalCheckBox.Text = "Transactional";
            this.TransactionalCheckBox.UseVisualStyleBackColor = true;
            this.TransactionalCheckBox.CheckedChanged += new System.EventHandler(this.TransactionalCheckBox_CheckedChanged);
            // 
            // CommitButton
            // 
            this.CommitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CommitButton.Location = new System.Drawing.Point(102, 330);
            this.CommitButton.Name = "CommitButton";
            this.CommitButton.Size = new System.Drawing.Size(75, 23);
            this.CommitButton.TabIndex = 6;
            this.CommitButton.Text = "Commit";
            this.CommitButton.UseVisualStyleBackColor = true;
            this.CommitButton.Click += new System.EventHandler(this.CommitButton_Click);
            // 
            // MoveButton
            // 
            this.MoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MoveButton.Location = new System.Drawing.Point(187, 330);
            this.MoveButton.Margin = new System.Windows.Forms.Padding(2);
            this.MoveButton.Name = "MoveButton";
            this.MoveButton.Size = new System.Drawing.Size(75, 22);
            this.MoveButton.TabIndex = 7;
            this.MoveButton.Text = "Move";
            this.MoveButton.UseVisualStyleBackColor = true;
            this.MoveButton.Click += new System.EventHandler(this.MoveButton_Click);
            // 
            // MoveUpButton
            // 
            this.MoveUpButton.Location = new System.Drawing.Point(267, 329);
            this.MoveUpButton.Name = "MoveUpButton";
            this.MoveUpButton.Size = new System.Drawing.Size(93, 23);
            this.MoveUpButton.TabIndex = 8;
            this.MoveUpButton.Text = "MoveTaskUp";
            this.MoveUpButton.UseVisualStyleBackColor = true;
            this.MoveUpButton.Click += new System.EventHandler(this.MoveUpButton_Click);
            // 
            // TaskEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(591, 390);
            this.Controls.Add(this.MoveUpButton);
            this.Controls.Add(this.MoveButton);
            this.Controls.Add(this.CommitButton);
            this.Controls.Add(this.TransactionalCheckBox);
            this.Controls.Add(this.RenameListButton);
            this.Controls.Add(this.ListNameTextBox);
            this.Controls.Add(this.CreateListButton);
            this.Controls.Add(this.DelListbutton);
            this.Controls.Add(this.tabControl1);
            this.Name = "TaskEditor";
            this.Text = "TaskEditor";
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button DelListbutton;
        private System.Windows.Forms.Button CreateListButton;
        private System.Windows.Forms.TextBox ListNameTextBox;
        private System.Windows.Forms.Button RenameListButton;
        private System.Windows.Forms.CheckBox TransactionalCheckBox;
        private System.Windows.Forms.Button CommitButton;
        private System.Windows.Forms.Button MoveButton;
        private System.Windows.Forms.Button MoveUpButton;
    }
}
