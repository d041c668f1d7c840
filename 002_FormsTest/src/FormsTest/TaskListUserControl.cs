/*
 * Shows a TaskList's tasks in a grid with Completed, Name and delete columns, and sends edits to
 * Google through Context.Session.GoogleApi. Row i of the grid stands for _tasks.child_entity[i]:
 * Init adds rows in list order, and the handlers keep that alignment by updating, appending or
 * removing the matching task. A double-click on the delete column removes the row, and the
 * RowsRemoved handler then deletes the task. GetSelectedTask uses the same index mapping to return
 * the current task.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Business.Entities;
using System.ComponentModel;

namespace FormsTest
{
    public class TaskListUserControl:UserControl
    {

        /// <summary>
        /// Its child_entity order must match the grid's row order, since every handler looks tasks
        /// up by row index.
        /// </summary>
        private TaskList _tasks;
        
        private IContainer components;
        private System.Windows.Forms.DataGridView TaskListGridView;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CompletedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeleteColumn;



        public TaskListUserControl(TaskList tasks)
        {
            InitializeComponent();
           
            this._tasks=tasks;

            Init();
        }

        private void Init()
        {

            // A null child list leaves the grid with no rows.
            if (_tasks.child_entity == null) 
            { return; }
            
            foreach (Task task in _tasks.child_entity)
            {
                object[] row = new object[3];
                row[0] = task.completed;
                row[1] = task.name;
                // The "X" text marks the read-only delete column that is double-clicked.
                row[2] = "X";
                TaskListGridView.Rows.Add(row);

            }


        }
        private void TaskListGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            //delete task

            try
            {
                // Index 2 is DeleteColumn, from the column order in InitializeComponent.
                if (e.ColumnIndex == 2)
                {
                    // Removing the row deletes its task, from the list and at Google, in
                    // TaskListGridView_RowsRemoved.
                    TaskListGridView.Rows.RemoveAt(e.RowIndex);
                }
            }
            catch (Exception ex)
            {
                Context.ErrorMessage(ex); 
            }
        }

        private void TaskListGridView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

             
        }

        private void TaskListGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Mono raises this before the edited value is in the row, and puts a new row in Rows
            // only once its edit ends: the row is read after the grid is done with the edit.
            if (sender == TaskListGridView)
            {
                // The queued call passes the control itself as sender, so it skips this branch and
                // runs the body once, after the current message has been handled.
                BeginInvoke(new DataGridViewCellEventHandler(TaskListGridView_CellValidated), this, e);
                return;
            }
            try
            {
                // A row past the tasks is one the user added; it becomes a task once it has a
                // name, and the empty new-row placeholder is none.
                if (e.RowIndex >= _tasks.child_entity.Count)
                {
                    // Only a name edit creates a task; toggling Completed on an added row does
                    // nothing until the row has a name.
                    if (e.ColumnIndex != 1 || TaskListGridView.Rows[e.RowIndex].IsNewRow)
                        return;

                    String name = (String)TaskListGridView.Rows[e.RowIndex].Cells[1].Value;
                    Task task = new Task();
                    task.name = name;
                       
                    // The task is created at Google first; if that throws it is not added to the
                    // list, and the error is shown.
                    Context.Session.GoogleApi.CreateTask(_tasks, task);
                    // Appending keeps the new task at the same index as its row, which is the last
                    // one.
                    _tasks.AddTask(task);
                }
                else
                {
                    String name = (String)TaskListGridView.Rows[e.RowIndex].Cells[1].Value;
                    Object completedValue = TaskListGridView.Rows[e.RowIndex].Cells[0].Value;
                    // A check box that was never set holds null and counts as not completed.
                    Boolean completed = (completedValue == null) ? false : (Boolean)completedValue;
                    Task task = _tasks.child_entity[e.RowIndex];
                    task.completed = completed;
                    task.name = name;
                    // Each validated cell sends both the name and the completed state of its task.
                    Context.Session.GoogleApi.UpdateTask(task);
                }
            }
            catch (Exception ex)
            {
                Context.ErrorMessage(ex);
            }
        }

        private void TaskListGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // The grid also removes its empty new-row when it binds; that row holds no task.
            if (_tasks.child_entity == null || e.RowIndex >= _tasks.child_entity.Count) return;
            try
            {
                Task task = _tasks.child_entity[e.RowIndex];
                // The tasks keep the grid's order, in which the later rows move up.
                _tasks.child_entity.RemoveAt(e.RowIndex);
                Context.Session.GoogleApi.DeleteTask(task);
            }
            catch (Exception ex)
            {

                // Deletion failures are shown with ErrorForm, while the other handlers use
                // Context.ErrorMessage.
                ErrorForm.Show(ex);
            }
        }

        /// <summary>
        /// Returns the task under the current row when at least one row is selected, and null
        /// otherwise.
        /// </summary>
        internal Object GetSelectedTask()
        {
         if (this.TaskListGridView.SelectedRows.Count>0 && TaskListGridView.CurrentRow!=null)
            {
            return _tasks.child_entity[this.TaskListGridView.CurrentRow.Index];
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the grid clears its rows, which is no deletion by the user.
            TaskListGridView.RowsRemoved -= TaskListGridView_RowsRemoved;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order set here gives Completed index 0, Name 1 and Delete 2, which the
        /// handlers rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.TaskListGridView = new System.Windows.Forms.DataGridView();
            this.CompletedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeleteColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.TaskListGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // TaskListGridView
            // 
            this.TaskListGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TaskListGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CompletedColumn,
            this.NameColumn,
            this.DeleteColumn});
            this.TaskListGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TaskListGridView.Location = new System.Drawing.Point(0, 0);
            this.TaskListGridView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.TaskListGridView.Name = "TaskListGridView";
            this.TaskListGridView.RowTemplate.Height = 24;
            this.TaskListGridView.Size = new System.Drawing.Size(669, 354);
            this.TaskListGridView.TabIndex = 0;
            this.TaskListGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TaskListGridView_CellDoubleClick);
            this.TaskListGridView.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.TaskListGridView_CellValidated);
            this.TaskListGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.TaskListGridView_RowsRemoved);
            // 
            // CompletedColumn
            // 
            this.CompletedColumn.HeaderText = "Completed";
            this.CompletedColumn.Name = "CompletedColumn";
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.Name = "NameColumn";
            // 
            // DeleteColumn
            // 
            this.DeleteColumn.HeaderText = "X";
            this.DeleteColumn.Name = "DeleteColumn";
            this.DeleteColumn.ReadOnly = true;
            // 
            // TaskListUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TaskListGridView);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "TaskListUserControl";
            this.Size = new System.Drawing.Size(669, 354);
            ((System.ComponentModel.ISupportInitialize)(this.TaskListGridView)).EndInit();
            this.ResumeLayout(false);

        }
    


    }
}
