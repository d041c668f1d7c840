/*
 * Shows each task list of a TasksRoot as a tab that hosts a TaskListUserControl, and lets the user
 * delete, create and rename lists through Context.Session.GoogleApi. A tab is matched to its list
 * by the tab title, which equals the list name. _taskLists is the same object as _root.lists, so
 * additions and removals here change what GetListByName finds. The transactional checkbox and the
 * Commit button forward to GoogleApi, and the move buttons act on fixed positions in the first
 * lists.
 */
using System;
using System.Collections.Generic;
using Business.Entities;
using FormsTest;
using System.Windows.Forms;
using FormsTest.Forms;

namespace FormsTest.Forms
{
    public partial class TaskEditor : Form
    {
        Business.Entities.TasksRoot _root;
        List<TaskList> _taskLists;

        public TaskEditor(Business.Entities.TasksRoot taskLists)
        {
            InitializeComponent();
            _root = taskLists;
            // This keeps a reference rather than a copy, so edits made through _taskLists show up
            // in _root.lists.
            _taskLists = _root.lists;
            Init();
        }
        private void Init()
        {
            // Removes the designer's placeholder tab before building one tab per list.
            tabControl1.TabPages.Clear();
            foreach (var taskList in _taskLists)
            {
                var page = new TabPage(taskList.name);
                var uc = new TaskListUserControl(taskList);
                uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                page.Controls.Add(uc);
                tabControl1.TabPages.Add(page);
            }
        }

        private void DelListbutton_Click(object sender, EventArgs e)
        {
            try
            {
                var name = tabControl1.SelectedTab.Text;
                // The list is looked up by the selected tab's title; if no list matches, nothing
                // changes.
                var list = _root.GetListByName(name);
                if (list != null)
                {
                    // The remote delete runs first, so if it throws, the tab and the list entry
                    // both stay.
                    Context.Session.GoogleApi.DeleteList(list);
                    tabControl1.TabPages.Remove(tabControl1.SelectedTab);
                    _taskLists.Remove(list);
                }
            }
            catch (Exception ex)
            {
                CommonDialogs.ShowError(ex);
            }
        }

        private void CreateListButton_Click(object sender, EventArgs e)
        {
            try
            {
                var name = ListNameTextBox.Text;
                // A duplicate name is rejected before any remote call is made.
                var list = _root.GetListByName(name);
                if (list != null) {
                    MessageBox.Show(name + " already exists.");
                    return;
                }

                // Once created remotely, the new list gets its tab and joins _taskLists, so the name
                // check above finds it.
                list = new TaskList(name);
                // If CreateList throws, no tab is added and _taskLists is left unchanged.
                Context.Session.GoogleApi.CreateList(list);
                var page = new TabPage(list.name);
                var uc = new TaskListUserControl(list);
                uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                page.Controls.Add(uc);
                tabControl1.TabPages.Add(page);
                _taskLists.Add(list);
            }
            catch (Exception ex)
            {
                ErrorForm.Show(ex);
            }
        }

        private void RenameListButton_Click(object sender, EventArgs e)
        {
            try
            {
                var name = ListNameTextBox.Text;
                // The new name must not match an existing list.
                var list = _root.GetListByName(name);
                
                if (list != null)
                {
                    MessageBox.Show(name + " already exists.");
                    return;
                }

                var currentName = tabControl1.SelectedTab.Text;
                // The list being renamed is found through the selected tab's current title.
                list = _root.GetListByName(currentName);
                Context.Session.GoogleApi.RenameList(list, name);
                // The tab title is updated only after the remote rename succeeds.
                tabControl1.SelectedTab.Text = name;
            }
            catch (Exception ex)
            {
                CommonDialogs.ShowError(ex);
            }
        }

        private void TransactionalCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking or unchecking switches GoogleApi's transactional mode directly.
            Context.Session.GoogleApi.Transactional = TransactionalCheckBox.Checked;
        }

        private void CommitButton_Click(object sender, EventArgs e)
        {
            // Commit does nothing unless transactional mode is on.
            if (Context.Session.GoogleApi.Transactional)
            {
                Context.Session.GoogleApi.CommitTransaction();
            }
        }

        private void MoveButton_Click(object sender, EventArgs e)
        {
            // Moves the first task of the first list into the second list, so at least two lists
            // must exist and the first must hold a task.
            Context.Session.GoogleApi.MoveTask(_taskLists[0].child_entity[0], _taskLists[0], _taskLists[1]);
        }

        private void MoveUpButton_Click(object sender, EventArgs e)
        {
            // Acts on the second task of the first list and passes null as the second argument.
            Context.Session.GoogleApi.MoveTaskInternally(_taskLists[0].child_entity[1], null);
        }
    }
}
