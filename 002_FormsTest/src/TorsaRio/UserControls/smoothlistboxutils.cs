/*
 * Attaches or detaches one set of mouse-down, mouse-up and mouse-move handlers on a control and
 * all its descendants, so presses anywhere inside a composite control reach the same handlers. It
 * also converts a point to coordinates relative to an ancestor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TorsaRio.UserControls
{
	static class SmoothListboxUtils
	{
		/// <summary>
		/// Sets control mouse handlers for the given control and a 
		/// collection of each of its control's children.
		/// </summary>
		public static void SetHandlers(Control control, MouseEventHandler mouseDownEventHandler, MouseEventHandler mouseUpEventHandler, MouseEventHandler mouseMoveEventHandler)
		{
			// this can't be attached accidentally?
			control.MouseDown -= mouseDownEventHandler;
			control.MouseUp -= mouseUpEventHandler;
			control.MouseMove -= mouseMoveEventHandler;

			// Removing first means a repeated call leaves one subscription per handler, since
			// removing an unattached delegate does nothing.
			control.MouseDown += mouseDownEventHandler;
			control.MouseUp += mouseUpEventHandler;
			control.MouseMove += mouseMoveEventHandler;
			foreach (Control child in control.Controls)
			{
				SetHandlers(child, mouseDownEventHandler, mouseUpEventHandler, mouseMoveEventHandler);
			}
		}

		public static void RemoveHandlers(Control control, MouseEventHandler mouseDownEventHandler, MouseEventHandler mouseUpEventHandler, MouseEventHandler mouseMoveEventHandler)
		{
			control.MouseDown -= mouseDownEventHandler;
			control.MouseUp -= mouseUpEventHandler;
			control.MouseMove -= mouseMoveEventHandler;

			foreach (Control child in control.Controls)
				RemoveHandlers(child, mouseDownEventHandler, mouseUpEventHandler, mouseMoveEventHandler);
		}

		public static Point GetAbsolute(Point point, Control sourceControl, Control rootControl)
		{
			Point pt = new Point();
			// Sums the offsets from sourceControl up to but not including rootControl, which must
			// be an ancestor or null; example: point (5,5) in a child at (10,20) inside a panel at
			// (0,100) gives (15,125).
			for (Control control = sourceControl; control != rootControl; control = control.Parent)
				pt.Offset(control.Left, control.Top);
			pt.Offset(point.X, point.Y);
			return pt;
		}
	}
}
