/*
 * A text box whose private Enabled hides the base one and only stores a flag, leaving the
 * control's real state unchanged.
 */
using System.Windows.Forms;

namespace TorsaRio.UserControls
{
	public class SuperTextBox : TextBox
	{
		private bool _enabled;

		private new bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
			}
		}

		public SuperTextBox()
		{
			new Label();
		}
	}
}
