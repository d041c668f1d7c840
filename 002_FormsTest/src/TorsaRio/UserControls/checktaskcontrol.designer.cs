namespace TorsaRio.UserControls
{
	partial class CheckTaskControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckTaskControl));
			this.TextControl = new SuperLabel();
			this.CheckPictureBox = new System.Windows.Forms.PictureBox();
			this.FlashTimer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// TextControl
			// 
			this.TextControl.BackColor = System.Drawing.Color.Black;
			this.TextControl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.TextControl.ForeColor = System.Drawing.Color.White;
			this.TextControl.Location = new System.Drawing.Point(60, 7);
			this.TextControl.Name = "TextControl";
			this.TextControl.Size = new System.Drawing.Size(575, 58);
			this.TextControl.TabIndex = 0;
			this.TextControl.Text = "Some text here";
			this.TextControl.Visible = false;
			this.TextControl.TextChanged += new System.EventHandler(this.TextControl_TextChanged);
			this.TextControl.Validated += new System.EventHandler(this.TextControl_Validated);
			// 
			// CheckPictureBox
			// 
			this.CheckPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("CheckPictureBox.Image")));
			this.CheckPictureBox.Location = new System.Drawing.Point(0, 0);
			this.CheckPictureBox.Name = "CheckPictureBox";
			this.CheckPictureBox.Size = new System.Drawing.Size(64, 64);
			this.CheckPictureBox.DoubleClick += new System.EventHandler(this.CheckPictureBox_DoubleClick);
			this.CheckPictureBox.Click += new System.EventHandler(this.CheckPictureBox_Click);
			// 
			// FlashTimer
			// 
			this.FlashTimer.Interval = 20;
			this.FlashTimer.Tick += new System.EventHandler(this.FlashTimer_Tick);
			// 
			// CheckTaskControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.TextControl);
			this.Controls.Add(this.CheckPictureBox);
			this.Name = "CheckTaskControl";
			this.Size = new System.Drawing.Size(635, 64);
			this.ParentChanged += new System.EventHandler(this.CheckTaskControl_ParentChanged);
			this.Resize += new System.EventHandler(this.CheckTaskControl_Resize);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.PictureBox CheckPictureBox;
		private SuperLabel TextControl;
		private System.Windows.Forms.Timer FlashTimer;
	}
}
