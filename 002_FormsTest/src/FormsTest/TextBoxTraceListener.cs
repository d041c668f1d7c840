/*
 * Trace listener that mirrors trace output into a WinForms TextBox. Calls made from other threads
 * are marshalled onto the thread that owns the box. WriteLine adds a newline and passes the text
 * through ThresholdedAppend, which trims the box to its newer half past a threshold. Write appends
 * the message as it is.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FormsTest
{
    public class TextBoxTraceListener : TraceListener
    {
        private delegate void StringMethod(string something);
        private TextBox _textBox;

        public TextBoxTraceListener(TextBox textBox)
        {
            _textBox = textBox;
        }

        private int LengthThreshold = 500000;

        public override void Write(string message)
        {
            // InvokeRequired is true on any thread other than the one that owns the handle. Invoke
            // runs this same method synchronously on the owning thread, where the else branch
            // applies.
            if (_textBox.InvokeRequired)
            {
                _textBox.Invoke(new StringMethod(Write), new object[] { message });
            }
            else
            {
                _textBox.Text += message;
            }
        }

        public override void WriteLine(string message)
        {
            if (_textBox.InvokeRequired)
            {
                _textBox.Invoke(new StringMethod(WriteLine), new object[] { message });
            }
            else
            {
                ThresholdedAppend(message + Environment.NewLine);
            }
        }

        private void ThresholdedAppend(string message)
        {
            // Each append assigns the whole Text property again.
            _textBox.Text += message;
            if (_textBox.Text.Length > LengthThreshold)
            {
                int initialLength = _textBox.Text.Length;
                // For 500,001 chars, initialLength / 2 = 250,000 and newLength = 250,001.
                // Substring therefore keeps the last 250,001 chars, and start plus length equals
                // the full length even for odd sizes.
                int newLength = initialLength - initialLength / 2;

                _textBox.Text = _textBox.Text.Substring(
                    initialLength / 2,newLength);
            }
        }
      
    }
}
