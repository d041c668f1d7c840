using System.Drawing;
using System.Windows.Forms;

namespace FormsTest.Forms
{
    /// <summary>
    /// A window filled by one multi-line text box, e.g. for trace output.
    /// </summary>
    public class TextBoxForm : Form
    {
        public TextBoxForm(string title, bool readOnly)
        {
            Text = title;
            Size = new Size(600, 400);
            TextBox = new TextBox { Multiline = true, ReadOnly = readOnly, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            Controls.Add(TextBox);
        }

        public TextBox TextBox { get; private set; }
    }
}
