/*
 * Declares a move-direction enum and an interface for containers whose child controls can be
 * added, removed, cleared and listed.
 */
using System.Windows.Forms;

namespace TorsaRio.UserControls
{
	public enum ChangeType
	{
		MoveHorizontal,
		MoveVertical
	}
	public interface IAddableControl
	{
		void AddControl(Control c);
		void RemoveControl(Control c);
		void ClearControls();
        Control.ControlCollection GetControls();
	}
}
