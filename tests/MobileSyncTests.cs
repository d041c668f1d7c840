/*
 * Drives the mobile program's TaskForm and AuthForm in-process to test sign-in, error reporting
 * and two-way sync against a local GoogleServer.Server. The constructor points everything at a
 * temp folder: server data, the device store through POCKETOUTLOOK_STORE,
 * Business.Context.ConfigPath and a fresh MobileContext.Config, and wipes SyncHistory; Dispose
 * puts back the config path and default proxy. RunUi pumps the message loop itself, with a timer
 * answering modal message boxes and handing the program's own forms to a callback, and Field
 * reaches private controls and flags by reflection, so tests press the same menu items a user
 * would. Sync and SignIn build on RunUi, and the tests then read both sides through GoogleApi and
 * MobileOutlookApi.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Business.Entities;
using Business.Logic;
using TorsaRio;
using TorsaRio.Entities;
using Xunit;
using Task = Business.Entities.Task;
using Timer = System.Windows.Forms.Timer;
using CookieCollection = Business.Entities.CookieCollection;
using TaskList = Business.Entities.TaskList;

namespace Tests
{
    /// <summary>
    /// The mobile program's sign-in and sync against the stand-in server, on a device store of its own.
    /// </summary>
    public class MobileSyncTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "mobile-sync-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore the path and proxy that other tests in this process expect.
        /// </summary>
        readonly string _oldConfigPath = Business.Context.ConfigPath;
        readonly GoogleServer.Server _server;
        readonly IWebProxy _oldProxy = WebRequest.DefaultWebProxy;

        public MobileSyncTests()
        {
            _server = new GoogleServer.Server(0, Path.Combine(_dir, "server"));
            _server.AddAccount("user@example.com:secret");
            _server.Start();
            // A static setting, left pointing at this server after the test ends.
            GoogleLogin.GoogleBaseUrl = _server.BaseUrl;
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", Path.Combine(_dir, "store.xml"));
            Business.Context.ConfigPath = _dir;
            Business.Context.JsonApi = new EvvoMex.Json.JsonApi();
            // A fresh config for each test, with the licence already accepted.
            MobileContext.Config = new Config { IsLicenseAccepted = true };
            // Clears any sync history left by an earlier test.
            SyncHistory.Wipe();
        }

        public void Dispose()
        {
            _server.Stop();
            WebRequest.DefaultWebProxy = _oldProxy;
            SyncHistory.Wipe();
            Business.Context.ConfigPath = _oldConfigPath;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Starts the program's main form and, unless it syncs on start, runs its Synchronize menu
        /// item, then, after beforeSecondSync, once more on the same form; returns the captions of the
        /// message boxes shown.
        /// </summary>
        static List<string> Sync(Action<Form> onForm = null, Action beforeSecondSync = null)
        {
            using (var form = new TaskForm())
            {
                Action start = () =>
                {
                    form.Show();
                    // With AutoSyncOnStart set, Show starts the sync itself, so the menu item is
                    // only clicked otherwise.
                    if (!MobileContext.Config.AutoSyncOnStart)
                    {
                        Field<MenuItem>(form, "SyncMenuItem").PerformClick();
                    }
                    // The flag must already be set when Show or the click returns; otherwise the
                    // done check below would end the run at once.
                    Assert.True(Field<bool>(form, "_isSyncing"));
                };
                // Each run lasts until the form's _isSyncing flag drops.
                Func<List<string>> run = () => RunUi(start, _ => !Field<bool>(form, "_isSyncing"), onForm ?? (f => { }));
                var shown = run();
                if (beforeSecondSync != null)
                {
                    beforeSecondSync();
                    // The second run's captions are added to the first's, in order.
                    shown.AddRange(run());
                }
                // Closed before the using block disposes it.
                form.Close();
                return shown;
            }
        }

        static string[] Ordered(TasksRoot root, string list)
        {
            return root.GetListByName(list).SortedByOrdinal().child_entity.Select(t => t.name).ToArray();
        }

        static string ParentOf(TasksRoot root, string list, string name)
        {
            // Null for a task without a parent.
            return root.GetListByName(list).child_entity.Single(t => t.name == name).ParentTask?.name;
        }

        static string[] Names(TasksRoot root, string list)
        {
            // Completed tasks get a "+", so a completed B reads "B+"; sorting by name lets checks
            // ignore the order.
            return root.GetListByName(list).child_entity.Select(t => t.name + (t.completed ? "+" : "")).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Runs the program's forms until done, answering OK to each message box and handing
        /// each of the program's own forms to onForm; returns the message boxes' captions.
        /// </summary>
        static List<string> RunUi(Action start, Func<List<string>, bool> done, Action<Form> onForm)
        {
            var shown = new List<string>();
            // A Windows Forms timer, so its ticks run on this thread while the loop below pumps
            // messages.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // A copy, as closing or answering forms during the loop changes OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Forms from outside the Windows Forms assembly are the program's; onForm gets
                    // them on every tick, so it must cope with seeing a form more than once.
                    if (f.GetType().Assembly != typeof(Form).Assembly)
                    {
                        onForm(f);
                    }
                    else if (f.Modal)
                    {
                        // Setting DialogResult on a modal form closes it, as pressing OK would.
                        shown.Add(f.Text);
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            start();
            // After 20 seconds the run ends even if not done; the caller's checks then fail.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done(shown) && DateTime.Now < end)
            {
                // DoEvents runs the timer and the program's own callbacks on this thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Dispose();
            return shown;
        }

        /// <summary>
        /// Signs in on the AuthForm as a user does; returns the captions of the messages shown.
        /// </summary>
        static List<string> SignIn(string password)
        {
            using (var form = new AuthForm(null))
            {
                Field<TextBox>(form, "UsernameTextBox").Text = "user@example.com";
                Field<TextBox>(form, "PasswordTextBox").Text = password;
                var button = Field<MenuItem>(form, "AuthMenuButton");
                // Done when the form has closed, which happens on success, or once a message was
                // shown and the button is enabled again, after a failure.
                return RunUi(() => { form.Show(); button.PerformClick(); }, shown => form.IsDisposed || (shown.Count > 0 && button.Enabled), f => { });
            }
        }

        static T Field<T>(object o, string name)
        {
            // Private instance fields only, looked up on the object's own type.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void SignInStoresTheSessionOnlyForTheRightPassword()
        {
            // Leaves a history file so the test can tell whether sign-in removes it.
            SyncHistory.GetInstance().Save();

            // A wrong password shows one message, stores no session and keeps the history file.
            Assert.Equal(new[] { "Authentication failed" }, SignIn("wrong"));
            Assert.Null(MobileContext.Config.Cookies);
            Assert.True(File.Exists(Path.Combine(_dir, SyncHistory.FileName)));

            // The right password shows nothing, stores username and a GTL cookie that survive Save
            // and Load, and removes the history file.
            Assert.Empty(SignIn("secret"));
            Assert.Equal("user@example.com", MobileContext.Config.Username);
            Assert.Contains(MobileContext.Config.Cookies, c => c.Name == "GTL");
            MobileContext.Config.Save();
            Assert.Contains(Config.Load().Cookies, c => c.Name == "GTL");
            Assert.False(File.Exists(Path.Combine(_dir, SyncHistory.FileName)));
        }

        [Fact]
        public void FailingSyncShowsTheErrorAndSendsTheReport()
        {
            // A session the server does not know.
            MobileContext.Config.Cookies = new CookieCollection();
            // As http_proxy does for the program: the licence host reaches the stand-in.
            WebRequest.DefaultWebProxy = new WebProxy(_server.BaseUrl);
            bool sent = false;
            Action<Form> send = f =>
            {
                // The flag makes only the first ErrorForm send, though the timer hands it over on
                // every tick.
                if (f is ErrorForm && !sent)
                {
                    sent = true;
                    // BeginInvoke runs the click after the current timer tick has finished.
                    f.BeginInvoke(new Action(Field<Button>(f, "ErrorReportButton").PerformClick));
                }
            };
            var shown = Sync(send);

            Assert.True(sent);
            // The report first asks for confirmation and then reports it is done; both boxes are
            // answered OK.
            Assert.Equal(new[] { "Confirm submission", "Done" }, shown);
            // Single also fails if no report or more than one arrived.
            var call = XElement.Load(Directory.GetFiles(Path.Combine(_dir, "server"), "PostError-*.xml").Single());
            Assert.StartsWith("TorsaRio mobile ", call.Elements().First().Value);
            // Google's package: the page that came instead of the task index.
            Assert.Single(ObjectStreamer.StringToObject<LoginErrorPackage>(call.Elements().Last().Value).HttpLogs);

            // Sync and Exit: the form stays until the failure is shown, then closes.
            using (var form = new TaskForm())
            {
                bool shownOnForm = false;
                RunUi(() => { form.Show(); Field<MenuItem>(form, "SyncAndExitMenuItem").PerformClick(); }, _ => form.IsDisposed,
                    f => { if (f is ErrorForm) { shownOnForm = !form.IsDisposed; f.Close(); } });
                Assert.True(shownOnForm);
                Assert.True(form.IsDisposed);
            }

            // A sync that can't reach Google, after one that worked: the report tells of this failure.
            Assert.Empty(SignIn("secret"));
            sent = false;
            // Between the two runs the base URL changes to an address where the connection is
            // refused, so only the second sync fails.
            Assert.Equal(new[] { "Confirm submission", "Done" }, Sync(send, () => GoogleLogin.GoogleBaseUrl = "http://127.0.0.1:1"));
            // Of several reports, takes the file whose name sorts last.
            call = XElement.Load(Directory.GetFiles(Path.Combine(_dir, "server"), "PostError-*.xml").Max());
            Assert.Contains("refused", ObjectStreamer.StringToObject<SyncErrorPackage>(call.Elements().Last().Value).ExceptionMessage);
        }

        [Fact]
        public void TwoWaySync()
        {
            Assert.Empty(SignIn("secret"));
            var google = new GoogleApi(new EvvoMex.Json.JsonApi(), MobileContext.Config.Cookies, null);
            var work = new TaskList("Work");
            google.CreateList(work);
            // Six tasks on the server's Work list, each also added to the local list.
            foreach (string n in new[] { "A", "B", "C", "D", "E", "F" })
            {
                var t = new Task(n);
                google.CreateTask(work, t);
                work.AddTask(t);
            }
            var device = new MobileOutlookApi();
            foreach (string n in new[] { "P", "Q", "R" })
            {
                // Ordinal takes the letter's char code, so P (80), Q (81) and R (82) keep that
                // order.
                device.InsertTask(new Task(n) { Ordinal = n[0] }, "Errands");
            }
            // As the move bar indents R under Q.
            var errands = device.GetOutlookTasks().GetListByName("Errands");
            Task q = errands.child_entity.Single(t => t.name == "Q"), r = errands.child_entity.Single(t => t.name == "R");
            // The parent is set on the device side only; the sync must carry it to the server.
            errands.SetTaskParent(r, q.id);
            device.UpdateTask(r, null, true);
            device.UpdateTask(q, null, true);

            // First sync: Work reaches the device, and Errands reaches the server with its order
            // and R still under Q.
            Assert.Empty(Sync());
            Assert.Equal(new[] { "A", "B", "C", "D", "E", "F" }, Names(device.GetOutlookTasks(), "Work"));
            Assert.Equal(new[] { "P", "Q", "R" }, Ordered(google.GetAllLists(), "Errands"));
            Assert.Equal("Q", ParentOf(google.GetAllLists(), "Errands", "R"));
            Assert.Equal("Q", ParentOf(device.GetOutlookTasks(), "Errands", "R"));

            // The device's stamps count whole seconds.
            Thread.Sleep(1100);
            // Server side: rename A, complete B, delete C and add G.
            var server = google.GetAllLists().GetListByName("Work");
            Task a = server.child_entity.Single(t => t.name == "A"), b = server.child_entity.Single(t => t.name == "B");
            a.name = "A changed";
            google.UpdateTask(a);
            b.completed = true;
            google.UpdateTask(b);
            google.DeleteTask(server.child_entity.Single(t => t.name == "C"));
            google.CreateTask(server, new Task("G"));
            // As TaskForm edits, checks, deletes and adds tasks.
            var local = device.GetOutlookTasks().GetListByName("Work");
            Task d = local.child_entity.Single(t => t.name == "D"), e = local.child_entity.Single(t => t.name == "E");
            d.name = "D changed";
            e.completed = true;
            foreach (Task t in new[] { d, e })
            {
                device.UpdateTask(t, null);
                device.Touch(t);
            }
            device.DeleteTask(local.child_entity.Single(t => t.name == "F").OutlookTask);
            // F is deleted and cannot be touched, so the history's last-modified time is moved to
            // now.
            SyncHistory.GetInstance().OutlookLastModified = DateTime.Now;
            // H's ordinal is 100 above the list's highest, putting it last.
            var h = new Task("H") { Ordinal = local.GetMaxOrdinal() + 100, completed = true };
            device.InsertTask(h, "Work");
            device.Touch(h);

            Assert.Empty(Sync());
            // Both sides' changes show on both, and the deleted C and F are gone.
            var all = new[] { "A changed", "B+", "D changed", "E+", "G", "H+" };
            Assert.Equal(all, Names(google.GetAllLists(), "Work"));
            Assert.Equal(all, Names(device.GetOutlookTasks(), "Work"));
            // H, added last on the device, is last on both sides.
            Assert.Equal("G,H", string.Join(",", Ordered(google.GetAllLists(), "Work").Skip(4)));
            Assert.Equal("G,H", string.Join(",", Ordered(device.GetOutlookTasks(), "Work").Skip(4)));

            // A second sync, on the next start, changes nothing on either side.
            long syncPoint = _server.Data.SyncPoint;
            string store = File.ReadAllText(Path.Combine(_dir, "store.xml"));
            // Now the sync starts with the form, not from the menu.
            MobileContext.Config.AutoSyncOnStart = true;
            Assert.Empty(Sync());
            Assert.Equal(syncPoint, _server.Data.SyncPoint);
            Assert.Equal(store, File.ReadAllText(Path.Combine(_dir, "store.xml")));
            Assert.Equal(new[] { "P", "Q", "R" }, Ordered(device.GetOutlookTasks(), "Errands"));
        }
    }
}
