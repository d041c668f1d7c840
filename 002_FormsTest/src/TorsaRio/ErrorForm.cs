/*
 * Shows an error as a borderless, topmost dialog with a caption and a read-only details box, and
 * can send the attached ErrorPackage as a report. ShowDialog(Exception) sends connection failures
 * to a plain message box and shows everything else in this form with its stack trace. A worker
 * thread does the sending and records _sendOk or _sendEx. It then invokes SendReport_Complete on
 * the UI thread, which reports the result and closes the form on success.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorsaRio.LicenseServer;
using sys = System.Diagnostics;
using System.Threading;
using sc = System.Collections;
using txt = System.Text;
using t = System.Net;
using io = System.IO;
using Business;
using Business.Entities;
using Business.Logic;
using System.Diagnostics;

namespace TorsaRio
{
	public class ErrorForm : System.Windows.Forms.Form 
	{
		private ErrorPackage _errorPackage;
		private Exception _sendEx;
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private Button OkButton;
		private Button ErrorReportButton;
		private TextBox DetailsTextBox;
		private Label CaptionLabel;
		private bool _sendOk = false;
		private Label SendingLabel;

		public ErrorForm(ErrorPackage errorPackage)
		{
			InitializeComponent();
			_errorPackage = errorPackage;
			// Without a package there is nothing to serialize, so the report button is hidden.
			ErrorReportButton.Visible = _errorPackage != null;
		}

		public void ShowDialog(string text, string caption)
		{
			// Centers the form on the primary screen before the blocking ShowDialog call, so a
			// form 400 wide on an 800-wide screen gets Left 200.
			var b = Screen.PrimaryScreen.Bounds;
			Left = (b.Width - Width)/2;
			Top = (b.Height - Height)/2;
			DetailsTextBox.Text = text;
			CaptionLabel.Text = caption;
			ShowDialog();
		}

		public void ShowDialog(Exception ex)
		{
			var text = "";
			var caption = "Communication error";
			// When the message mentions a failed name lookup or connection, the user gets a short
			// message box instead, and this call never shows the form.
			if (ex.Message.Contains("remote name") || ex.Message.Contains("not establish connection"))
			{
				text = ex.Message + Environment.NewLine + "Please check your internet connection.";
				MessageBox.Show(text, caption,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			text = ex.Message + Environment.NewLine + Environment.NewLine + "Stack trace:" + Environment.NewLine + ex.StackTrace;

			var b = Screen.PrimaryScreen.Bounds;
			Left = (b.Width - Width)/2;
			Top = (b.Height - Height)/2;
			DetailsTextBox.Text = text;
			CaptionLabel.Text = caption;
			ShowDialog();
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ErrorReportButton_Click(object sender, EventArgs e)
		{
			SendReportAsync();
		}
		private void SendReportAsync()
		{
			var dr = MessageBox.Show("This will send an error report with debug information to Caltania Nettutvikling. The report is anonymous and does not contain any information revealing your credentials.", "Confirm submission", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			if (dr != DialogResult.OK) return;
			// Sending on a separate thread keeps the dialog responsive. The label stays visible
			// while the worker runs and SendReport_Complete hides it again.
			var t = new Thread(SendReport);
			t.Start();
			SendingLabel.Visible = true;

		}

		/// <summary>
		/// Runs on the UI thread after the worker finishes. On failure the form stays open, so the
		/// user can retry or press OK.
		/// </summary>
		private void SendReport_Complete()
		{
			SendingLabel.Visible = false;
			if (_sendOk)
			{
				MessageBox.Show("Submission of error report complete.", "Done");
				Close();
				return;
			}
			MessageBox.Show("Error sending error report. (Ironic, huh?).\r\n" + _sendEx.Message, "Error");
		}

		private void SendReport()
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				var errorDataString = GetErrorDataString();
				var ls = new LicenseService();
				var ver = Context.GetAssemblyVersion();
				// Posts the serialized package with a product label built from the assembly
				// version.
				ls.PostError("TorsaRio mobile " + ver, errorDataString);
				_sendOk = true;
			}
			catch (Exception ex)
			{
				_sendEx = ex;
			}
			// Completion touches controls, so it is marshalled to the UI thread. A dialog closed
			// meanwhile has nothing left to update.
			try
			{
				Invoke(new ThreadStart(SendReport_Complete));
			}
			catch (InvalidOperationException)
			{
			}
			Cursor.Current = Cursors.Default;
		}

		private string GetErrorDataString()
		{
			string s = ObjectStreamer.ObjectToString(_errorPackage);
			return s;
		}

		/// <summary>
		/// The form has no system border, so it draws its own: a gray outer rectangle with a black
		/// one just inside it.
		/// </summary>
		private void ErrorForm_Paint(object sender, PaintEventArgs e)
		{
			using (var p = new Pen(Color.Black))
			using (var pG = new Pen(Color.Gray))
			{
				e.Graphics.DrawRectangle(pG, 0, 0, Width - 1, Height - 1);
				e.Graphics.DrawRectangle(p, 1,1, Width-2, Height-2);
			}

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region InitializeComponent
		private void InitializeComponent() {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.OkButton = new System.Windows.Forms.Button();
			this.ErrorReportButton = new System.Windows.Forms.Button();
			this.DetailsTextBox = new System.Windows.Forms.TextBox();
			this.CaptionLabel = new System.Windows.Forms.Label();
			this.SendingLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// OkButton
			//
			this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.OkButton.Location = new System.Drawing.Point(260, 416);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(167, 63);
			this.OkButton.TabIndex = 2;
			this.OkButton.Text = "OK";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			//
			// ErrorReportButton
			//
			this.ErrorReportButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.ErrorReportButton.Location = new System.Drawing.Point(6, 416);
			this.ErrorReportButton.Name = "ErrorReportButton";
			this.ErrorReportButton.Size = new System.Drawing.Size(235, 63);
			this.ErrorReportButton.TabIndex = 3;
			this.ErrorReportButton.Text = "Send error report";
			this.ErrorReportButton.Click += new System.EventHandler(this.ErrorReportButton_Click);
			//
			// DetailsTextBox
			//
			this.DetailsTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.DetailsTextBox.Location = new System.Drawing.Point(6, 50);
			this.DetailsTextBox.Multiline = true;
			this.DetailsTextBox.Name = "DetailsTextBox";
			this.DetailsTextBox.ReadOnly = true;
			this.DetailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.DetailsTextBox.Size = new System.Drawing.Size(421, 360);
			this.DetailsTextBox.TabIndex = 4;
			//
			// CaptionLabel
			//
			this.CaptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.CaptionLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.CaptionLabel.Location = new System.Drawing.Point(6, 7);
			this.CaptionLabel.Name = "CaptionLabel";
			this.CaptionLabel.Size = new System.Drawing.Size(421, 40);
			this.CaptionLabel.Text = "Header";
			//
			// SendingLabel
			//
			this.SendingLabel.Location = new System.Drawing.Point(117, 189);
			this.SendingLabel.Name = "SendingLabel";
			this.SendingLabel.Size = new System.Drawing.Size(200, 40);
			this.SendingLabel.Text = "Sending data...";
			this.SendingLabel.Visible = false;
			//
			// ErrorForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(430, 500);
			this.ControlBox = false;
			this.Controls.Add(this.SendingLabel);
			this.Controls.Add(this.CaptionLabel);
			this.Controls.Add(this.DetailsTextBox);
			this.Controls.Add(this.ErrorReportButton);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 52);
			this.MinimizeBox = false;
			this.Name = "ErrorForm";
			this.Text = "Error";
			this.TopMost = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ErrorForm_Paint);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
