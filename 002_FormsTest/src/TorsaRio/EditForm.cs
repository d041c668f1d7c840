/*
 * A dialog that edits one task in place. NewTask loads the task's fields into the controls and
 * shows the form modally. The Done menu item writes the fields back and raises TaskUpdated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Business.Entities;

namespace TorsaRio
{
    /// <summary>
    /// Edits one task: name, notes and due date. Done writes the fields into the task and raises
    /// TaskUpdated; Cancel leaves the task as it was. The form is kept and reused between edits.
    /// </summary>
    public class EditForm : Form
    {
        /// <summary>
        /// The task being edited; Done writes straight into this object.
        /// </summary>
        private Task _task;
        private MainMenu mainMenu1;
        private MenuItem DoneMenuItem;
        private MenuItem CancelMenuItem;
        private Label NameLabel;
        private TextBox NameTextBox;
        private Label NotesLabel;
        private TextBox NotesTextBox;
        private CheckBox DueCheckBox;
        private DateTimePicker DuePicker;

        public event TaskEventHandler TaskUpdated;

        public EditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the task modally over the active form; a task without a name is saved with an
        /// empty one.
        /// </summary>
        public void NewTask(Task task)
        {
            _task = task;
            NameTextBox.Text = task.name;
            NotesTextBox.Text = task.notes;
            // DateTime.MinValue stands for no due date. Setting Checked fires CheckStateChanged
            // only when the value changes, and that handler keeps the picker enabled in step with
            // the box.
            DueCheckBox.Checked = task.TaskDate != DateTime.MinValue;
            // The picker always needs a value, so a task without a due date shows today.
            DuePicker.Value = DueCheckBox.Checked ? task.TaskDate : DateTime.Today;
            Text = task.name == null ? "TorsaRio - New task" : "TorsaRio - Edit task";
            ActiveControl = NameTextBox;
            // ActiveForm is null when no window of the application has focus; the form then keeps
            // its last location.
            if (ActiveForm != null)
            {
                Location = ActiveForm.Location;
            }
            ShowDialog();
        }

        private void DoneMenuItem_Click(object sender, EventArgs e)
        {
            _task.name = NameTextBox.Text;
            _task.notes = NotesTextBox.Text;
            // Only the date part is kept, so a saved due date never carries a time of day.
            _task.TaskDate = DueCheckBox.Checked ? DuePicker.Value.Date : DateTime.MinValue;
            Close();
            if (TaskUpdated != null)
            {
                TaskUpdated(this, new TaskEventArgs { Task = _task });
            }
        }

        private void CancelMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DueCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            DuePicker.Enabled = DueCheckBox.Checked;
        }

        /// <summary>
        /// Sizes are given in 192-DPI units, and AutoScaleMode.Dpi scales them to the screen's DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.DoneMenuItem = new MenuItem();
            this.CancelMenuItem = new MenuItem();
            this.NameLabel = new Label();
            this.NameTextBox = new TextBox();
            this.NotesLabel = new Label();
            this.NotesTextBox = new TextBox();
            this.DueCheckBox = new CheckBox();
            this.DuePicker = new DateTimePicker();
            this.SuspendLayout();
            this.mainMenu1.MenuItems.Add(this.DoneMenuItem);
            this.mainMenu1.MenuItems.Add(this.CancelMenuItem);
            this.DoneMenuItem.Text = "Done";
            this.DoneMenuItem.Click += new EventHandler(this.DoneMenuItem_Click);
            this.CancelMenuItem.Text = "Cancel";
            this.CancelMenuItem.Click += new EventHandler(this.CancelMenuItem_Click);
            this.NameLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.NameLabel.Location = new Point(6, 8);
            this.NameLabel.Size = new Size(460, 40);
            this.NameLabel.Text = "Task:";
            this.NameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.NameTextBox.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.NameTextBox.Location = new Point(6, 50);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new Size(468, 56);
            this.NotesLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.NotesLabel.Location = new Point(6, 120);
            this.NotesLabel.Size = new Size(460, 40);
            this.NotesLabel.Text = "Notes:";
            this.NotesTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.NotesTextBox.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.NotesTextBox.Location = new Point(6, 162);
            this.NotesTextBox.Multiline = true;
            this.NotesTextBox.Name = "NotesTextBox";
            this.NotesTextBox.ScrollBars = ScrollBars.Vertical;
            this.NotesTextBox.Size = new Size(468, 250);
            this.DueCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.DueCheckBox.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.DueCheckBox.Location = new Point(6, 430);
            this.DueCheckBox.Name = "DueCheckBox";
            this.DueCheckBox.Size = new Size(180, 56);
            this.DueCheckBox.Text = "Due:";
            this.DueCheckBox.CheckStateChanged += new EventHandler(this.DueCheckBox_CheckStateChanged);
            this.DuePicker.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.DuePicker.Enabled = false;
            this.DuePicker.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.DuePicker.Format = DateTimePickerFormat.Short;
            this.DuePicker.Location = new Point(190, 430);
            this.DuePicker.Name = "DuePicker";
            this.DuePicker.Size = new Size(284, 56);
            this.AutoScaleDimensions = new SizeF(192F, 192F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.ClientSize = new Size(480, 536);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.NotesLabel);
            this.Controls.Add(this.NotesTextBox);
            this.Controls.Add(this.DueCheckBox);
            this.Controls.Add(this.DuePicker);
            this.Location = new Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "EditForm";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "TorsaRio - Edit task";
            this.ResumeLayout(false);
        }
    }
}
