/*
 * Progress strip for IProgressIndicator. Each major step adds a 28 by 24 box to the right of the
 * last one, and each minor step writes its running count into the newest box. Starting a new box
 * clears the number in the previous one. NextMajorStep and NextMinorStep run the work on the
 * control's thread through Invoke and do nothing once the control is disposed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Business.Logic;

namespace TorsaRio.UserControls
{
    public class SyncProgressControl : UserControl, IProgressIndicator
    {                
        /// <summary>
        /// Colour of the next box. It starts at (0, 0, 145), and each new box adds 20 to red, green
        /// and blue, capped at 255. So the 7th box on has blue 255, and the 14th box on is white.
        /// </summary>
        int _redGreen;
        int _increment = 20;
        int _blue = 145;
        int _y = 5;
        int _x;
        Size _size = new Size(28, 24);
        private System.Windows.Forms.Label SyncLabel;
        private IContainer components;
        private Label _lastLabel;
        private int _minorStep;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SyncLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // SyncLabel
            // 
            this.SyncLabel.ForeColor = System.Drawing.Color.White;
            this.SyncLabel.Location = new System.Drawing.Point(3, 0);
            this.SyncLabel.Name = "SyncLabel";
            this.SyncLabel.Size = new System.Drawing.Size(168, 33);
            this.SyncLabel.Text = "Synchronizing:";
            // 
            // SyncProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.Controls.Add(this.SyncLabel);
            this.Name = "SyncProgressControl";
            this.Size = new System.Drawing.Size(454, 33);
            this.ResumeLayout(false);
        }

        public SyncProgressControl()
        {
            this.InitializeComponent();
            // The first box sits 4 px right of the label. The constructor adds it so that minor
            // steps have a box to number before any major step.
            _x = this.SyncLabel.Right + 4;
            NextMajor();
        }

        private void NextMajor()
        {
            if (_lastLabel != null)
            {
                _lastLabel.Text = string.Empty;
            }

            Label label = new Label();
            label.Font = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular);
            label.ForeColor = Color.LightBlue;
            label.Size = _size;
            label.Location = new Point(_x, _y);
            label.BackColor = Color.FromArgb(_redGreen, _redGreen, _blue);
            this.Controls.Add(label);
            _lastLabel = label;
            _minorStep = 0;

            _blue += _increment;
            if (_blue > 255) _blue = 255;

            _redGreen += _increment;
            if (_redGreen > 255) _redGreen = 255;

            _x += label.Width;
        }

        private void NextMinor()
        {
            if (_lastLabel != null)
            {
                _minorStep += 1;
                _lastLabel.Text = _minorStep.ToString();
            }
        }

        delegate void SimpleDelegate();

        public void NextMajorStep()
        {            
            if (!IsDisposed)
            {                
                // Invoke blocks the calling thread until the UI thread has run the step.
                Invoke(new SimpleDelegate(NextMajor));
            }
        }

        public void NextMinorStep()
        {
            if (!IsDisposed)
            {                
                Invoke(new SimpleDelegate(NextMinor));
            }
        }

        /// <summary>
        /// The strip shows each step as a box only, so step counts and status texts are not shown.
        /// </summary>
        public void SetStepCount(int max)
        {
        }

        public void AddToStepCount(int count)
        {
        }

        public void SetStatusText(string text)
        {
        }
    }
}
