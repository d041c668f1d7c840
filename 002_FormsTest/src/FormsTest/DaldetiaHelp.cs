/*
 * A question-mark label that shows a separate tooltip window with the help text while the mouse is
 * over it, and hides that window when the mouse leaves. Text is stored on that tooltip window, not
 * on the control itself. InitializeComponent wires the label's mouse events to the show and hide
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FormsTest
{
    /// <summary>
    /// Control that encapsules tool tip help and show it when the mouse entering the control.
    /// Normally only the title / text of the control will be shown. Shown as a question mark.
    /// </summary>
    public class DaldetiaHelp : UserControl
    {
        /// <summary>
        /// Both the Text getter and the Text setter handle this being null, so Text can be read or
        /// assigned before the constructor has assigned it.
        /// </summary>
        private DaldetiaTooltip _toolTip;

        public DaldetiaHelp()
        {
            InitializeComponent();
            _toolTip = new DaldetiaTooltip();
        }


        [Category("Appearance"), Browsable(true)]
        public override string Text
        {
            get 
            {
                // If the tooltip does not exist yet, reading Text gives an empty string instead of
                // throwing.
                if (_toolTip == null)
                {
                    return string.Empty;
                }
                return _toolTip.Text;
            }
            set
            {
                if (_toolTip == null)
                {
                    _toolTip = new DaldetiaTooltip();
                }

                _toolTip.Text = value;
            }
        } 
          

        public DaldetiaHelp(string text)
            : this()
        {
            _toolTip.Text = text;
        }

        private void DaldetiaHelp_MouseEnter(object sender, EventArgs e)
        {
            // Adds this control's Location, which is relative to its parent, to the form's screen
            // location. For example, a form at (100, 50) and a control at (20, 30) put the tooltip
            // at (120, 80). ParentForm must be non-null here.
            _toolTip.Location = new System.Drawing.Point(ParentForm.Location.X + Location.X, ParentForm.Location.Y + Location.Y);
            _toolTip.Show();
        }

        private void DaldetiaHelp_MouseLeave(object sender, EventArgs e)
        {
            _toolTip.Hide();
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
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ToolTipLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ToolTipLabel
            // 
            this.ToolTipLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ToolTipLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ToolTipLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ToolTipLabel.Location = new System.Drawing.Point(0, 0);
            this.ToolTipLabel.Name = "ToolTipLabel";
            this.ToolTipLabel.Size = new System.Drawing.Size(24, 20);
            this.ToolTipLabel.TabIndex = 26;
            this.ToolTipLabel.Text = "?";
            this.ToolTipLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ToolTipLabel.MouseLeave += new System.EventHandler(this.DaldetiaHelp_MouseLeave);
            this.ToolTipLabel.MouseEnter += new System.EventHandler(this.DaldetiaHelp_MouseEnter);
            // 
            // DaldetiaHelp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ToolTipLabel);
            this.Name = "DaldetiaHelp";
            this.Size = new System.Drawing.Size(24, 20);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label ToolTipLabel;

        #endregion
    }
}
