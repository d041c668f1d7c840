/*
 * Shows one Task as a list row: a checkbox image, the task name in TextControl and, when the task
 * has a date, a due-date label along the bottom. The constructor scales the image, fonts and
 * heights to MobileContext's font size, then SetData, SetPic and SetSize fill and size the row.
 * Clicking the image toggles Checked, which writes task.completed, flashes the row and raises
 * CheckedChanged and Selected. A press and release on the text toggles IsSelected only when the
 * grandparent has barely moved in between. Refresh reapplies positions, background and image, and
 * the static DisableAll mutes these inputs on every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Business.Entities;
using TorsaRio.Properties;


namespace TorsaRio.UserControls
{
	public partial class CheckTaskControl : UserControl
	{
		/// <summary>
		/// Shared by every instance and overwritten by each constructor's SetFontSizeAndHeight, so
		/// it follows the most recently applied font size setting.
		/// </summary>
		static Font DateFont;
		static Color DateForeColor = Color.FromArgb(255, 215, 77);
		static string DueDateString = "Due: {0}";
		public const string NonAlphaNumCharsRegex = "[ \\.,:;\\-\\(\\)!\\*]";

		/// <summary>
		/// Largest vertical movement, in pixels, of the grandparent between press and release for a
		/// text tap to count as a selection.
		/// </summary>
		const int ClickThreshold = 15;
		/// <summary>
		/// Captured in the constructor; SetSize uses their difference as the fixed height around
		/// the text.
		/// </summary>
		int _initHeightThis;
		int _initHeightTextControl;
		/// <summary>
		/// Lets the Resize handler ignore changes that only affect height.
		/// </summary>
		int _previousWidth;
		int IndentWidth = 30;
        int TextMargin = 8;
		/// <summary>
		/// Static, so setting it blocks clicks and taps on every CheckTaskControl at once.
		/// </summary>
		public static bool DisableAll = false;

		/// <summary>
		/// Delegate raised when the selection state of this control is 
		/// changed by the user.
		/// </summary>
		public event EventHandler Selected;

		/// <summary>
		/// Delegate raised when the Checked property is changed
		/// </summary>
		public event EventHandler CheckedChanged;

		Task _task;
		public Task Task { get { return _task; } }

		bool _isSelected;

		public bool IsSelected
		{
			get { return _isSelected; }
			set 
			{ 
				if (value != _isSelected)
				{
					_isSelected = value;
					Refresh();
				}
			}
		}

		bool _isRightJustified;
		bool _isLocInited;
		bool _checkBoxAtRight;

		public bool CheckBoxAtRight
		{
			get { return _checkBoxAtRight; }
			set 
			{ 
				_checkBoxAtRight = value;
				Refresh();
			}
		}

		bool _checked;

		public bool Checked
		{
			get { return _checked; }
			set
			{
				// only if actually different
				if (_checked != value)
				{
					_checked = value;
					// With no parent or while hidden only the field changes: task.completed is not
					// written, and there is no flash, no image update and no event, which keeps
					// SetData in the constructor silent.
					if (Parent != null && Visible)
					{
						Flash();
						SetPic();
						_task.completed = value;
						if (CheckedChanged != null)
							CheckedChanged(this, new EventArgs());
					}
				}
			}
		}


		Label _taskDateControl;
		public override String Text
		{
			get { return TextControl.Text; }
			// Setting the text resizes the row to fit TextControl.
			set { TextControl.Text = value; SetSize(); }
		}

		public override Color ForeColor
		{
			get { return TextControl.ForeColor; }
			set { TextControl.ForeColor = value; }
		}

		public CheckTaskControl(Task task)
		{
			InitializeComponent();
			// Scales the per-level indent by the device size factor once per instance.
			IndentWidth = (int)(IndentWidth * MobileContext.SizeFactor);

			_task = task;

			// necessary for resize logic 
			_initHeightThis = Height;
			// Read before SetFontSizeAndHeight shrinks the row and text by the same delta, so the
			// difference stays valid.
			_initHeightTextControl = TextControl.Height;
			_previousWidth = Width;

			// The image keeps its natural size only at 64 pixels with the large setting; in every
			// other case it is stretched to fit the box.
			if ((CheckPictureBox.Height != 64) || (MobileContext.Config.FontSize != FontSizeEnum.Large))
				CheckPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			SetFontSizeAndHeight();

			// Keeps the text area at least as tall as the checkbox image.
			TextControl.MinHeight = CheckPictureBox.Height;

			SetData(_task);

			SetPic();
			SetSize();
			TextControl.Visible = true;

			TextControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextControl_MouseDown);
			TextControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextControl_MouseUp);
		}

		private void SetFontSizeAndHeight()
	    {
			int initPicBoxHeight = this.CheckPictureBox.Height;
			int delta;
			if (MobileContext.Config.FontSize == FontSizeEnum.Medium)
			{
				// Example: a 64-pixel image becomes 48 at medium (delta 16) or 42 at small
				// (integer 128 / 3, delta 22), and the text area and row shrink by that delta.
				CheckPictureBox.Height = CheckPictureBox.Height * 3 / 4;
				CheckPictureBox.Width = CheckPictureBox.Width * 3 / 4;
				delta = initPicBoxHeight - CheckPictureBox.Height;
				TextControl.Height -= delta;
				Height -= delta;
					
				TextControl.Font = MobileContext.TextFontMedium;
					
				DateFont = MobileContext.DateFontMedium;
			}
			else if (MobileContext.Config.FontSize == FontSizeEnum.Small)
			{
				CheckPictureBox.Height = CheckPictureBox.Height * 2 / 3;
				CheckPictureBox.Width = CheckPictureBox.Width * 2 / 3;
				delta = initPicBoxHeight - CheckPictureBox.Height;
				TextControl.Height -= delta;
				Height -= delta;

				TextControl.Font = MobileContext.TextFontSmall;

				DateFont = MobileContext.DateFontSmall;
			}
			else // Default to Large
			{
				TextControl.Font = MobileContext.TextFontLarge;

				DateFont = MobileContext.DateFontLarge;
			}
		}

		public void SetHeight()
		{
			// Text rendering is suspended around the forced resize and the label's own height
			// recalculation, then resumed.
			TextControl.SuspendRendering = true;

			SetSize(true);
			TextControl.SetHeight();

			TextControl.SuspendRendering = false;
		}

		public void UpdateData()
		{
			// Re-reads the task and forces a resize even when the control has no parent yet.
			SetData(_task);
			SetPic();
			SetSize(force: true);
		}

		/// <summary>
		/// Sets data from a Task object into this control.
		/// </summary>
		void SetData(Task task)
		{
			// Cleared so the next Refresh repositions the image, text and date label.
			_isLocInited = false;
			this.Text = task.name;
			
			
			this.Checked = task.completed;
			// DateTime.MinValue marks a task without a date; the date label is created on first
			// need and removed again when the date goes away.
			if (task.TaskDate != DateTime.MinValue)
			{
				if (_taskDateControl == null)
				{
					_taskDateControl = new Label();
					_taskDateControl.Font = DateFont;
					_taskDateControl.ForeColor = DateForeColor;
					int left = TextControl.Location.X;
					if (MobileContext.Config.FontSize == FontSizeEnum.Large)
						_taskDateControl.Height = (int)(44 * MobileContext.SizeFactor);
					if (MobileContext.Config.FontSize == FontSizeEnum.Medium)
						_taskDateControl.Height = (int)(34 * MobileContext.SizeFactor);
					if (MobileContext.Config.FontSize == FontSizeEnum.Small)
						_taskDateControl.Height = (int)(28 * MobileContext.SizeFactor);

					// The row grows by the label height, and the label sits in the new bottom
					// strip, anchored so later height changes keep it at the bottom.
					this.Height += this._taskDateControl.Height;
					_taskDateControl.Width = Width - left;
					_taskDateControl.Location = new Point(left, Height - _taskDateControl.Height);
					_taskDateControl.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
					Controls.Add(_taskDateControl);
					_taskDateControl.BringToFront();
				}

				_taskDateControl.Text = this.GetDueDateString(task.TaskDate);
			}
			else
			{
				if (_taskDateControl != null)
				{
					this.Controls.Remove(_taskDateControl);
					// recalculate the height
					this.Height -= _taskDateControl.Height;
					// Disposed after it is removed and the height is reduced; nulling it lets a
					// later date create a new one.
					_taskDateControl.Dispose();
					_taskDateControl = null;
				}
			}
		}

		/// <summary>
		/// Converts a due date into a string to display.
		/// Handles checks for "today" and "tomorrow."
		/// </summary>
		/// <param name="due">Due DateTime.</param>
		string GetDueDateString(DateTime due)
		{
			// TimeSpan.Days truncates toward zero: today at 18:00 gives 0 and "today", and
			// yesterday at 18:00 is -0.25 days, also 0 and "today"; values other than 0 and 1 use
			// the culture's month-day pattern.
			int daysOff = due.Subtract(DateTime.Today).Days;
			if (daysOff == 0)
				return String.Format(DueDateString, "today");
			if (daysOff == 1)
				return String.Format(DueDateString, "tomorrow");
			return String.Format(DueDateString, due.ToString("M"));
		}
        
		private void TextControl_MouseUp(object sender, MouseEventArgs e)
		{
			if (DisableAll)
				return;

			Control parentControl;
			parentControl = this.Parent.Parent;
			if (parentControl != null)
			{
				Point lastPoint = parentControl.Location;

				// Example: pressed with the grandparent at Y -100 and released at -110, the
				// difference -10 is within plus or minus 15 and the selection toggles; at -130 it
				// is -30 and the gesture is not a tap.
				if ((lastPoint.Y - _clickBeginY) < ClickThreshold)
				{
					if ((parentControl.Location.Y - _clickBeginY) > -ClickThreshold)
					{
						IsSelected = !IsSelected;
						OnSelected();
					}
				}
			}
		}

		int _clickBeginY;
		private void TextControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (DisableAll)
				return;
			// Stores the grandparent's Y at press time for the movement test in
			// TextControl_MouseUp.
			Control parentControl = this.Parent.Parent;
			if (parentControl != null)
				_clickBeginY = parentControl.Location.Y;
		}

		private void OnSelected()
		{
			if (Selected != null)
				Selected(this, new EventArgs());
		}

		#region flash functions
		/// <summary>
		/// Flash state: _flashCol is the current gray level, stepped by _flashInc on each timer
		/// tick until it passes _flashTarget.
		/// </summary>
		bool _isFlashing = false;
		int _flashCol;
		int _flashInc;
		int _flashTarget;

		void Flash()
		{
			// A flash already running is not restarted.
			if (!_isFlashing)
			{
				_isFlashing = true;
				_flashCol = 255;
				_flashInc = -30;
				// The target is the red channel of the current background, so the fade ends at
				// that gray level.
				_flashTarget = BackColor.R;
				FlashTimer.Enabled = true;
			}
		}

		private void FlashTimer_Tick(object sender, EventArgs e)
		{
			// Example on black: levels 255, 225 and so on down to 15 are painted, then -15 passes
			// the target, is snapped to 0 and the timer stops; at the designer's 20 ms interval
			// that is ten ticks.
			bool isDone = false;
			if (_flashInc < 0)
			{
				if (_flashCol <= _flashTarget)
					isDone = true;
			}
			if (_flashInc > 0)
			{
				if (_flashCol >= _flashTarget)
					isDone = true;
			}
			if (isDone)
			{
				_flashCol = _flashTarget;
				FlashTimer.Enabled = false;
				_isFlashing = false;
			}
			// Each tick paints both the row and the text with the current gray.
			Color clr = Color.FromArgb(_flashCol, _flashCol, _flashCol);
			TextControl.BackColor = clr;
			this.BackColor = clr;
			_flashCol += _flashInc;
		}
		#endregion

		void SetPic()
		{
			// Picks one of four images from the selection and checked states.
			if (!IsSelected)
			{
				if (Checked)
					CheckPictureBox.Image = Resources.check_light_notrans_1;
				else
					CheckPictureBox.Image = Resources.check_light_notrans_0;
			}
			else
			{
				if (this.Checked)
					this.CheckPictureBox.Image = Resources.check_light_sel_notrans_1;
				else
					this.CheckPictureBox.Image = Resources.check_light_sel_notrans_0;
			}
		}

		private void CheckPictureBox_Click(object sender, EventArgs e)
		{
			if (DisableAll)
				return;
			ToggleCheck();
		}

		private void ToggleCheck()
		{
			// The Checked setter updates the image only when parented and visible, so SetPic runs
			// again here for the other case; Selected is raised without changing IsSelected.
			Checked = !Checked;
			SetPic();
			OnSelected();
		}

		private void CheckPictureBox_DoubleClick(object sender, EventArgs e)
		{
			if (DisableAll)
				return;
		}

		/// <summary>
		/// Performs sizing. 
		/// Must be called from this control's resize or parent change 
		/// logic.
		/// </summary>
		private void SetSize()
		{
			SetSize(false);
		}

		private void SetSize(bool force)
		{
			int newTextControlWidth;

			// Any resize clears the stored layout flag so the next Refresh repositions the
			// children.
			_isLocInited = false;

			// Without a parent nothing is measured unless forced, as UpdateData and SetHeight do.
			if (force || Parent != null)
			{
				_previousWidth = Width;
				// control widths
				newTextControlWidth = Width;
				// adjust for deeper-level tasks
				newTextControlWidth -= CheckPictureBox.Width;
				// Example: width 635, image 64, indent 30 at level 2 and margin 8 leave 635 - 64 -
				// 60 - 8 = 503 pixels for the text.
				newTextControlWidth -= IndentWidth * _task.IndentLevel;
                newTextControlWidth -= TextMargin;

                TextControl.Width = newTextControlWidth;

                // Row height is the fixed space around the text plus the text height, plus the
                // date label when one exists.
                int newThisHeight = _initHeightThis - _initHeightTextControl;
                int finalHeight = newThisHeight + TextControl.Height;
				if (_taskDateControl != null)
				{
					finalHeight += _taskDateControl.Height;
				}
				this.Height = finalHeight;
			}
		}

		private void CheckTaskControl_Resize(object sender, EventArgs e)
		{
			// SetSize itself changes Height, which raises Resize again; the width check stops that
			// from repeating.
			if (_previousWidth != Width)
				SetSize();
		}

		private void CheckTaskControl_ParentChanged(object sender, EventArgs e)
		{
			SetSize();
		}

		private void TextControl_TextChanged(object sender, EventArgs e)
		{

		}

		public override void Refresh()
		{
			// Layout, background colour and image are reapplied before the base repaint.
			SetControlLocations();
			SetBgCol();
			SetPic();

			base.Refresh();
		}

		private void SetBgCol()
		{
			// Selected rows use a dark gray of 60,60,60 for both the row and the text, unselected
			// rows black.
			Color selBgColor = Color.FromArgb(0x3C, 0x3C, 0x3C);
			Color normalBgColor = Color.Black;
			if (_isSelected)
			{
				TextControl.BackColor = selBgColor;
				BackColor = selBgColor;
			}
			else
			{
				TextControl.BackColor = normalBgColor;
				BackColor = normalBgColor;
			}
		}

		private void SetControlLocations()
		{
			int picBoxLocX;
            int textLocX;
            if (_checkBoxAtRight)
            {
                    // Children move only when the side changed or SetData or SetSize cleared
                    // _isLocInited; vertical positions are left as they are.
                    if ((_isRightJustified == false) || (_isLocInited == false))
                    {
                            // Image at the right edge; the text starts after the margin plus the
                            // indentation.
                            picBoxLocX = this.Width - this.CheckPictureBox.Width;
                            textLocX = TextMargin;
                            textLocX += IndentWidth * _task.IndentLevel;

                            CheckPictureBox.Location = new Point(picBoxLocX,
                                    CheckPictureBox.Location.Y);

                            TextControl.Location = new Point(textLocX,
                                    TextControl.Location.Y);
                            if (this._taskDateControl != null)
                                    this._taskDateControl.Left = textLocX;

                            this._isRightJustified = true;
                    }
            }
            if (!_checkBoxAtRight)
            {
                    if ((_isRightJustified == true) || (_isLocInited == false))
                    {
                            // Image shifted right by the indentation, with the text placed right
                            // after it.
                            picBoxLocX = 0;
                            textLocX = this.CheckPictureBox.Width;
                            textLocX += IndentWidth * _task.IndentLevel;
                            picBoxLocX += IndentWidth * _task.IndentLevel;

                            CheckPictureBox.Location = new Point(picBoxLocX,
                                    CheckPictureBox.Location.Y);

                            TextControl.Location = new Point(textLocX,
                                    TextControl.Location.Y);
                            if (this._taskDateControl != null)
                                    this._taskDateControl.Left = textLocX;

                            this._isRightJustified = false;
                    }
            }
            _isLocInited = true;
        }

        private void TextControl_Validated(object sender, EventArgs e)
        {
            // Trims the edited text, resizes, then refreshes the outermost ancestor, the first one
            // whose own Parent is null.
            this.TextControl.Text = this.TextControl.Text.Trim();

            SetSize();

            // refresh parent pathway: if a parent is null, that's our stopping point
            Control parent;
            for (parent = this.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Parent == null)
                {
                    parent.Refresh();
                    break;
                }
            }
        }

        public override String ToString()
        {
            // Delegates to the task.
            return _task.ToString();
        }
    }
}
