/*
 * Tests for the mobile task program that run its forms and controls against a device store file in
 * a fresh temporary folder. The constructor points the store at that folder through an environment
 * variable and resets the shared config and sync history. Dispose puts the config path back and
 * deletes the folder. Seed and Item write the store as XML, and private handlers and fields are
 * reached by reflection through Call and Field. Assertions mostly reread the store with a new
 * MobileOutlookApi, so they check what was written rather than what a form holds in memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Business.Entities;
using TorsaRio;
using TorsaRio.Entities;
using TorsaRio.UserControls;
using Xunit;
using Task = Business.Entities.Task;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// The mobile program on a device store of its own (the PocketOutlook stand-in's file).
    /// </summary>
    public class MobileTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and store.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "mobile-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore this static, which other test classes also read.
        /// </summary>
        readonly string _oldConfigPath = Business.Context.ConfigPath;

        public MobileTests()
        {
            Directory.CreateDirectory(_dir);
            // The variable is process-wide, so every MobileOutlookApi and form created later in
            // the test reads and writes this file.
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", Path.Combine(_dir, "store.xml"));
            Business.Context.ConfigPath = _dir;
            // Only fills the JSON API when none is set, so an instance set up by another test
            // class is kept.
            Business.Context.JsonApi = Business.Context.JsonApi ?? new EvvoMex.Json.JsonApi();
            // Each test starts from a new Config, and tests that change settings such as
            // MaxTasksPerPage change only this one.
            MobileContext.Config = new Config { IsLicenseAccepted = true };
            // Wiped at both ends so no test sees history saved by another.
            SyncHistory.Wipe();
        }

        public void Dispose()
        {
            SyncHistory.Wipe();
            Business.Context.ConfigPath = _oldConfigPath;
            // The recursive delete also removes files the code wrote here, such as the posted
            // error reports.
            Directory.Delete(_dir, true);
        }

        void Seed(string tasks)
        {
            // Overwrites the whole file, so the store holds only the tasks given in this call.
            File.WriteAllText(Path.Combine(_dir, "store.xml"), "<tasks next=\"10\">" + tasks + "</tasks>");
        }

        /// <summary>
        /// Values are joined into the XML without escaping, so subjects and categories passed here
        /// must not contain quotes or angle brackets; properties left null are omitted.
        /// </summary>
        static string Item(int id, string subject, string category, int ordinal, string googleId = null, string childIds = null, bool complete = false)
        {
            // complete.ToString().ToLower() writes "true" or "false".
            return "<task id=\"" + id + "\" subject=\"" + subject + "\" categories=\"" + category + "\" complete=\"" + complete.ToString().ToLower() + "\">"
                + "<p n=\"Ordinal\">" + ordinal + "</p>"
                + (googleId == null ? "" : "<p n=\"GoogleTaskId\">" + googleId + "</p>")
                + (childIds == null ? "" : "<p n=\"ChildIds\">" + childIds + "</p>") + "</task>";
        }

        const string ParentId = "6f1c2a9e-3b4d-4e5f-8a7b-0c1d2e3f4a5b";
        const string ChildId = "7a2b3c4d-5e6f-4a8b-9c0d-1e2f3a4b5c6d";

        [Fact]
        public void DeviceStoreIsReadIntoListsByCategoryWithOrdinalsAndParents()
        {
            // Report has two categories, Holiday carries Flights' id in ChildIds, and Plants has
            // an empty category.
            Seed(Item(1, "Report", "Work, Office", 1) + Item(2, "Holiday", "Home", 2, ParentId, ChildId)
                + Item(3, "Flights", "Home", 3, ChildId, null, true) + Item(4, "Milk", "Home", 1) + Item(5, "Plants", "", 1));

            var root = new MobileOutlookApi().GetOutlookTasks();

            // Lists follow the order in which tasks first name them: Report lands only in Work,
            // not Office, and Plants gets a list with an empty name.
            Assert.Equal(new[] { "Work", "Home", "" }, root.lists.Select(l => l.name));
            var home = root.GetListByName("Home").SortedByOrdinal().child_entity;
            // Ordinals sort the Home list as Milk 1, Holiday 2, Flights 3.
            Assert.Equal(new[] { "Milk", "Holiday", "Flights" }, home.Select(t => t.name));
            // Flights is linked to Holiday because Holiday's ChildIds holds Flights' GoogleTaskId,
            // so Flights sits one level in.
            Assert.Same(home[1], home[2].ParentTask);
            Assert.Equal(1, home[2].IndentLevel);
            Assert.True(home[2].completed);
            Assert.All(home, t => Assert.Equal(root.GetListByName("Home").id, t.ListId));
        }

        static object Call(object target, string method, params object[] args)
        {
            // A renamed or overloaded private method makes the lookup fail here before the test
            // reaches its assertions.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// The task form on the seeded store, loaded as at start.
        /// </summary>
        TaskForm Open()
        {
            // Three Home tasks with ordinals 1, 2 and 3; Show runs the form's load.
            Seed(Item(1, "A", "Home", 1) + Item(2, "B", "Home", 2) + Item(3, "C", "Home", 3));
            var form = new TaskForm();
            form.Show();
            return form;
        }

        static Task InForm(TaskForm form, string name)
        {
            // Returns the form's own Task instance, the one its private methods such as
            // GetControlByTask are given.
            return Field<TasksRoot>(form, "_root").GetListByName("Home").Tasks.Single(t => t.name == name);
        }

        static Task Stored(string name)
        {
            // A new API rereads the file; SingleOrDefault gives null once a task is gone or
            // renamed.
            return new MobileOutlookApi().GetOutlookTasks().GetListByName("Home").Tasks.SingleOrDefault(t => t.name == name);
        }

        /// <summary>
        /// TaskForm.Edit with the name typed into the edit form and Done chosen.
        /// </summary>
        static void Edit(TaskForm form, Task task, string name)
        {
            // Started before Edit is called; the tick runs from the message loop while Edit has
            // the edit form open, fills in the name and presses Done.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Stopped first so the tick runs only once.
                timer.Stop();
                var edit = Field<EditForm>(form, "_editForm");
                Field<TextBox>(edit, "NameTextBox").Text = name;
                Call(edit, "DoneMenuItem_Click", null, EventArgs.Empty);
            };
            timer.Start();
            // A null task makes Edit create a new one, as the tests below do.
            Call(form, "Edit", task);
        }

        static void Select(TaskForm form, Task task)
        {
            var row = (CheckTaskControl)Call(form, "GetControlByTask", task);
            // Marks the row selected and hands it to the form's selection handler, so later move
            // and delete actions act on this task.
            row.IsSelected = true;
            Call(form, "SelectedTaskChanged", row);
        }

        [Fact]
        public void NewAndEditedTasksAndChecksAreWrittenToTheStore()
        {
            using (var form = Open())
            {
                Edit(form, null, "D");
                // The new task after ordinals 1 to 3 is stored with ordinal 103 and becomes the
                // selected task.
                Assert.Equal(103, Stored("D").Ordinal);
                Assert.Equal("D", form.SelectedTask.name);

                Edit(form, form.SelectedTask, "E");
                // Renaming rewrites the same stored task: D is gone and E keeps ordinal 103.
                Assert.Null(Stored("D"));
                Assert.Equal(103, Stored("E").Ordinal);

                ((CheckTaskControl)Call(form, "GetControlByTask", InForm(form, "B"))).Checked = true;
                // Ticking a row's check box writes completion to the store straight away.
                Assert.True(Stored("B").completed);
                // Still four tasks, so neither the rename nor the tick added an entry.
                Assert.Equal(4, new MobileOutlookApi().GetOutlookTasks().GetListByName("Home").Tasks.Count);
            }
        }

        [Fact]
        public void NewTaskOnAPageWithANextPanelIsShownOnTheLastPage()
        {
            // Two per page splits A, B, C into pages [A, B] and [C], so the new task D must appear
            // on the last page next to C.
            MobileContext.Config.MaxTasksPerPage = 2;
            using (var form = Open())
            {
                Edit(form, null, "D");
                // Only task rows are counted, and ordering by Top gives the order on screen rather
                // than the order of Items.
                Assert.Equal(new[] { "C", "D" }, Field<SmoothListbox>(form, "_currentListControl").Items.OfType<CheckTaskControl>().OrderBy(c => c.Top).Select(c => c.Task.name));
                Assert.Equal("D", form.SelectedTask.name);
            }
        }

        [Fact]
        public void StampsOfADeviceWithAnotherCalendarReadBack()
        {
            Seed(Item(1, "A", "Home", 1));
            var culture = Thread.CurrentThread.CurrentCulture;
            // Thai dates count years from 543 BC.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                // Touch stamps LastModified while the culture uses another calendar; a stamp
                // written and read with different calendars would fall outside this one-minute
                // range.
                new MobileOutlookApi().Touch(Stored("A"));
                Assert.InRange(Stored("A").LastModified, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
            finally
            {
                // The culture belongs to the thread, so it is restored even when the assertion
                // fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TraceFromAWorkerThreadIsWrittenOnTheTextBoxThread()
        {
            using (var form = new Form())
            {
                var box = new TextBox { Multiline = true };
                form.Controls.Add(box);
                form.Show();
                int writer = 0;
                box.TextChanged += delegate { writer = Thread.CurrentThread.ManagedThreadId; };
                var worker = new Thread(() => new TextBoxTraceListener(box).WriteLine("Google Fetch failed"));
                worker.Start();
                // Joining would block this thread; pumping messages lets any call the listener
                // marshals onto the text box's thread run while the worker waits.
                while (worker.IsAlive)
                {
                    Application.DoEvents();
                }
                // The text box changed on the test thread, the one that created it, not on the
                // worker.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, writer);
                // WriteLine adds a newline after the message.
                Assert.Equal("Google Fetch failed" + Environment.NewLine, box.Text);
            }
        }

        [Fact]
        public void IndentMoveAndDeleteChangeParentsAndOrdinalsInTheStore()
        {
            using (var form = Open())
            {
                var move = Field<MoveUserControl>(form, "_moveControl");
                Select(form, InForm(form, "B"));
                // Indenting B makes A its parent in the store.
                Call(move, "RightPic_Click", null, EventArgs.Empty);
                Assert.Equal("A", Stored("B").ParentTask.name);

                Select(form, InForm(form, "C"));
                // With B under A, moving C up passes A together with its child, giving C, A, B.
                Call(move, "UpPic_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "C", "A", "B" }, new MobileOutlookApi().GetOutlookTasks().GetListByName("Home").SortedByOrdinal().Tasks.Select(t => t.name));

                Select(form, InForm(form, "A"));
                Call(form, "DeleteTaskMenuItem_Click", null, EventArgs.Empty);
                Assert.Null(Stored("A"));
                // Deleting A keeps its child B and leaves it without a parent, and the on-screen
                // list shrinks to C, B.
                Assert.Null(Stored("B").ParentTask);
                Assert.Equal(new[] { "C", "B" }, Field<SmoothListbox>(form, "_currentListControl").Items.OfType<CheckTaskControl>().OrderBy(c => c.Top).Select(c => c.Task.name));
            }
        }

        [Fact]
        public void LeftHandedSettingMovesTheCheckBoxesOfEveryList()
        {
            // Two lists, one task each, so the check covers a list that is not the one shown.
            Seed(Item(1, "A", "Home", 1) + Item(2, "B", "Work", 1));
            using (var form = new TaskForm())
            {
                form.Show();
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    timer.Stop();
                    // ShowSettings opened the form, so exactly one SettingsForm must be open at
                    // tick time.
                    var settings = Application.OpenForms.OfType<SettingsForm>().Single();
                    Field<RadioButton>(Field<SettingsUserControl>(settings, "_settingsControl"), "radioButton1").Checked = true;
                    Call(settings, "DoneMenuItem_Click", null, EventArgs.Empty);
                };
                timer.Start();
                // Runs until the tick presses Done on the settings form.
                Call(form, "ShowSettings");
                var rows = Field<Dictionary<string, SmoothListbox>>(form, "_listControls").Values.SelectMany(l => l.Items.OfType<CheckTaskControl>());
                // Rows of every list control must follow the setting, not only the current list.
                Assert.Equal(new[] { false, false }, rows.Select(c => c.CheckBoxAtRight));
            }
        }

        [Fact]
        public void SettingsAreSavedAndWipeEmptiesTheStoreAndHistory()
        {
            Seed(Item(1, "A", "Home", 1));
            // Saving writes the history file that the wipe must remove.
            SyncHistory.GetInstance().Save();
            // The temporary folder has no saved config yet.
            Assert.True(Config.Load().IsNew);
            using (var form = new SettingsForm())
            {
                var control = Field<SettingsUserControl>(form, "_settingsControl");
                Field<RadioButton>(control, "radioButton1").Checked = true;
                // Index 2 is read back as FontSizeEnum.Large.
                Field<ComboBox>(control, "FontSizeComboBox").SelectedIndex = 2;
                Field<NumericUpDown>(control, "MaxPerPageControl").Value = 5;
                // The wipe is requested before Done, and the form reports it through TasksWiped.
                Call(control, "WipeTasks");
                Call(form, "DoneMenuItem_Click", null, EventArgs.Empty);
                Assert.True(form.TasksWiped);
            }
            var loaded = Config.Load();
            Assert.False(loaded.IsNew);
            Assert.Null(loaded.Cookies);
            Assert.False(loaded.RightHandedCheckBoxes);
            Assert.Equal(FontSizeEnum.Large, loaded.FontSize);
            Assert.Equal(5, loaded.MaxTasksPerPage);
            Assert.Empty(new MobileOutlookApi().GetOutlookTasks().lists);
            Assert.False(File.Exists(Path.Combine(_dir, SyncHistory.FileName)));
        }

        [Fact]
        public void ShadedButtonKeepsItsColoursThroughPaintAndRefresh()
        {
            using (var button = new ShadedButton { Color1 = Color.Red, Color2 = Color.Blue, ForeColor = Color.White })
            using (var bitmap = new Bitmap(button.Width, button.Height))
            using (var g = Graphics.FromImage(bitmap))
            {
                // Paints into the bitmap; pixel (1, 1) must be Color1 and the colours must still
                // be set after the Refresh.
                Call(button, "OnPaint", new PaintEventArgs(g, button.ClientRectangle));
                button.Refresh();
                Assert.Equal(new[] { Color.Red, Color.Blue, Color.White }, new[] { button.Color1, button.Color2, button.ForeColor });
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void ControlsWithoutIconOrScrollingParentOrOpenFormDoNotThrow()
        {
            // Disabling a button that has no image.
            new ImageButton().Enabled = false;
            var blinking = new ImageButton { BlinkOnClick = true };
            blinking.Dispose();
            // Blink on a button that is already disposed.
            Call(blinking, "Blink");
            using (var form = new Form())
            {
                var row = new CheckTaskControl(new Task { name = "A" });
                form.Controls.Add(row);
                // A task row whose parent is a plain form, not a scrolling list.
                Call(row, "TextControl_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            }
            // Port 0 lets the system choose a free port, read back through server.Port; posted
            // error reports are stored in _dir.
            var server = new GoogleServer.Server(0, _dir);
            server.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // The proxy is process-wide, so every web request, whatever its host, goes to the
            // local server until it is restored below.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
            try
            {
                // The error report is sent after its dialog was closed.
                var errorForm = new ErrorForm(new SyncErrorPackage());
                errorForm.Show();
                errorForm.Close();
                Call(errorForm, "SendReport");
                // Exactly one report file, so the send after closing went through once.
                Assert.Single(Directory.GetFiles(_dir, "PostError-*.xml"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                server.Stop();
            }
        }
    }
}
