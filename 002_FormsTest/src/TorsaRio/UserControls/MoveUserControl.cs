/*
 * Provides a row of image buttons that move the selected task within its task list: left lifts it
 * one level out, right nests it under an earlier task, and up and down swap it with a neighbour.
 * SetSelectedTask stores the task, and SetEnabledPics enables only the moves its position allows.
 * Each move edits parent links, indent levels or ordinals in place. OnTaskChanged then sends each
 * non-null changed task to the outlook API and raises TasksChanged with the list, change type and
 * tasks. The edit button raises EditClicked, and the menu button pops up a context menu filled by
 * SetMenu.
 */
using System;
using System.Windows.Forms;
using Business.Entities;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using TorsaRio;
using TorsaRio.Entities;

namespace TorsaRio.UserControls
{
    /// <summary>
    /// Summary description for MoveUserControl.
    /// </summary>
    public class MoveUserControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The task form must be stored before PositionIcons runs, because the layout reads the
        /// form's client width. No task is selected yet, so the closing SetEnabledPics disables the
        /// four move buttons and puts the new icon on the edit button.
        /// </summary>
        public MoveUserControl(TaskForm taskform, MobileOutlookApi oapi)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _outlook = oapi;
            _taskForm = taskform;
            // The static constructor has already filled Icons, so these lookups find their keys; a
            // missing key would throw KeyNotFoundException.
            LeftPic.Icon = Icons["left"];
            RightPic.Icon = Icons["right"];
            UpPic.Icon = Icons["up"];
            DownPic.Icon = Icons["down"];
            MenuButton.Icon = Icons["menu"];
            EditButton.Icon = Icons["edit"];
            MenuButton.BlinkOnClick = true;

