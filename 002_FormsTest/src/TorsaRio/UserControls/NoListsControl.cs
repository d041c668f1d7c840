/*
 * Shows a message and a Synchronize button for when the device holds no tasks or lists. The
 * constructor attaches the caller's handler to the button, so what synchronizing does is decided
 * outside this control.
 */
namespace TorsaRio.UserControls
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  public class NoListsControl : UserControl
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.SyncButton = new ShadedButton();
      this.label2 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
      this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.label1.Location = new System.Drawing.Point(27, 30);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(236, 161);
      this.label1.Text = "You have no tasks or lists on this device.";
      this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // SyncButton
      // 
      this.SyncButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
      this.SyncButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.SyncButton.Location = new System.Drawing.Point(27, 194);
      this.SyncButton.Name = "SyncButton";
      this.SyncButton.Size = new System.Drawing.Size(236, 87);
      this.SyncButton.TabIndex = 1;
      this.SyncButton.TextCopy = "Synchronize";
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
      this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.label2.Location = new System.Drawing.Point(40, 295);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(200, 102);
      this.label2.Text = "Click here to fetch tasks from Google";
      this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // NoListsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Black;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.label2);
      this.Controls.Add(this.SyncButton);
      this.Controls.Add(this.label1);
      this.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.Name = "NoListsControl";
      this.Size = new System.Drawing.Size(293, 392);
      this.ResumeLayout(false);

    }
    #endregion


    private System.Windows.Forms.Label label1;
    private ShadedButton SyncButton;
    private System.Windows.Forms.Label label2;

    public NoListsControl(EventHandler SyncClick)
    {
      InitializeComponent();
      // This must come after InitializeComponent, because SyncButton is null until that method
      // creates it.
      SyncButton.Click += SyncClick;
    }
  }
}
