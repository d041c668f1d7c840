namespace TorsaRio
{
  using System.Windows.Forms;
  using System.Drawing;
  using TorsaRio.UserControls;
  using Microsoft.WindowsCE.Forms;

  public partial class AuthForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.MainMenu mainMenu1;
    private TextBox UsernameTextBox;
    private Label label1;
    private Label label2;
    private TextBox PasswordTextBox;
    private ShadedButton AuthButton;
    private MenuItem AuthMenuButton;
    private MenuItem CancelMenuButton;
    private InputPanel keyboard;
    private CheckBox AppsCheckBox;
    private Label AppsLabel;
    private TextBox AppsDomainTextBox;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.AuthMenuButton = new System.Windows.Forms.MenuItem();
      this.CancelMenuButton = new System.Windows.Forms.MenuItem();
      this.UsernameTextBox = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.PasswordTextBox = new System.Windows.Forms.TextBox();
      this.AuthButton = new ShadedButton();
      this.keyboard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
      this.AppsCheckBox = new System.Windows.Forms.CheckBox();
      this.AppsLabel = new System.Windows.Forms.Label();
      this.AppsDomainTextBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.AuthMenuButton);
      this.mainMenu1.MenuItems.Add(this.CancelMenuButton);
      // 
      // AuthMenuButton
      // 
      this.AuthMenuButton.Text = "Authenticate";
      this.AuthMenuButton.Click += new System.EventHandler(this.menuItem1_Click);
      // 
      // CancelMenuButton
      // 
      this.CancelMenuButton.Text = "Cancel";
      this.CancelMenuButton.Click += new System.EventHandler(this.menuItem2_Click);
      // 
      // UsernameTextBox
      // 
      this.UsernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.UsernameTextBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.UsernameTextBox.Location = new System.Drawing.Point(34, 74);
      this.UsernameTextBox.Name = "UsernameTextBox";
      this.UsernameTextBox.Size = new System.Drawing.Size(414, 58);
      this.UsernameTextBox.TabIndex = 0;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(6, 28);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(200, 40);
      this.label1.Text = "Username:";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(6, 138);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(200, 40);
      this.label2.Text = "Password:";
      // 
      // PasswordTextBox
      // 
      this.PasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.PasswordTextBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.PasswordTextBox.Location = new System.Drawing.Point(34, 184);
      this.PasswordTextBox.Name = "PasswordTextBox";
      this.PasswordTextBox.PasswordChar = '*';
      this.PasswordTextBox.Size = new System.Drawing.Size(414, 58);
      this.PasswordTextBox.TabIndex = 3;
      // 
      // AuthButton
      // 
      this.AuthButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.AuthButton.Location = new System.Drawing.Point(94, 430);
      this.AuthButton.Name = "AuthButton";
      this.AuthButton.Size = new System.Drawing.Size(294, 67);
      this.AuthButton.TabIndex = 4;
      this.AuthButton.TextCopy = "Authenticate";
      this.AuthButton.Click += new System.EventHandler(this.AuthButton_Click);
      // 
      // AppsCheckBox
      // 
      this.AppsCheckBox.Location = new System.Drawing.Point(34, 250);
      this.AppsCheckBox.Name = "AppsCheckBox";
      this.AppsCheckBox.Size = new System.Drawing.Size(414, 40);
      this.AppsCheckBox.TabIndex = 8;
      this.AppsCheckBox.Text = " Google Apps account";
      this.AppsCheckBox.CheckStateChanged += AppsCheckBox_CheckStateChanged;
      // 
      // AppsLabel
      // 
      this.AppsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.AppsLabel.Location = new System.Drawing.Point(6, 304);
      this.AppsLabel.Name = "AppsLabel";
      this.AppsLabel.Size = new System.Drawing.Size(470, 40);
      this.AppsLabel.Text = "Google Apps Domain Name:";
      // 
      // AppsDomainTextBox
      // 
      this.AppsDomainTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.AppsDomainTextBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.AppsDomainTextBox.Location = new System.Drawing.Point(34, 347);
      this.AppsDomainTextBox.Name = "AppsDomainTextBox";
      this.AppsDomainTextBox.Size = new System.Drawing.Size(414, 58);
      this.AppsDomainTextBox.Enabled = false;
      this.AppsDomainTextBox.TabIndex = 12;
      //
      // AuthForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
      this.ClientSize = new System.Drawing.Size(480, 536);
      this.ControlBox = false;
      this.Controls.Add(this.AppsLabel);
      this.Controls.Add(this.AppsDomainTextBox);
      this.Controls.Add(this.AppsCheckBox);
      this.Controls.Add(this.AuthButton);
      this.Controls.Add(this.PasswordTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.UsernameTextBox);
      this.Location = new System.Drawing.Point(0, 52);
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "AuthForm";
      this.Text = "Google Accounts Login";
      this.TopMost = true;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
