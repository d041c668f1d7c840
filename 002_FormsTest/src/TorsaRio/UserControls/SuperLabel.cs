/*
 * Multi-line label that wraps its text with Util.SplitInLines and draws it into an off-screen
 * bitmap, which OnPaint copies to the screen. Text and Font changes re-wrap the text and rebuild
 * the bitmap, as does a width change seen by Resize; colour changes only repaint it. Drawing is
 * skipped while SuspendRendering is set, the control is hidden or it has no parent, and SetHeight
 * forces it anyway. With AutoSizeHeight, the height becomes the line count times the line height,
 * and never less than MinHeight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TorsaRio.UserControls
{
    public class SuperLabel : UserControl
    {
        /// <summary>
        /// Off-screen bitmap and its graphics, disposed and rebuilt together whenever the layout is
        /// redone.
        /// </summary>
        Bitmap _ob;
        Graphics _g;

        /// <summary>
        /// Set during Redraw so that the Resize raised by its own Height change does not start a
        /// nested redraw.
        /// </summary>
        bool _isRedrawing = false;

        List<string> _lines;
        int _lineHeight;
        public int MinHeight = 64;

        public bool SuspendRendering;
        /// <summary>
        /// Width at the end of the last redraw; a Resize that keeps this width, such as a
        /// height-only change, is ignored.
        /// </summary>
        private int _lastWidth;

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Redraw(true);
            }
        }

        public bool AutoSizeHeight
        {
            get;
            set;
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                Redraw(false);
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                Redraw(true);
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                Redraw(false);
            }
        }

        public SuperLabel()
        {
            this.Resize += new EventHandler(SuperLabel_Resize);
            AutoSizeHeight = true;
        }

        /// <summary>
        /// Overridden to do nothing, so the Refresh call at the end of Redraw does not repaint.
        /// </summary>
        public override void Refresh()
        {
            return;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_ob != null)
            {
                e.Graphics.DrawImage(_ob, 0, 0);
            }
        }

        private void Redraw(bool sizeChanged)
        {
            Redraw(sizeChanged, false);
        }

        /// <summary>
        /// Here widthChanged means the lines must be re-wrapped and the bitmap rebuilt, not only
        /// that the width differs.
        /// </summary>
        private void Redraw(bool widthChanged, bool force)
        {
            if (!force && (SuspendRendering || !Visible || Parent == null))
            {
                return;
            }

            Timing.Time(Timeslot.SetTask0);
            
            _isRedrawing = true;
            // With no bitmap yet (the first draw may be a colour change) it is built as for a new width.
            widthChanged = widthChanged || _ob == null;

            // Dispose graphics every time we have new size (image size changed)
            if (_ob != null && widthChanged)
            {
                _ob.Dispose();
                _g.Dispose();
            }

            int numLines = 1;            
            if (Text != string.Empty)
            {
                // Lines are also wrapped when none exist yet, so there are always lines to draw.
                if (widthChanged || _lines == null)
                {
                    using (Graphics g = CreateGraphics())
                        _lines = Util.SplitInLines(this.Text, g, this.Font, this.Width, out _lineHeight);
                    numLines = _lines.Count;
                }
            }
            
            if (widthChanged)
            {
                if (AutoSizeHeight)
                {
                    // Example: 3 lines of 26 px give 78, above MinHeight 64, so Height becomes 78,
                    // while 2 lines give 52, so Height becomes 64. Empty text counts as one line.
                    int height = numLines * _lineHeight;
                    if (height > MinHeight)
                    {
                        this.Height = numLines * _lineHeight;
                    }
                    else
                    {
                        this.Height = MinHeight;
                    }
                }
                _ob = new Bitmap(this.Width, this.Height);
                _g = Graphics.FromImage(_ob);
            }

            // The whole bitmap is first cleared to BackColor, because a colour-only redraw reuses
            // the old bitmap.
            using (var backBrush = new SolidBrush(this.BackColor))
                _g.FillRectangle(backBrush, 0, 0, this.Width, this.Height);
            if (Text != string.Empty)
            {
                int top = 0;
                using (var foreBrush = new SolidBrush(this.ForeColor))
                    foreach (string line in _lines)
                    {
                        _g.DrawString(line, Font, foreBrush, 0, top);
                        top += _lineHeight;
                    }
            }
            _isRedrawing = false;

            Refresh();


            Timing.Time(Timeslot.SetTask6);
            _lastWidth = this.Width;
        }

        public void SetHeight()
        {
            Redraw(true, true);
        }

        private void SuperLabel_Resize(object sender, EventArgs e)
        {
            if (this.Width == _lastWidth) return;
            if (!_isRedrawing)
            {
                Redraw(true);
            }
        }
    }
}