            PositionIcons();
            SetEnabledPics();
        }
        
        /// <summary>
        /// Required margin between buttons
        /// </summary>
        private int IconMargin = 8;
        /// <summary>
        /// The selected task stays null until SetSelectedTask, and while it is null the move
        /// buttons stay disabled.
        /// </summary>
        private Business.Entities.Task _task;
        private TaskForm _taskForm;

        public bool EnableEdit
        {
            get { return EditButton.Enabled; }
            set { EditButton.Enabled = value; }
        }

        /// <summary>
        /// This property hides Control.Enabled rather than overriding it, so the button states
        /// refresh only when Enabled is set through a MoveUserControl reference; setting it through
        /// a Control reference skips SetEnabledPics.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                SetEnabledPics();
            }
        }
        
        /// <summary>
        /// Lays the buttons out as a row of squares across the task form, in Controls order. With 6
        /// buttons and 8 pixel margins on a 480 wide form, (480 - 40) / 6 = 73, so the control
        /// becomes 73 high and 6 * 73 + 40 = 478 wide. Icons are capped at 80 pixels.
        /// </summary>
        private void PositionIcons()
        {
            // The form width is used only to size the icons; the control then shrinks to fit them
            // exactly, dropping the remainder of the integer division.
            this.Width = _taskForm.ClientSize.Width;
            int leftmargin = 0;
            int totalmargin = (this.Controls.Count-1) * IconMargin;
            int iconsize = (this.Width - totalmargin) / this.Controls.Count;

            // Example: a 640 wide form gives (640 - 40) / 6 = 100, which is capped to 80, so the
            // row is 6 * 80 + 40 = 520 wide and ends short of the form's right edge.
            if (iconsize > 80) iconsize = 80;
            this.Height = iconsize;
            this.Width = this.Controls.Count * iconsize + totalmargin;

            // Every child control must be an ImageButton, or the cast in this loop throws. Buttons
            // go left to right in Controls order, so with 73 pixel icons EditButton sits at x 0,
            // LeftPic at 81, RightPic at 162, UpPic at 243, DownPic at 324 and MenuButton at 405.
            foreach (ImageButton pb in this.Controls)
            {
                pb.Size = new System.Drawing.Size(iconsize, iconsize);
                pb.Location = new System.Drawing.Point(leftmargin, 0);
                leftmargin += iconsize + IconMargin;
            }


        }

        /// <summary>
        /// Lets callers refresh the button states after the task list changes, without reselecting
        /// the task.
        /// </summary>
        public void UpdateEnabling()
        {
            SetEnabledPics();
        }

        /// <summary>
        /// Set image for enabled or disabled
        /// </summary>
        private void SetEnabledPics()
        {
            // With the control disabled or no task selected, every move button is disabled, but
            // the edit button stays enabled showing the new icon, and MenuButton follows Enabled
            // at the end.
            if (this.Enabled && _task != null)
            {
                Task PriorTask = _task.ParentList.GetPriorSibling(_task);

                // Left needs a parent task to move out of, Right and Up need a prior sibling to
                // nest under or swap with, and Down needs a next sibling.
                if (_task.ParentTask == null)
                {
                    this.LeftPic.Enabled = false;
                }
                else
                {
                    this.LeftPic.Enabled = true;
                }

                if (PriorTask == null)
                {
                    this.RightPic.Enabled = false;
                    this.UpPic.Enabled = false;
                }
                else
                {
                    this.RightPic.Enabled = true;
                    this.UpPic.Enabled = true;
                }
                Task NextTask = _task.ParentList.GetNextSibling(_task);
                if (NextTask == null)
                {
                    this.DownPic.Enabled = false;
                }
                else
                {
                    this.DownPic.Enabled = true;
                }
                this.EditButton.Icon = Icons["edit"];
            }
            else
            {
                foreach (ImageButton ib in this.Controls)
                {
                    if (ib != MenuButton && ib != EditButton)
                    {
                        ib.Enabled = false;
                    }
                }

                this.EditButton.Icon = Icons["new"];
            }
            this.MenuButton.Enabled = this.Enabled;
        }

        public void SetMenu(MenuItem menu)
        {
            // Adding a MenuItem to another menu detaches it from its old one, so the items are
            // moved and menu ends up empty; looping over a snapshot keeps the shrinking collection
            // from breaking the enumeration.
            foreach (MenuItem mi in new System.Collections.ArrayList(menu.MenuItems))
            {
                MainMenu.MenuItems.Add(mi);
            }
        }


        private void LeftPic_Click(object sender, System.EventArgs e)
        {
            Timing.Reset();
            Timing.Time(20);

            // Left is enabled only when SetEnabledPics found a selected task with a parent, so
            // _task and _task.ParentTask are taken as non-null below.
            if (!LeftPic.Enabled) return;

            TaskList ParentTaskList = _task.ParentList;
            List<Business.Entities.Task> ChangedTasks = new List<Business.Entities.Task>();
            // These siblings are read before the parent changes, while they still share _task's
            // old parent.
            List<Business.Entities.Task> SiblingsToChange = ParentTaskList.GetSiblingsSorted(_task);

            List<Business.Entities.Task> taskAndChildren = _task.GetThisAndChildren();
            foreach (Business.Entities.Task t in taskAndChildren)
            {
                // The whole subtree rises one level. The later siblings reparented below keep
                // their indent, because the old parent's child depth is now _task's child depth.
                t.IndentLevel--;
            }
            ChangedTasks.AddRange(taskAndChildren);

            Business.Entities.Task PriorParent = _task.ParentTask;
            Business.Entities.Task ParentOfParent = _task.ParentTask.ParentTask;

            // Example: if parent P holds A, B and C in that order, moving B left makes B a child
            // of P's parent, and C, the sibling after B, becomes B's child, while ordinals stay
            // unchanged.
            ParentTaskList.SetTaskParent(_task, this._task.ParentTask.ParentElementId);
            foreach (Business.Entities.Task t in SiblingsToChange) //siblings below _task get _task as their parent
            {
                if (t.Ordinal > _task.Ordinal)
                {

                    ParentTaskList.SetTaskParent(t, _task.id);

                }
            }

            // The old parent and the grandparent change their child sets. The grandparent is null
            // for a top-level parent, and OnTaskChanged drops null entries.
            ChangedTasks.Add(PriorParent);
            ChangedTasks.Add(ParentOfParent);

            Timing.Time(21);
            OnTaskChanged(ChangedTasks, ChangeType.MoveHorizontal);
            Timing.Time(22);
            Timing.WriteToTrace();
        }

        private void RightPic_Click(object sender, System.EventArgs e)
        {
            if (!RightPic.Enabled) return;


            // Example: with siblings A then B, moving B right makes A its parent and adds one to
            // the indent of B and of each task from its GetThisAndChildren.
            Business.Entities.Task PriorTask = this._task.GetPriorTask();
            Business.Entities.Task PriorParent = this._task.ParentTask;

            this._task.ParentList.SetTaskParent(this._task, PriorTask.id);
            
            List<Business.Entities.Task> thisTaskAndChildren = _task.GetThisAndChildren();
            foreach (Business.Entities.Task t in thisTaskAndChildren)
            {
                t.IndentLevel++;
            }


            List<Business.Entities.Task> ChangedTasks = new List<Business.Entities.Task>();
            ChangedTasks.AddRange(thisTaskAndChildren);
            ChangedTasks.Add(PriorTask);
            // PriorParent is null when _task was top-level, and OnTaskChanged skips it.
            ChangedTasks.Add(PriorParent);

            OnTaskChanged(ChangedTasks, ChangeType.MoveHorizontal);
        }
        private void UpPic_Click(object sender, System.EventArgs e)
        {
            if (!UpPic.Enabled) return;

            Timing.Reset();
            Business.Entities.Task PriorTask = this._task.GetPriorTask();
            Timing.Time(1);

            List<Business.Entities.Task> thisTaskAndChildren = _task.GetThisAndChildren();
            List<Business.Entities.Task> PriorTaskAndChildren = PriorTask.GetThisAndChildren();
            // Example: if the prior task has ordinal 3 and _task has ordinal 5 with three tasks in
            // its list, _task is lowered by 2 to ordinal 3 and the prior task is raised by 3 to
            // ordinal 6.
            int MoveBy = _task.Ordinal - PriorTask.Ordinal;
            _task.AddOrdinalDeep(-MoveBy);
            PriorTask.AddOrdinalDeep(thisTaskAndChildren.Count);
            // Both lists were built before the shift, so merging them hands both moved blocks to
            // one update pass and one TasksChanged event.
            thisTaskAndChildren.AddRange(PriorTaskAndChildren);

            Timing.Time(2);
            OnTaskChanged(thisTaskAndChildren, ChangeType.MoveVertical);
            Timing.Time(999);
            Timing.WriteToTrace();
        }


        private void DownPic_Click(object sender, System.EventArgs e)
        {
            if (!DownPic.Enabled) return;

            Business.Entities.Task NextTask = this._task.ParentList.GetNextSibling(_task);

            List<Business.Entities.Task> thisTaskAndChildren = _task.GetThisAndChildren();
            List<Business.Entities.Task> NextTaskAndChildren = NextTask.GetThisAndChildren();
            // Example: if _task has ordinal 4 and the next sibling has ordinal 7 with two tasks in
            // its list, the next sibling drops by 3 to ordinal 4 and _task rises by 2 to ordinal
            // 6.
            int MoveBy = NextTask.Ordinal - _task.Ordinal;
            NextTask.AddOrdinalDeep(-MoveBy);
            _task.AddOrdinalDeep(NextTaskAndChildren.Count);
            thisTaskAndChildren.AddRange(NextTaskAndChildren);

            OnTaskChanged(thisTaskAndChildren, ChangeType.MoveVertical);
        }

        
        
        /// <summary>
        /// Null is accepted, and it leaves only the edit and menu buttons usable.
        /// </summary>
        internal void SetSelectedTask(Business.Entities.Task _selectedTask)
        {
            _task = _selectedTask;
            SetEnabledPics();
        }

        public event EventHandler TasksChanged;

        private void OnTaskChanged(List<Business.Entities.Task> tasks, ChangeType Change)
        {
            TaskList parentList = null;

            // Null entries, such as a missing grandparent, are skipped. parentList ends up as the
            // list of the last non-null task.
            List<Business.Entities.Task> tasks2 = new List<Business.Entities.Task>();
            foreach (Business.Entities.Task task in tasks)
            {
                if (task != null)
                {
                    tasks2.Add(task);
                    this._outlook.UpdateTask(task, null, true);
                    parentList = task.ParentList;
                }
            }
            Timing.Time(100);

            // The event fires only when there is a subscriber and at least one non-null task.
            // Handlers receive TaskListEventArgs through the EventHandler signature and must cast
            // e to read it.
            if (TasksChanged != null && parentList != null)
            {
                TaskListEventArgs eventargs = new TaskListEventArgs() { ChangedList = parentList, ChangeType = Change, ChangedTasks = tasks2 };
                TasksChanged(this, eventargs);
            }
        }
        
        private void EditButton_Click(object sender, EventArgs e)
        {
            // Raised the same way whether the button shows the edit or the new icon, so telling
            // the two apart is left to the handler.
            if (EditClicked != null) EditClicked(this, e);
        }
        public event EventHandler EditClicked;

        private void MenuButton_MouseDown(object sender, MouseEventArgs e)
        {
            int MenuTop = -400;
            // The offset is negative so the menu opens above the button; it is scaled like the form.
            // Screens 320 pixels high use a smaller offset.
            if (Screen.PrimaryScreen.Bounds.Height == 320)
            {
                MenuTop = -110;
            }
            // Example: with a SizeFactor of 1.5 on a taller screen, the menu is placed at y = -600
            // relative to the button.
            MainMenu.Show(MenuButton, new Point(0, (int)(MenuTop * MobileContext.SizeFactor)));
        }

        private void NewButton_Click(object sender, EventArgs e)
        {
            if (EditClicked != null) EditClicked(this, e);
        }

        #region Icons
        /// <summary>
        /// Shared by all instances and loaded once, when the type is first used.
        /// </summary>
        private static Dictionary<string, WelsaviaIcon> Icons = new Dictionary<string, WelsaviaIcon>();
        static MoveUserControl()
        {
            AddIcon("left");
            AddIcon("right");
            AddIcon("up");
            AddIcon("down");
            AddIcon("menu");
            AddIcon("edit");
            AddIcon("new");
        }
        private static void AddIcon(string iconName)
        {
            // A repeated name would make Dictionary.Add throw. Any exception here fails the static
            // constructor, so later uses of the type throw TypeInitializationException.
            WelsaviaIcon icon = new WelsaviaIcon("pics/icons/40/" + iconName);
            icon.LoadAll();
            Icons.Add(iconName, icon);
        }
        #endregion
        
        /// <summary>
        /// Dispose embedded variables validly
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Embed visible components
        /// </summary>
        private void InitializeComponent()
        {
            this.EditButton = new ImageButton();
            this.LeftPic = new ImageButton();
            this.RightPic = new ImageButton();
            this.UpPic = new ImageButton();
            this.DownPic = new ImageButton();
            this.MenuButton = new ImageButton();
            this.MainMenu = new System.Windows.Forms.ContextMenu();
            ((System.ComponentModel.ISupportInitialize)(this.EditButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MenuButton)).BeginInit();
            this.SuspendLayout();
            // 
            // EditButton
            // 
            this.EditButton.Location = new System.Drawing.Point(55, 3);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(80, 80);
            this.EditButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // LeftPic
            // 
            this.LeftPic.Location = new System.Drawing.Point(200, 9);
            this.LeftPic.Name = "LeftPic";
            this.LeftPic.Size = new System.Drawing.Size(80, 80);
            this.LeftPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.LeftPic.Click += new System.EventHandler(this.LeftPic_Click);
            // 
            // RightPic
            // 
            this.RightPic.Location = new System.Drawing.Point(263, 0);
            this.RightPic.Name = "RightPic";
            this.RightPic.Size = new System.Drawing.Size(80, 80);
            this.RightPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.RightPic.Click += new System.EventHandler(this.RightPic_Click);
            // 
            // UpPic
            // 
            this.UpPic.Location = new System.Drawing.Point(130, 3);
            this.UpPic.Name = "UpPic";
            this.UpPic.Size = new System.Drawing.Size(80, 80);
            this.UpPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.UpPic.Click += new System.EventHandler(this.UpPic_Click);
            // 
            // DownPic
            // 
            this.DownPic.Location = new System.Drawing.Point(358, 3);
            this.DownPic.Name = "DownPic";
            this.DownPic.Size = new System.Drawing.Size(80, 80);
            this.DownPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.DownPic.Click += new System.EventHandler(this.DownPic_Click);
            // 
            // MenuButton
            // 
            this.MenuButton.Location = new System.Drawing.Point(0, 0);
            this.MenuButton.Name = "MenuButton";
            this.MenuButton.Size = new System.Drawing.Size(80, 80);
            this.MenuButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.MenuButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MenuButton_MouseDown);

            // 
            // MoveUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = Color.Black;
            this.Controls.Add(this.EditButton);
            this.Controls.Add(this.LeftPic);
            this.Controls.Add(this.RightPic);
            this.Controls.Add(this.UpPic);
            this.Controls.Add(this.DownPic);
            this.Controls.Add(this.MenuButton);

            this.Name = "MoveUserControl";
            this.Size = new System.Drawing.Size(492, 92);
            ((System.ComponentModel.ISupportInitialize)(this.EditButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MenuButton)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// UpdateTask is called on this for each non-null changed task in OnTaskChanged.
        /// </summary>
        private TorsaRio.Entities.MobileOutlookApi _outlook;

        /// <summary>
        /// Starts empty; SetMenu moves items into it, and MenuButton_MouseDown shows it above the
        /// menu button.
        /// </summary>
        private System.Windows.Forms.ContextMenu MainMenu;
        private ImageButton LeftPic;
        private ImageButton RightPic;
        private ImageButton UpPic;
        private ImageButton DownPic;
        private ImageButton MenuButton;
        private ImageButton EditButton;
        private int i;
    }
}
