// Stand-in for Microsoft.WindowsCE.Forms.InputPanel (the device's soft keyboard): a plain component; no keyboard is shown on the desktop.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        bool _enabled;

        public InputPanel() { }
        public InputPanel(IContainer container) { container?.Add(this); }

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The screen's working area, as no keyboard covers any of it.</summary>
        public Rectangle VisibleDesktop { get { return Screen.PrimaryScreen.WorkingArea; } }
    }
}
