/*
 * Sends trace output to a text box. Each message is appended, with a newline for WriteLine, and
 * the box scrolls to the end so the newest text stays visible.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace TorsaRio
{
	public class TextBoxTraceListener : TraceListener
	{
		private TextBox _textBox;
		public TextBoxTraceListener(TextBox textBox)
		{
			_textBox = textBox;
		}
		public override void Write(string message)
		{
			Write(message, string.Empty);
		}
		public override void WriteLine(string message)
		{
			Write(message, Environment.NewLine);
		}
		private delegate void WriteHandler(string message, string newLineOrBlank);
		private void Write(string message, string newLineOrBlank)
		{
			// Other threads marshal to the text box's thread, where the append is done.
			if (_textBox.InvokeRequired)
			{
				_textBox.Invoke(new WriteHandler(Write), message, newLineOrBlank);
				return;
			}
			try
			{
				_textBox.Text += message + newLineOrBlank;
				var cnt = _textBox.Text.Length;
				// Puts the caret one character before the end and scrolls to it. Text of one
				// character or less is left unscrolled.
				if (cnt > 1)
				{
					_textBox.SelectionStart = cnt - 1;
					_textBox.SelectionLength = 0;
					_textBox.ScrollToCaret();
				}
			}
			catch (NotSupportedException)
			{
				return;
			}
		}
	}
}
