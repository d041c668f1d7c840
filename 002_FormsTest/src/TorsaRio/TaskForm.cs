/*
 * Shows the locally stored task lists, one scrollable listbox per list with paging, and keeps them
 * in step with Google through a sync. On load the task tree is read from the local store into
 * _root, the combo box is filled with list names, and choosing a list swaps which listbox sits on
 * the form. Checks, edits, moves and deletes are written to the local store through _outlook at
 * once, and then either the affected rows are updated or the page is rebuilt. A sync runs on a
 * worker thread with the UI disabled, and its result is handed back to the UI thread through
 * Invoke, which re-reads the store. _listPages, _pagingButtons and _listControls must be rebuilt
 * together, because paging handlers and row lookups depend on all three.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web;
using System.Runtime.InteropServices;
using System.Threading;
using Business.Entities;
using Business.Logic;
using TorsaRio.UserControls;
using TorsaRio.Entities;
using Microsoft.Win32;
using Business;
namespace TorsaRio
{
    public class TaskForm : Form
    {
        private const int SW_MINIMIZED = 6;
        /// <summary>
        /// Set on the worker thread during a sync and read afterwards only for its error package;
        /// cleared at the start of each sync so an old error is not reported again.
        /// </summary>
        Syncer _syncer;
        /// <summary>
        /// True between Activated and Deactivate; the background timer syncs only while this is
        /// false.
        /// </summary>
        bool _isActive;
        /// <summary>
        /// One font shared by every task row.
        /// </summary>
        static Font TaskElemFont = new Font(FontFamily.GenericSansSerif, 14f);
        MobileOutlookApi _outlook;
        GoogleApi _google;
        /// <summary>
        /// The task tree last read from the local store. Each FetchOutlookTasks replaces it
        /// wholesale, so listboxes built from an earlier tree are thrown away there.
        /// </summary>
        TasksRoot _root;
        EditForm _editForm;
        Task _selectedTask;
        /// <summary>
        /// Keyed by TaskList.name, while _listPages is keyed by NameSafe; InitListControls rebuilds
        /// both together.
        /// </summary>
        Dictionary<string, SmoothListbox> _listControls;
        /// <summary>
        /// Zero-based page index per list, reset to 0 for every list whenever all listboxes are
        /// rebuilt.
        /// </summary>
        Dictionary<string, int> _listPages;
        /// <summary>
        /// The only listbox currently added to Controls; the other entries in _listControls exist
        /// but are off the form.
        /// </summary>
        SmoothListbox _currentListControl;
        /// <summary>
        /// Blocks a second sync from starting and keeps delete and edit disabled while a sync runs.
        /// </summary>
        bool _isSyncing;
        /// <summary>
        /// True while a modal edit or settings dialog is open, so the Deactivate it raises does not
        /// start an auto sync.
        /// </summary>
        bool _isShowingSubForm;
        SyncProgressControl _syncProgressControl;
        /// <summary>
        /// Saved with _lastListName before a refresh, so SetTasksFromActiveList can put the scroll
        /// position back once, when that same list is shown again.
        /// </summary>
        int _lastScrollPos;
        string _lastListName;
        NoListsControl _noListsControl;
        MoveUserControl _moveControl;
        /// <summary>
        /// Set in Closing so the Deactivate that follows does not start a sync.
        /// </summary>
        bool _isClosing;
        /// <summary>
        /// Set by Sync and Exit only when a sync actually started; Sync_WorkCompleted then closes
        /// the form.
        /// </summary>
        bool _closeAfterSync;
        /// <summary>
        /// Every paging button created and not yet cleaned up, each with its list's NameSafe in
        /// Tag.
        /// </summary>
        List<Button> _pagingButtons;

        public Task SelectedTask { get { return _selectedTask; } }
        public TaskForm()
        {
            InitializeComponent();
            _pagingButtons = new List<Button>();
            // The edit form is created here so its TaskUpdated handler is hooked before any edit.
            GetEditForm();
            this.Menu = null;
            // Full screen without borders as on the device, so Width and Height are the client area.
            this.FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// Re-reads all tasks from the local store and rebuilds the combo box, keeping the user's
        /// selected list if it is still there.
        /// </summary>
        private void FetchOutlookTasks()
        {
            _root = _outlook.GetOutlookTasks();
            // Captured before Items.Clear, because clearing the items drops the selection.
            object selectedList = ListComboBox.SelectedItem;
            if (_currentListControl != null)
            {
                _lastScrollPos = _currentListControl.ScrollPos;
                _lastListName = GetCurrentListName();
            }
            // The listboxes reference tasks of the old tree, so all are discarded. Setting
            // SelectedIndex or SelectedItem below raises SelectedIndexChanged, which reaches
            // SetTasksFromActiveList and rebuilds them from the new _root.
            ClearListControls();
            ListComboBox.Items.Clear();
            foreach (TaskList taskList in _root.lists)
            {
                // A list with an empty name is shown as Default.
                ListComboBox.Items.Add(taskList.name == string.Empty ? "Default" : taskList.name);

            }
            // On first load nothing was selected, so the first list is chosen; on a refresh the
            // earlier name is selected again.
            if (selectedList == null && ListComboBox.Items.Count > 0)
            {
                ListComboBox.SelectedIndex = 0;
            }
            else if (selectedList != null)
            {
                ListComboBox.SelectedItem = selectedList;
            }
            // If no item is selected after that, for instance because the earlier list no longer
            // exists, the first list is taken.
            if (ListComboBox.SelectedIndex < 0 && ListComboBox.Items.Count > 0)
            {
                ListComboBox.SelectedIndex = 0;
            }
            // With no lists at all, the placeholder takes the combo box's place.
            ShowNoListsControl(ListComboBox.Items.Count == 0);
        }
        string GetCurrentListName()
        {
            // Null when nothing is selected.
            return ListComboBox.SelectedItem as string;
        }
        /// <summary>
        /// Looks up the selected list in _root by its shown name; returns null when no list is
        /// selected.
        /// </summary>
        TaskList GetCurrentTaskList()
        {
            string ln = GetCurrentListName();
            if (ln != null)
            {
                return _root.GetListByName(ln);
            }
            return null;
        }
        /// <summary>
        /// The placeholder is created only the first time it must be shown and is then just hidden
        /// or shown. Its button starts a sync like the Synchronize menu item.
        /// </summary>
        void ShowNoListsControl(bool show)
        {
            if (_noListsControl == null)
            {
                if (show)
                {
                    _noListsControl = new NoListsControl(new EventHandler(SyncMenuItem_Click));
                    _noListsControl.Width = Width;
                    _noListsControl.Location = new Point(0, 0);
                    Controls.Add(_noListsControl);
                    _noListsControl.BringToFront();
                    // _moveControl must already exist, which Load ensures by calling
                    // ShowEditAndDelete before FetchOutlookTasks; bringing it forward keeps the
                    // bottom bar above the placeholder.
                    _moveControl.BringToFront();
                }
            }
            if (_noListsControl != null)
            {
                _noListsControl.Visible = show;
            }
            ListComboBox.Visible = !show;
        }
        /// <summary>
        /// Puts the listbox of the selected list on the form, first building every listbox if they
        /// were cleared, and takes the previous one off.
        /// </summary>
        void SetTasksFromActiveList()
        {
            string ln = GetCurrentListName();
            if (ln != null)
            {
                TaskList taskList = _root.GetListByName(ln);
                if (_listControls == null)
                {
                    InitListControls();
                }
                if (_currentListControl != null)
                {
                    Controls.Remove(_currentListControl);
                }
                // Throws KeyNotFoundException if the list was not in _root when the listboxes were
                // built.
                SmoothListbox lc = _listControls[taskList.name];
                _currentListControl = lc;
                Controls.Add(lc);
                // The saved scroll position is applied only once and only to the list it came
                // from.
                if (ln == _lastListName)
                {
                    _currentListControl.ScrollPos = _lastScrollPos;
                    _lastListName = null;
                }
            }
        }
        /// <summary>
        /// Disposes every listbox, taking the shown one off the form first, and sets _listControls
        /// to null so the next SetTasksFromActiveList rebuilds from _root.
        /// </summary>
        void ClearListControls()
        {
            if (_listControls != null)
            {
                foreach (SmoothListbox slb in _listControls.Values)
                {
                    if (slb == _currentListControl)
                    {
                        Controls.Remove(slb);
                        _currentListControl = null;
                    }
                    slb.Dispose();
                }
            }
            _listControls = null;
        }
        /// <summary>
        /// Rebuilds one list's listbox for its current page. Any old entry under the same name is
        /// disposed and replaced, and the paging buttons tagged with this list are dropped first so
        /// their handlers do not pile up. Example: with 20 tasks per page and page 1, tasks 20..39
        /// are shown, with a "Previous" button above and a "Next" button only if more than 40 tasks
        /// exist.
        /// </summary>
        void InitListControl(TaskList taskList)
        {
            SmoothListbox lc = new SmoothListbox();
            if (_listControls.ContainsKey(taskList.name))
            {
                _listControls[taskList.name].Dispose();
                _listControls.Remove(taskList.name);
            }
            lc.ClearControls();
            _listControls.Add(taskList.name, lc);
            // The listbox starts 4 pixels below the combo box: with the combo box at y 4 and 70
            // high that is 78.
            int listTop = ListComboBox.Height + ListComboBox.Location.Y + 4;
            lc.Location = new Point(0, listTop);
            int listBottomReduce = 0;
            // Before the bottom bar exists the list reaches to the form bottom.
            if (_moveControl != null)
            {
                listBottomReduce = _moveControl.Height;
            }
            // With a 536-high form, top 78 and a bar 60 high, the list would be 398 high.
            lc.Size = new Size(Width, Height - listTop - listBottomReduce);
            lc.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lc.DeadZone[0] = 0;
            lc.DeadZone[1] = 80;
            lc.BackColor = Color.Black;

            int y = 2;
            // Rows are laid out in ordinal order, so page boundaries follow that order.
            List<Task> children = taskList.SortedByOrdinal().child_entity;

            CleanupOldPagingButtons(taskList.NameSafe);
            // The page entry must already exist, set to 0 by InitListControls; a missing key
            // throws.
            int page = _listPages[taskList.NameSafe];
            // Every page after the first starts with a Previous panel, and the task rows start
            // below it.
            if (page > 0)
            {
                Control c = InsertPagingControl(taskList.NameSafe, lc, false, y);
                y += c.Height;
            }
            int tasksPerPage = MobileContext.Config.MaxTasksPerPage;
            // Example: 45 tasks, 20 per page, page 2: index 40, endIndex 60 clamped to 45, so 5
            // rows are shown and no Next panel follows.
            int index = page * tasksPerPage;
            int endIndex = index + tasksPerPage;
            if (endIndex > children.Count)
            {
                endIndex = children.Count;
            }
            for (; index < endIndex; index++)
            {
                Task child = children[index];
                CheckTaskControl tc = InsertListControl(lc, child, y);
                y += tc.Height;
            }
            // A Next panel is added only when tasks remain after this page.
            if (endIndex < children.Count)
            {
                InsertPagingControl(taskList.NameSafe, lc, true, y);
            }
        }
        /// <summary>
        /// Resets every list to page 0 and builds a listbox for each; null makes
        /// CleanupOldPagingButtons drop the paging buttons of all lists.
        /// </summary>
        void InitListControls()
        {
            _listControls = new Dictionary<string, SmoothListbox>();
            _listPages = new Dictionary<string, int>();
            CleanupOldPagingButtons(null);
            foreach (TaskList taskList in _root.lists)
            {
                _listPages[taskList.NameSafe] = 0;
                InitListControl(taskList);
            }
        }
        /// <summary>
        /// Appends below the item that is last in Items, or at 0 when the listbox is empty.
        /// </summary>
        CheckTaskControl InsertListControl(SmoothListbox listControl, Task task)
        {
            int y = 0;
            if (listControl.Items.Count > 0)
            {
                Control c = listControl.Items[listControl.Items.Count - 1];
                y = c.Location.Y + c.Height;
            }
            return InsertListControl(listControl, task, y);
        }
        /// <summary>
        /// Creates a row for the task, sized to the listbox's client width, and wires its selection
        /// and check events to this form before adding it at y.
        /// </summary>
        CheckTaskControl InsertListControl(SmoothListbox listControl, Task task, int y)
        {
            CheckTaskControl tc = new CheckTaskControl(task);
            tc.Width = Width;
            tc.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            tc.Font = TaskElemFont;
            tc.BackColor = Color.Black;
            tc.ForeColor = Color.Wheat;
            tc.CheckBoxAtRight = false;
            tc.CheckBoxAtRight = MobileContext.Config.RightHandedCheckBoxes;
            tc.Location = new Point(2, y);

            tc.Width = listControl.ClientSize.Width;
            tc.Selected += new EventHandler(CheckTaskControl_Selected);
            tc.CheckedChanged += new EventHandler(CheckTaskControl_CheckedChanged);
            tc.SetHeight();
            listControl.AddControl(tc);
            return tc;
        }
        /// <summary>
        /// Adds a 30-pixel panel holding one button and records the button in _pagingButtons so a
        /// later rebuild can unhook it. The Tag is used only for cleanup; the click handlers page
        /// whichever list is currently selected.
        /// </summary>
        Control InsertPagingControl(string listName, SmoothListbox listControl, bool next, int y)
        {
            Panel pc = new Panel();
            pc.Width = listControl.Width;
            pc.Height = 30;
            pc.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            pc.BackColor = Color.Black;
            pc.ForeColor = Color.Wheat;
            pc.Location = new Point(2, y);
            listControl.AddControl(pc);

            Button b = new Button();
            pc.Controls.Add(b);
            b.Font = ListComboBox.Font;
            b.Width = listControl.Width - 20;
            b.Height = ListComboBox.Height;
            b.BackColor = Color.FromArgb(30, 30, 30);
            b.ForeColor = Color.Gray;
            // The panel is as wide as the listbox and the button 20 narrower, so the button starts
            // at 10: with 480 wide the button is 460 wide at left 10.
            b.Left = (pc.Width - b.Width) / 2;
            string nextText = "Next {0} tasks";
            string prevText = "Previous {0} tasks";
            if (next)
            {
                // The label shows the page size, for example Next 20 tasks.
                b.Text = string.Format(nextText, MobileContext.Config.MaxTasksPerPage);
                b.Click += new EventHandler(PagingNextButton_Click);

            }
            else
            {
                b.Text = string.Format(prevText, MobileContext.Config.MaxTasksPerPage);
                b.Click += new EventHandler(PagingPreviousButton_Click);
            }
            b.Tag = listName;
            _pagingButtons.Add(b);
            return pc;
        }
        /// <summary>
        /// Null means the buttons of all lists. Matches are gathered in a second list because
        /// removing from _pagingButtons inside its own foreach would throw.
        /// </summary>
        void CleanupOldPagingButtons(string listName)
        {
            List<Control> ctls = new List<Control>();
            foreach (Button b in _pagingButtons)
            {
                if (listName == null || listName.Equals((string)b.Tag))
                {
                    b.Click -= new EventHandler(PagingNextButton_Click);
                    b.Click -= new EventHandler(PagingPreviousButton_Click);
                    b.Dispose();
                    ctls.Add(b);
                }
            }
            foreach (Control c in ctls)
            {
                _pagingButtons.Remove((Button)c);
            }
        }
        /// <summary>
        /// Moves the current list to the next page and rebuilds only that listbox;
        /// SetTasksFromActiveList then swaps the new listbox in, since the old one was disposed.
        /// </summary>
        void PagingNextButton_Click(object sender, EventArgs e)
        {
            TaskList taskList = GetCurrentTaskList();
            _listPages[taskList.NameSafe]++;
            InitListControl(taskList);
            SetTasksFromActiveList();
        }
        /// <summary>
        /// Same as Next with the page index decreased; the Previous button exists only on pages
        /// above 0, so the index stays at 0 or more.
        /// </summary>
        void PagingPreviousButton_Click(object sender, EventArgs e)
        {
            TaskList taskList = GetCurrentTaskList();
            _listPages[taskList.NameSafe]--;
            InitListControl(taskList);
            SetTasksFromActiveList();
        }
        /// <summary>
        /// Creates the bottom bar once at load, centred and flush with the bottom edge, and routes
        /// its edit and change events to this form.
        /// </summary>
        void ShowEditAndDelete()
        {
            _moveControl = new MoveUserControl(this, _outlook);
            _moveControl.SetMenu(OptionsMenuItem);
            _moveControl.EditClicked += new EventHandler(EditMenuItem_Click);
            int ypos = Height - _moveControl.Height;
            int xpos = (Width - _moveControl.Width) / 2;
            _moveControl.Location = new Point(xpos, ypos);
            _moveControl.TasksChanged += new EventHandler(MoveControl_TasksChanged);
            Controls.Add(_moveControl);
            _moveControl.BringToFront();
            if (_currentListControl != null)
            {
                // Shrinks the listbox already shown so the bar does not hide its last rows;
                // listboxes built later subtract the bar height in InitListControl.
                _currentListControl.Height -= _moveControl.Height;
            }
        }
        /// <summary>
        /// Needs _moveControl. New task needs at least one list; delete needs a selection and no
        /// sync running.
        /// </summary>
        void EnableMenuItems()
        {
            NewTaskMenuItem.Enabled = ListComboBox.Items.Count > 0;
            DeleteTaskMenuItem.Enabled = _selectedTask != null && !_isSyncing;
            _moveControl.EnableEdit = !_isSyncing && ListComboBox.Items.Count > 0;
            _moveControl.SetSelectedTask(_selectedTask);
        }
        /// <summary>
        /// Returns only task rows, in Items order, leaving out paging panels.
        /// </summary>
        List<CheckTaskControl> GetCheckTaskControls(SmoothListbox listBox)
        {
            int count = listBox.Items.Count;
            List<CheckTaskControl> ctl = new List<CheckTaskControl>(count);
            for (int i = 0; i < count; i++)
            {
                Control itm = listBox.Items[i];
                if (itm is CheckTaskControl)
                {
                    ctl.Add((CheckTaskControl)itm);
                }
            }
            return ctl;
        }
        /// <summary>
        /// Restacks the task rows in ordinal order, starting from the top of the highest row, so a
        /// moved or removed row leaves no gap or overlap; paging panels are not moved. Example:
        /// rows 40 and 50 high starting at 32 end up at 32 and 72.
        /// </summary>
        void Reposition()
        {
            // No list is shown while the device has none (a dialog over NoListsControl refreshes the form).
            if (_currentListControl == null || _currentListControl.Items.Count < 1)
            {
                return;
            }
            int top = GetFirstTaskTop();
            var tasks = GetCheckTaskControls(_currentListControl).OrderBy(p => p.Task.Ordinal);
            foreach (var ctl in tasks)
            {
                Point p = ctl.Location;
                if (p.Y != top)
                {
                    ctl.Location = new Point(ctl.Location.X, top);
                }
                top += ctl.Height;
            }
            _currentListControl.LayoutItems();
        }
        /// <summary>
        /// Smallest Top among the task rows, which keeps the space of a Previous panel above them;
        /// 0 when there are no rows.
        /// </summary>
        int GetFirstTaskTop()
        {
            int top = int.MaxValue;
            foreach (Control c in _currentListControl.Items)
            {
                if (c is CheckTaskControl)
                {
                    int itop = ((CheckTaskControl)c).Top;
                    if (itop < top)
                    {
                        top = itop;
                    }
                }
            }
            if (top == int.MaxValue)
            {
                top = 0;
            }
            return top;
        }
        /// <summary>
        /// Restacks the rows before each repaint of the form.
        /// </summary>
        public override void Refresh()
        {
            Reposition();
            base.Refresh();
        }
        /// <summary>
        /// Searches only the shown listbox by reference; returns null when the task's row is on
        /// another page or list.
        /// </summary>
        CheckTaskControl GetControlByTask(Task task)
        {
            if (_currentListControl == null)
            {
                return null;
            }
            var ctls = GetCheckTaskControls(_currentListControl);
            foreach (var ctl in ctls)
            {
                if (ctl.Task == task)
                {
                    return ctl;
                }
            }
            return null;
        }
        bool UserIsLoggedIn()
        {
            // Either a GoogleApi already exists or stored cookies allow one to be built.
            return _google != null || MobileContext.Config.Cookies != null;
        }
        /// <summary>
        /// Does nothing while a sync runs. When logged in, a fresh GoogleApi is built from the
        /// stored cookies on every call, so changed settings take effect; otherwise the user is
        /// told to log in and no sync starts.
        /// </summary>
        void LoginAndSync(bool showProgress)
        {
            if (_isSyncing)
            {
                return;
            }
            if (!UserIsLoggedIn())
            {
                MessageBox.Show("Enter your Google credentials in the settings form in order to synchronize.", "Authentication required");
            }
            else
            {
                _google = new GoogleApi(new EvvoMex.Json.JsonApi(), MobileContext.Config.Cookies, MobileContext.Config.GoogleAppsDomainOrNull);
            }
            if (_google != null)
            {
                SynchronizeAsync(showProgress);
            }
        }
        /// <summary>
        /// CheckTaskControl.DisableAll is static, so it turns every task row on or off at once.
        /// EnableMenuItems runs last so delete and edit follow the sync flag.
        /// </summary>
        void EnableAll(bool enable)
        {
            EditMenuItem.Enabled = enable;
            OptionsMenuItem.Enabled = enable;
            _moveControl.Enabled = enable;
            CheckTaskControl.DisableAll = !enable;
            if (_noListsControl != null)
            {
                _noListsControl.Enabled = enable;
            }
            EnableMenuItems();
        }
        /// <summary>
        /// Applies the setting to the rows of every listbox, not only the one shown.
        /// </summary>
        void SetRightOrLeftHanded()
        {
            if (_listControls == null)
            {
                return;
            }

            foreach (var lc in _listControls.Values)
            {
                foreach (var c in GetCheckTaskControls(lc))
                {
                    c.CheckBoxAtRight = MobileContext.Config.RightHandedCheckBoxes;
                }
            }
        }
        /// <summary>
        /// The combo box height scales with SizeFactor: with a factor of 1.0 the heights are 40, 55
        /// or 70.
        /// </summary>
        void SetFontSize()
        {
            if (MobileContext.Config.FontSize == FontSizeEnum.Small)
            {
                ListComboBox.Font = MobileContext.TextFontSmall;
                ListComboBox.Height = (int)(MobileContext.SizeFactor * 40f);
            }
            if (MobileContext.Config.FontSize == FontSizeEnum.Medium)
            {
                ListComboBox.Font = MobileContext.TextFontMedium;
                ListComboBox.Height = (int)(MobileContext.SizeFactor * 55f);
            }
            if (MobileContext.Config.FontSize == FontSizeEnum.Large)
            {
                ListComboBox.Font = MobileContext.TextFontLarge;
                ListComboBox.Height = (int)(MobileContext.SizeFactor * 70f);
            }
        }
        /// <summary>
        /// The progress control sits above the bottom bar and is given to GoogleApi here and to
        /// Syncer on the worker thread.
        /// </summary>
        void SynchronizeAsync(bool showProgress)
        {
            _syncProgressControl = null;
            _syncer = null;
            if (showProgress)
            {
                _syncProgressControl = new SyncProgressControl();
                _google.ProgressIndicator = _syncProgressControl;
                _syncProgressControl.Location = new Point(0, Height - _syncProgressControl.Height - _moveControl.Height);
                _syncProgressControl.Width = Width;
                _syncProgressControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                Controls.Add(_syncProgressControl);
                _syncProgressControl.BringToFront();
            }
            // The flag and disabled UI are set before the thread starts, so no second sync or edit
            // can begin in between.
            _isSyncing = true;
            EnableAll(false);

            Thread workerThread = new Thread(new ThreadStart(Sync_DoWork));
            workerThread.Start();
        }
        /// <summary>
        /// Runs on the worker thread with its own MobileOutlookApi instance: it fetches the Google
        /// lists, reads the local store, syncs the two, commits the queued actions, and reports to
        /// Sync_WorkCompleted on the UI thread.
        /// </summary>
        void Sync_DoWork()
        {
            try
            {
                MobileOutlookApi outlook = new MobileOutlookApi();
                TasksRoot googleRoot = _google.GetAllLists();
                if (_syncProgressControl != null)
                {
                    _syncProgressControl.NextMajorStep();
                }
                TasksRoot outlookRoot = outlook.GetOutlookTasks();
                if (_syncProgressControl != null)
                {
                    _syncProgressControl.NextMajorStep();
                }
                // The actions are queued and then committed together, as the desktop does, so new
                // device tasks are not fetched back as new Google tasks in the same run.
                var transHandler = new TransactionHandler(false, 1) { TestRun = true };
                _syncer = new Syncer(_google, outlook, new Business.Entities.Config.SyncConfig(), transHandler);
                _syncer.ProgressIndicator = _syncProgressControl;
                _syncer.Sync(googleRoot, outlookRoot);
                transHandler.CommitAll(_syncer.SaveSyncHistory);
                // Invoke on a disposed form would throw, so the result is dropped if the form is
                // gone.
                if (!IsDisposed)
                {
                    this.Invoke(new SyncWorkCompleteHandler(Sync_WorkCompleted), null as Exception);
                }
            }
            catch (Exception e)
            {
                // Any failure in the steps above is passed to the same completion handler.
                Trace.WriteLine("Google Fetch failed");
                if (!IsDisposed)
                {

                    this.Invoke(new SyncWorkCompleteHandler(Sync_WorkCompleted), e);
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread. On failure the most specific error package is shown: Google's
        /// first, then the syncer's, else one built from the exception. On success the store is
        /// re-read, and in both cases the progress control is removed and the UI enabled again.
        /// </summary>
        void Sync_WorkCompleted(Exception ex)
        {
            if (ex != null)
            {
                ErrorPackage pack = new SyncErrorPackage();
                if (_google != null && _google.ErrorPackage != null)
                {
                    pack = _google.ErrorPackage;
                }
                else if (_syncer != null && _syncer.ErrorPackage != null)
                {
                    pack = _syncer.ErrorPackage;
                }
                else
                {
                    pack.ExceptionMessage = ex.Message;
                    pack.ExceptionStackTrace = ex.StackTrace;
                }
                ErrorForm ef = new ErrorForm(pack);
                ef.ShowDialog("Error: " + ex.Message, "Synchronization failed");
            }
            else
            {
                FetchOutlookTasks();
            }
            if (_syncProgressControl != null)
            {
                Controls.Remove(_syncProgressControl);
                _syncProgressControl.Dispose();
                _google.ProgressIndicator = null;
                _syncProgressControl = null;
            }
            _isSyncing = false;
            EnableAll(true);
            // Set by Sync and Exit; the form closes even if the sync failed, after the error has
            // been shown.
            if (_closeAfterSync)
            {
                Close();
            }
        }
        /// <summary>
        /// A null task means a new task in the currently selected list. The flag brackets the call
        /// so a Deactivate raised during it does not start an auto sync.
        /// </summary>
        void Edit(Task task)
        {
            if (task == null)
            {
                task = new Task();
                task.ListId = _root.GetListByName(GetCurrentListName()).id;
            }
            _isShowingSubForm = true;
            GetEditForm().NewTask(task);
            _isShowingSubForm = false;
        }
        /// <summary>
        /// The edit form is reused until disposed; a new one gets its TaskUpdated handler hooked
        /// once.
        /// </summary>
        EditForm GetEditForm()
        {
            if (_editForm == null || _editForm.IsDisposed)
            {
                _editForm = new EditForm();
                _editForm.TaskUpdated += new TaskEventHandler(EditForm_TaskUpdated);
            }
            return _editForm;
        }
        /// <summary>
        /// Order matters: config before fonts, SetSizeFactor before SetFontSize, and
        /// ShowEditAndDelete before FetchOutlookTasks and EnableAll, because those use
        /// _moveControl. Declining the license closes the form.
        /// </summary>
        private void TaskForm_Load(object sender, EventArgs e)
        {

            if (Business.Context.JsonApi == null)
            {
                Business.Context.JsonApi = new EvvoMex.Json.JsonApi();
            }
            if (MobileContext.Config == null)
            {
                MobileContext.Config = Config.Load();
            }
            _outlook = new MobileOutlookApi();
            SetSizeFactor();
            SetFontSize();
            ShowEditAndDelete();
            FetchOutlookTasks();
            EnableAll(true);
            Business.Entities.SyncHistory.GetInstance();
            bool showMain = true;
            if (!MobileContext.Config.IsLicenseAccepted)
            {
                LicenseForm licenseForm = new LicenseForm();
                var result = licenseForm.ShowDialog();
                showMain = result == DialogResult.OK;
                if (showMain)
                {
                    MobileContext.Config.IsLicenseAccepted = true;
                    MobileContext.Config.Save();
                } 
               
            }
            if (showMain)
            {
                ShowWarningsFromOutlookFetch();
                // Auto sync at start needs stored cookies as well as the setting.
                if (MobileContext.Config.AutoSyncOnStart && MobileContext.Config.Cookies != null)
                {
                    LoginAndSync(true);
                }
                if (MobileContext.Config.IsNew)
                {
                    ShowSettings();
                }
            }
            else
            {
                Close();
            }
            SetBackgroundSyncer();
        }
        /// <summary>
        /// Ratio of the combo box height to 70, its layout height, so an unscaled layout gives 1.0
        /// and a DPI-scaled one scales the other sizes in step.
        /// </summary>
        void SetSizeFactor()
        {
            MobileContext.SizeFactor = (float)ListComboBox.Height / 70f;
        }
        /// <summary>
        /// Shows the parse warnings of the last store read once, then clears the log so they are
        /// not shown again.
        /// </summary>
        void ShowWarningsFromOutlookFetch()
        {
            if (_outlook == null)
            {
                return;
            }
            if (_outlook.ErrorLog != null)
            {
                ErrorPackage pack = new ErrorPackage();
                pack.ExceptionMessage = "(Outlook Parse Warnings)";
                pack.ExceptionStackTrace = _outlook.ErrorLog;
                ErrorForm ef = new ErrorForm(pack);
                ef.ShowDialog("Some of the data in the local task list was corrupted. This may or may not cause "
                    + "problems upon next synchronization. To help improving this software, you can click Send Error Report below.", "Warning");
                _outlook.ErrorLog = null;
            }
        }
        /// <summary>
        /// True if any changed task has no row on the shown page, for example when the first task
        /// of page 1 is moved up onto page 0.
        /// </summary>
        bool VerticalMoveBeyondPage(TaskListEventArgs args)
        {
            foreach (Task t in args.ChangedTasks)
            {
                bool hasTask = false;
                foreach (Control c in _currentListControl.Items)
                {
                    if (c is CheckTaskControl)
                    {
                        CheckTaskControl ctc = (CheckTaskControl)c;
                        if (ctc.Task == t)
                        {
                            hasTask = true;
                            break;
                        }
                    }
                }
                if (!hasTask)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A vertical move either restacks the rows or, when a task left the page, rebuilds it and
        /// clears the selection; other changes just refresh the affected rows. The selection is
        /// then marked again by id.
        /// </summary>
        void MoveControl_TasksChanged(object sender, EventArgs e)
        {
            // The bar raises this event with TaskListEventArgs, which is used without a null
            // check.
            TaskListEventArgs args = e as TaskListEventArgs;
            Task selectedTask = _selectedTask;
            if (args.ChangeType == ChangeType.MoveVertical)
            {
                if (VerticalMoveBeyondPage(args))
                {
                    InitListControl(args.ChangedList);
                    SetTasksFromActiveList(); 
                    DeselectAll();
                    selectedTask = null;
                }
                else
                {
                    Reposition();
                }
            }
            else
            {
                foreach (Task t in args.ChangedTasks)
                {
                    CheckTaskControl ctl = GetControlByTask(t);
                    if (ctl != null)
                    {

                        ctl.UpdateData();
                        ctl.Refresh();
                    }
                }
            }
            _selectedTask = selectedTask;
            if (_selectedTask != null)
            {
                var cts = GetCheckTaskControls(_currentListControl);
                foreach (var c in cts)
                {
                    if (c.Task.id == _selectedTask.id)
                    {
                        c.IsSelected = true;
                    }
                }
            }
            _moveControl.UpdateEnabling();
        }
        /// <summary>
        /// The checked state is written to the local store at once and the task marked as changed.
        /// </summary>
        void CheckTaskControl_CheckedChanged(object sender, EventArgs e)
        {
            CheckTaskControl tc = (CheckTaskControl)sender;
            _outlook.UpdateTask(tc.Task, null);
            _outlook.Touch(tc.Task);
        }
        void CheckTaskControl_Selected(object sender, EventArgs e)
        {
            SelectedTaskChanged((CheckTaskControl)sender);
        }
        /// <summary>
        /// Keeps a single selection: every other row is deselected, and the changed row's own
        /// IsSelected decides whether its task becomes selected or the selection is cleared.
        /// </summary>
        void SelectedTaskChanged(CheckTaskControl changed)
        {
            var ctls = GetCheckTaskControls(_currentListControl);

            foreach (var ctl in ctls)
            {

                if (ctl != changed)
                {
                    ctl.IsSelected = false;
                }
                else
                {
                    if (ctl.IsSelected)
                    {
                        _selectedTask = ctl.Task;
                    }
                    else
                    {
                        _selectedTask = null;
                    }
                    EnableMenuItems();
                }

            }
        }
        /// <summary>
        /// Clears the selection and updates the menus and bottom bar to match.
        /// </summary>
        void DeselectAll()
        {
            var ctls = GetCheckTaskControls(_currentListControl);
            foreach (var ctl in ctls)
            {
                ctl.IsSelected = false;
            }
            _selectedTask = null;
            EnableMenuItems();
        }
        private void ListComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selection is cleared before switching so menus and bar never point at a task of
            // another list; with _selectedTask already null, SelectedTaskChanged leaves it null
            // and updates the menus.
            if (_selectedTask != null)
            {
                CheckTaskControl ctc = GetControlByTask(_selectedTask);
                _selectedTask = null;
                if (ctc != null)
                {
                    ctc.IsSelected = false;
                    SelectedTaskChanged(ctc);
                }
            }

            SetTasksFromActiveList();

        }
        private void SyncMenuItem_Click(object sender, EventArgs e)
        {
            LoginAndSync(true);
        }

        private void LogMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the trace text box.
            TraceOutputTextBox.Visible = !TraceOutputTextBox.Visible;
        }

        private void CloseMenuItem_Click(object sender, EventArgs e)
        {
     
            Close();
        }


        void EditMenuItem_Click(object sender, EventArgs e)
        {
            Edit(_selectedTask);
        }
        /// <summary>
        /// If the task has a row on the shown page, that row is updated. Otherwise the task is new:
        /// it is added to the current list with an ordinal after the highest one, its row is added
        /// and selected, and it is inserted into the local store.
        /// </summary>
        void EditForm_TaskUpdated(object sender, TaskEventArgs args)
        {
            bool doInsert = true;
            var ctls = GetCheckTaskControls(_currentListControl);
            foreach (CheckTaskControl tc in ctls)
            {
                if (tc.Task == args.Task)
                {
                    tc.UpdateData();
                    doInsert = false;
                }
            }
            string listName = null;
            if (doInsert)
            {
                listName = GetCurrentListName(); 
                TaskList tl = _root.GetListByName(listName);
                // Measured before AddTask. Example: 20 per page on page 0 with 25 tasks: 20 is
                // less than 25, so after the add the count is 26 and page (26 - 1) / 20 = 1 is
                // shown.
                bool hasNextPage = (_listPages[tl.NameSafe] + 1) * MobileContext.Config.MaxTasksPerPage < tl.child_entity.Count;
                tl.AddTask(args.Task);
                args.Task.Ordinal = tl.GetMaxOrdinal() + 100;
                if (hasNextPage)
                {
                    // The new task sorts last, so the last page is shown with it rather than laying
                    // its row over this page's Next panel.
                    _listPages[tl.NameSafe] = (tl.child_entity.Count - 1) / MobileContext.Config.MaxTasksPerPage;
                    InitListControl(tl);
                    SetTasksFromActiveList();
                }
                // After a page rebuild the row already exists; otherwise it is appended to the
                // shown listbox.
                CheckTaskControl tc = GetControlByTask(args.Task) ?? InsertListControl(_currentListControl, args.Task);
                tc.IsSelected = true;
                SelectedTaskChanged(tc);
                _outlook.InsertTask(args.Task, listName);
            }
            else
            {
                _outlook.UpdateTask(args.Task, listName);
            }
            _outlook.Touch(args.Task);
            Reposition();
            // Scrolls to the end, where a new task's row is placed.
            _currentListControl.ScrollToBottom();
        }
        private void SettingsMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }
        /// <summary>
        /// After the dialog, wiped tasks are re-read, or a changed checkbox side is applied to all
        /// rows; fonts, the sync timer and menus are always reapplied.
        /// </summary>
        void ShowSettings()
        {
            bool oldCheckBoxSetting = MobileContext.Config.RightHandedCheckBoxes;
            SettingsForm sf = new SettingsForm();
            _isShowingSubForm = true;
            sf.ShowDialog();
            if (sf.TasksWiped)
            {
                FetchOutlookTasks();
            }
            else if (oldCheckBoxSetting != MobileContext.Config.RightHandedCheckBoxes)
            {
                SetRightOrLeftHanded();
            }
            sf.Dispose();
            SetFontSize();
            SetBackgroundSyncer();
            EnableMenuItems();
            _isShowingSubForm = false;
        }
        /// <summary>
        /// Minutes become milliseconds: 15 gives 900000. The timer is stopped before the interval
        /// changes so it restarts with the new one.
        /// </summary>
        void SetBackgroundSyncer()
        {
            if (MobileContext.Config.AutoSyncInBackground)
            {
                Synctimer.Enabled = false;
                Synctimer.Interval = MobileContext.Config.AutoSyncIntervalMinutes * 1000 * 60;
                Synctimer.Enabled = true;
                return;
            }
            Synctimer.Enabled = false;
        }
        /// <summary>
        /// Runs only with a selected task, since the menu item is disabled otherwise. With no
        /// subtasks the rows are just restacked; with subtasks the whole store is re-read.
        /// </summary>
        private void DeleteTaskMenuItem_Click(object sender, EventArgs e)
        {
            TaskList taskList = _root.GetList(_selectedTask.ListId);
            if (taskList != null)
            {
                Task parentTask = _selectedTask.ParentTask;
                // Counted before DeleteTask, which may change the task's children.
                int nChildren = _selectedTask.Children.Count;

                taskList.DeleteTask(_selectedTask);

                _outlook.DeleteTask(_selectedTask.OutlookTask);
                if (parentTask != null)
                {
                    // The parent is written back so the local store matches the tree after the
                    // child is gone.
                    _outlook.UpdateTask(parentTask, null);
                }
                _currentListControl.Items.Remove(GetControlByTask(_selectedTask));
                _selectedTask = null;
                // Marks the local store as changed now for the sync history.
                Business.Entities.SyncHistory.GetInstance().OutlookLastModified = DateTime.Now;
                if (nChildren == 0)
                {
                    Reposition();
                }
                else
                {
                    FetchOutlookTasks();
                }
                EnableMenuItems();
            }
        }

        private void NewTaskMenuItem_Click(object sender, EventArgs e)
        {
            Edit(null);
        }

        private void TaskForm_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The flag stops the Deactivate that follows from syncing; the sync history is saved.
        /// </summary>
        private void TaskForm_Closing(object sender, CancelEventArgs e)
        {
            _isClosing = true;
            Business.Entities.SyncHistory.GetInstance().Save();
        }

        private void TaskForm_Deactivate(object sender, EventArgs e)
        {
            _isActive = false;
            // Auto sync on leaving the form is skipped while syncing, closing or showing a dialog,
            // and without stored cookies.
            if (!_isSyncing && (!_isClosing && !_isShowingSubForm) && MobileContext.Config.AutoSyncOnClose && MobileContext.Config.Cookies != null)
            {
                LoginAndSync(true);
            }
        }

        /// <summary>
        /// When started in the background, HideTimer minimises the form 2 seconds after its first
        /// activation; the flag is cleared so it happens once.
        /// </summary>
        private void TaskForm_Activated(object sender, EventArgs e)
        {
            _isActive = true;
            if (MobileContext.StartInBackground)
            {
                MobileContext.StartInBackground = false;
                HideTimer.Enabled = true;
            }
        }

        /// <summary>
        /// The sync runs on a worker thread that reports to this form, so the form closes when the
        /// sync has finished (Sync_WorkCompleted), or at once when no sync started.
        /// </summary>
        private void SyncAndExitMenuItem_Click(object sender, EventArgs e)
        {
            LoginAndSync(true);
            // _isSyncing is true here only if LoginAndSync started a sync.
            _closeAfterSync = _isSyncing;
            if (!_closeAfterSync)
            {
                Close();
            }
        }

        /// <summary>
        /// Syncs only while the form is inactive, so the user is not interrupted while working.
        /// </summary>
        private void Synctimer_Tick(object sender, EventArgs e)
        {
            if (!UserIsLoggedIn())
            {
                Trace.WriteLine("BG Sync skipped: User not logged in");
                return;
            }
            if (!_isActive)
            {

                Trace.WriteLine("Background sync triggered at " + DateTime.Now.ToLongTimeString()
                    + " Visible: " + Visible.ToString());
                LoginAndSync(true);
            }
            else
            {
                Trace.WriteLine("Background sync skipped");
            }
        }
        /// <summary>
        /// One-shot: the timer turns itself off after minimising.
        /// </summary>
        private void HideTimer_Tick(object sender, EventArgs e)
        {
            Minimize();
            HideTimer.Enabled = false;
        }
        void Minimize()
        {
            WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Signature used to hand the sync result to the UI thread through Invoke.
        /// </summary>
        private delegate void SyncWorkCompleteHandler(Exception ex);

        [DllImport("coredll.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        private IContainer components = null;
        private MainMenu MainMenu;
        private ComboBox ListComboBox;
        private MenuItem EditMenuItem;
        private TextBox TraceOutputTextBox;
        private MenuItem OptionsMenuItem;
        private MenuItem CloseMenuItem;
        private MenuItem SyncMenuItem;
        private MenuItem SettingsMenuItem;
        private MenuItem DeleteTaskMenuItem;
        private MenuItem NewTaskMenuItem;
        private MenuItem SyncAndExitMenuItem;
        private ContextMenu TheContextMenu;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        private Label ProxyLabel;
        /// <summary>
        /// The 1000 ms set below is replaced by SetBackgroundSyncer before the timer is enabled.
        /// </summary>
        private System.Windows.Forms.Timer Synctimer;
        private System.Windows.Forms.Timer HideTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, the list combo box, the trace box and both timers. The combo box at
        /// (3, 4), 70 high, is the reference for SizeFactor, and the form scales by DPI from 192.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainMenu = new MainMenu();
            this.EditMenuItem = new MenuItem();
            this.OptionsMenuItem = new MenuItem();
            this.CloseMenuItem = new MenuItem();
            this.SyncAndExitMenuItem = new MenuItem();
            this.SyncMenuItem = new MenuItem();
            this.SettingsMenuItem = new MenuItem();
            this.NewTaskMenuItem = new MenuItem();
            this.DeleteTaskMenuItem = new MenuItem();
            this.ListComboBox = new ComboBox();
            this.TraceOutputTextBox = new TextBox();
            this.TheContextMenu = new ContextMenu();
            this.menuItem1 = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.menuItem6 = new MenuItem();
            this.ProxyLabel = new Label();
            this.Synctimer = new System.Windows.Forms.Timer();
            this.HideTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.EditMenuItem);
            this.MainMenu.MenuItems.Add(this.OptionsMenuItem);
            // 
            // EditMenuItem
            // 
            this.EditMenuItem.Enabled = false;
            this.EditMenuItem.Text = "Edit";
            this.EditMenuItem.Click += new EventHandler(this.EditMenuItem_Click);
            // 
            // OptionsMenuItem
            // 
            this.OptionsMenuItem.MenuItems.Add(this.CloseMenuItem);
            this.OptionsMenuItem.MenuItems.Add(this.SyncAndExitMenuItem);
            this.OptionsMenuItem.MenuItems.Add(this.SyncMenuItem);
            this.OptionsMenuItem.MenuItems.Add(this.SettingsMenuItem);
            this.OptionsMenuItem.MenuItems.Add(this.NewTaskMenuItem);
            this.OptionsMenuItem.MenuItems.Add(this.DeleteTaskMenuItem);
            this.OptionsMenuItem.Text = "Menu";
            // 
            // CloseMenuItem
            // 
            this.CloseMenuItem.Text = "Exit";
            this.CloseMenuItem.Click += new EventHandler(this.CloseMenuItem_Click);
            // 
            // SyncAndExitMenuItem
            // 
            this.SyncAndExitMenuItem.Text = "Sync and Exit";
            this.SyncAndExitMenuItem.Click += new EventHandler(this.SyncAndExitMenuItem_Click);
            // 
            // SyncMenuItem
            // 
            this.SyncMenuItem.Text = "Synchronize";
            this.SyncMenuItem.Click += new EventHandler(this.SyncMenuItem_Click);
            // 
            // SettingsMenuItem
            // 
            this.SettingsMenuItem.Text = "Settings";
            this.SettingsMenuItem.Click += new EventHandler(this.SettingsMenuItem_Click);
            // 
            // NewTaskMenuItem
            // 
            this.NewTaskMenuItem.Text = "New task";
            this.NewTaskMenuItem.Click += new EventHandler(this.NewTaskMenuItem_Click);
            // 
            // DeleteTaskMenuItem
            // 
            this.DeleteTaskMenuItem.Text = "Delete task";
            this.DeleteTaskMenuItem.Click += new EventHandler(this.DeleteTaskMenuItem_Click);
            // 
            // ListComboBox
            // 
            this.ListComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ListComboBox.BackColor = Color.FromArgb(64, 64, 64);
            this.ListComboBox.Font = new Font("Tahoma", 18f, FontStyle.Regular);
            this.ListComboBox.ForeColor = Color.White;
            this.ListComboBox.Location = new Point(3, 4);
            this.ListComboBox.Name = "ListComboBox";
            this.ListComboBox.Size = new Size(474, 70);
            this.ListComboBox.TabIndex = 0;
            this.ListComboBox.SelectedIndexChanged += new EventHandler(this.ListComboBox_SelectedIndexChanged);
            // 
            // TraceOutputTextBox
            // 
            this.TraceOutputTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TraceOutputTextBox.BackColor = Color.FromArgb(64, 64, 64);
            this.TraceOutputTextBox.ForeColor = Color.Yellow;
            this.TraceOutputTextBox.Location = new Point(42, 116);
            this.TraceOutputTextBox.Multiline = true;
            this.TraceOutputTextBox.Name = "TraceOutputTextBox";
            this.TraceOutputTextBox.ScrollBars = ScrollBars.Vertical;
            this.TraceOutputTextBox.Size = new Size(409, 392);
            this.TraceOutputTextBox.TabIndex = 2;
            this.TraceOutputTextBox.Visible = false;
            // 
            // TheContextMenu
            // 
            this.TheContextMenu.MenuItems.Add(this.menuItem1);
            this.TheContextMenu.MenuItems.Add(this.menuItem2);
            this.TheContextMenu.MenuItems.Add(this.menuItem3);
            this.TheContextMenu.MenuItems.Add(this.menuItem4);
            this.TheContextMenu.MenuItems.Add(this.menuItem5);
            this.TheContextMenu.MenuItems.Add(this.menuItem6);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Exit";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Sync && Exit";
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Synchronize";
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Settings";
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "New Task";
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Delete Task";
            // 
            // ProxyLabel
            // 
            this.ProxyLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ProxyLabel.BackColor = Color.White;
            this.ProxyLabel.Location = new Point(455, 507);
            this.ProxyLabel.Name = "ProxyLabel";
            this.ProxyLabel.Size = new Size(24, 29);
            this.ProxyLabel.Text = "P";
            this.ProxyLabel.Visible = false;
            // 
            // Synctimer
            // 
            this.Synctimer.Interval = 1000;
            this.Synctimer.Tick += new EventHandler(this.Synctimer_Tick);
            // 
            // HideTimer
            // 
            this.HideTimer.Interval = 2000;
            this.HideTimer.Tick += new EventHandler(this.HideTimer_Tick);
            // 
            // TaskForm
            // 
            this.AutoScaleDimensions = new SizeF(192f, 192f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(480, 536);
            this.Controls.Add(this.ProxyLabel);
            this.Controls.Add(this.TraceOutputTextBox);
            this.Controls.Add(this.ListComboBox);
            this.Location = new Point(0, 52);
            this.Menu = this.MainMenu;
            this.Name = "TaskForm";
            this.Text = "TorsaRio";
            this.Deactivate += new EventHandler(this.TaskForm_Deactivate);
            this.Load += new EventHandler(this.TaskForm_Load);
            this.Closed += new EventHandler(this.TaskForm_Closed);
            this.Activated += new EventHandler(this.TaskForm_Activated);
            this.Closing += new CancelEventHandler(this.TaskForm_Closing);
            this.ResumeLayout(false);
        }

    }
}
