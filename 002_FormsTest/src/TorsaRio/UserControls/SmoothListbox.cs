using System;
using System.Drawing;
using System.Windows.Forms;
using TorsaRio.UserControls;
using Business.Entities;

namespace TorsaRio.UserControls
{
	/// <summary>
	/// List items implementing this are told when their selection or index changes.
	/// </summary>
	public interface IExtendedListItem
	{
        void SelectedChanged(bool isSelected);
        void PositionChanged(int index);
	}
	public delegate void ListItemClickedHandler(SmoothListbox sender, Control listItem,
		bool isSelected);

	/// <summary>
	/// A list whose items are scrolled by dragging them. Items sit in a panel on a surface that
	/// moves up and down, so an item's Parent.Parent is the moving surface. Callers place the
	/// items; LayoutItems only sizes the surface to them.
	/// </summary>
	public class SmoothListbox : UserControl, IAddableControl
	{
		Panel _surface = new Panel();
		Panel _items = new Panel();
		int _scrollPos;
		int _dragStartY;
		int _dragStartPos;
		bool _dragging;

		/// <summary>
		/// Extra space kept above the first item [0], and below the last item [1] that a drag may
		/// reach.
		/// </summary>
		public int[] DeadZone = new int[2];

		public SmoothListbox()
		{
			_surface.Controls.Add(_items);
			Controls.Add(_surface);
			SmoothListboxUtils.SetHandlers(this, ListMouseDown, ListMouseUp, ListMouseMove);
			Resize += delegate { LayoutItems(); };
		}

		public Control.ControlCollection Items
		{
			get { return _items.Controls; }
		}

		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = _surface.BackColor = _items.BackColor = value; }
		}

		/// <summary>
		/// Pixels the items are scrolled up, kept between 0 and the bottom of the last item.
		/// </summary>
		public int ScrollPos
		{
			get { return _scrollPos; }
			set
			{
				_scrollPos = Math.Max(0, Math.Min(value, MaxScrollPos));
				_surface.Top = DeadZone[0] - _scrollPos;
			}
		}

		int ContentHeight
		{
			get
			{
				int bottom = 0;
				foreach (Control c in _items.Controls)
				{
					bottom = Math.Max(bottom, c.Bottom);
				}
				return bottom;
			}
		}

		int MaxScrollPos
		{
			get { return Math.Max(0, DeadZone[0] + ContentHeight + DeadZone[1] - ClientSize.Height); }
		}

		public void AddControl(Control c)
		{
			_items.Controls.Add(c);
			SmoothListboxUtils.SetHandlers(c, ListMouseDown, ListMouseUp, ListMouseMove);
			LayoutItems();
		}

		public void RemoveControl(Control c)
		{
			_items.Controls.Remove(c);
			LayoutItems();
		}

		public void ClearControls()
		{
			_items.Controls.Clear();
			LayoutItems();
		}

		public Control.ControlCollection GetControls()
		{
			return _items.Controls;
		}

		/// <summary>
		/// Sizes the surface to the items after they were added, moved or resized.
		/// </summary>
		public void LayoutItems()
		{
			int height = Math.Max(ContentHeight, ClientSize.Height);
			_surface.Bounds = new Rectangle(0, _surface.Top, ClientSize.Width, height);
			_items.Bounds = new Rectangle(0, 0, ClientSize.Width, height);
			ScrollPos = _scrollPos;
		}

		/// <summary>
		/// Scrolls until the last item's bottom meets the list's bottom edge.
		/// </summary>
		public void ScrollToBottom()
		{
			ScrollPos = DeadZone[0] + ContentHeight - ClientSize.Height;
		}

		void ListMouseDown(object sender, MouseEventArgs e)
		{
			_dragging = true;
			_dragStartY = MousePosition.Y;
			_dragStartPos = _scrollPos;
		}

		void ListMouseMove(object sender, MouseEventArgs e)
		{
			if (_dragging && e.Button == MouseButtons.Left)
			{
				ScrollPos = _dragStartPos - (MousePosition.Y - _dragStartY);
			}
		}

		void ListMouseUp(object sender, MouseEventArgs e)
		{
			_dragging = false;
		}
	}
}
