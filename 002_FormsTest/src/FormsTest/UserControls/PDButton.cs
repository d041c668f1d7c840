using System;
using System.Windows.Forms;

namespace FormsTest.UserControls
{
    /// <summary>
    /// A push-down button: each click toggles IsExpanded and raises Expanded or Collapsed. The
    /// owner swaps the image.
    /// </summary>
    public class PDButton : Button
    {
        public bool IsExpanded { get; set; }

        public event EventHandler Expanded;
        public event EventHandler Collapsed;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            IsExpanded = !IsExpanded;
            EventHandler handler = IsExpanded ? Expanded : Collapsed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
