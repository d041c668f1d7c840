/*
 * Runs the desktop sync end to end against an in-process Google tasks server and an Outlook object
 * model whose store is the XML file named by OUTLOOK_STORE. SyncFixture starts the server once for
 * the class and keeps a background thread pumping Windows Forms messages, so Session can run work
 * on Context.DummyLabel. On dispose it puts the registry config value back and clears
 * OUTLOOK_STORE. Each SyncTests constructor gives its test a new directory, empty server lists and
 * tasks, a new Config, wiped sync history and a signed-in session. Tests then seed both sides,
 * drive Session's worker through Run or Commit, and compare sorted titles on each side.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Business.Entities.Config;
using Business.Entities;
using Business.Logic;
using EvvoMex.Json;
using FormsTest;
using FormsTest.Entities;
using FormsTest.Logic;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using Exception = System.Exception;
using GTask = GoogleServer.TaskItem;

namespace Tests
{
    /// <summary>
    /// The stand-in server and the program's message thread (Session hands the delete warning to it).
    /// </summary>
    public class SyncFixture : IDisposable
    {
        /// <summary>
        /// Shared by every test in the class through SyncTests._server; tests read and edit its
        /// Data directly to make changes on the Google side.
        /// </summary>
        public readonly GoogleServer.Server Server;
        /// <summary>
        /// Handed to the server as its directory and deleted recursively in Dispose.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sync-server-" + Guid.NewGuid().ToString("N"));
        // The syncs save the config where the program keeps it; the user's own is put back after.
        private readonly object _savedConfig = RegistrySaver.GetTorsaRioKey(false).GetValue("data");

        public SyncFixture()
        {
            // Started in the constructor so that every test can read BaseUrl and Data from it.
            Server = new GoogleServer.Server(0, _dir);
            Server.Start();
            // The constructor blocks on this event until the message thread has created the label,
            // so no test can invoke onto DummyLabel before its handle exists.
            var ready = new ManualResetEvent(false);
            _ui = new Thread(() =>
            {
                Context.DummyLabel = new Label();
                // CreateControl creates the handle on this thread, which binds the label to it;
                // Invoke calls from other threads then run inside this loop.
                Context.DummyLabel.CreateControl();
                ready.Set();
                // Messages are pumped with DoEvents every 10 ms rather than Application.Run, so
                // setting the flag is enough to end the loop.
                while (!_stopped)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(10);
                }
            });
            // As a background thread it cannot keep the process alive if the Join below times out.
            _ui.IsBackground = true;
            _ui.Start();
            ready.WaitOne();
        }

        private readonly Thread _ui;
        /// <summary>
        /// Volatile so that the message loop sees the write made on the disposing thread.
        /// </summary>
        private volatile bool _stopped;

        public void Dispose()
        {
            // Mono's X11 driver lets one thread's message loop take the events that another thread's
            // control waits for (and ExitThread doesn't reach this loop), so it ends before other tests.
            _stopped = true;
            // Gives the loop up to 10 seconds to see the flag before the server is stopped.
            _ui.Join(10000);
            Server.Stop();
            Directory.Delete(_dir, true);
            // A null saved value means no value existed before the tests, so the one they wrote is
            // removed; false makes a missing value no error.
            if (_savedConfig != null) RegistrySaver.GetTorsaRioKey(true).SetValue("data", _savedConfig);
            else RegistrySaver.GetTorsaRioKey(true).DeleteValue("data", false);
            // The store path belongs to the last test's directory, which is already gone.
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
        }
    }

    /// <summary>
    /// The desktop's sync as the program joins it: Session, Syncer and OutlookApi2010 on the Outlook
    /// stand-in's store, GoogleOfficialApi on the stand-in server, signed in by OAuth.
    /// </summary>
    public class SyncTests : IClassFixture<SyncFixture>, IDisposable
    {
        /// <summary>
        /// Static because the helpers below are static; each test's constructor sets it again from
        /// the fixture.
        /// </summary>
        private static GoogleServer.Server _server;
        /// <summary>
        /// Holds outlook.xml and the config and history files for this test only.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sync-tests-" + Guid.NewGuid().ToString("N"));

        public SyncTests(SyncFixture fixture)
        {
            _server = fixture.Server;
            Directory.CreateDirectory(_dir);
            // A path in the test's new directory, so each test's Outlook store is separate from
            // the others.
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", Path.Combine(_dir, "outlook.xml"));
            // The server is shared across the class, so anything an earlier test left must go.
            _server.Data.Lists.Clear();
            _server.Data.Tasks.Clear();
            // Points the sign-in and API calls at the local server.
            GoogleLogin.GoogleBaseUrl = _server.BaseUrl;
            Business.Context.JsonApi = new JsonApi();
            // The sync history file is written under this path, which the folder test checks.
            Business.Context.ConfigPath = _dir;
            SyncHistory.Wipe();
            // Calls the non-public static Config.NewConfig and writes the result into Context's
            // private static Config field, so each test starts with a fresh config.
            typeof(Context).GetField("Config", Flags).SetValue(null, typeof(Config).GetMethod("NewConfig", Flags).Invoke(null, null));
            Context.SetOauthTokenProcessorFromConfig();
            OAuthLogin login = Context.Session.OAuthLogin;
            // Downloads the authentication page and passes the text of its title element to
            // ProcessPossibleAuthToken.
            string html = new WebClient().DownloadString(login.GetAuthenticationUri());
            login.ProcessPossibleAuthToken(Regex.Match(html, "<title>(.*)</title>").Groups[1].Value);
            // Copying the refresh token into Config lets later syncs get access tokens without
            // signing in again.
            Config.OAuthRefreshToken = login.State.RefreshToken;
        }

        /// <summary>
        /// Used to reach the private static Context.Config field and the non-public
        /// Config.NewConfig method.
        /// </summary>
        private const BindingFlags Flags = BindingFlags.Static | BindingFlags.NonPublic;

        private static Config Config
        {
            // Read through reflection on every access, so it always returns the Config set by the
            // constructor.
            get { return (Config)typeof(Context).GetField("Config", Flags).GetValue(null); }
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A null category leaves the task uncategorised; TwoWaySync shows such a task landing in
        /// Google's Default list.
        /// </summary>
        private static TaskItem AddOutlookTask(string subject, string category)
        {
            var task = (TaskItem)Outlook.GetDefaultFolder(OlDefaultFolders.olFolderTasks).Items.Add(OlItemType.olTaskItem);
            task.Subject = subject;
            task.Categories = category;
            task.Save();
            return task;
        }

        private static NameSpace Outlook
        {
            // Each access creates a new ApplicationClass and asks it for the MAPI namespace.
            get { return new ApplicationClass().GetNamespace("MAPI"); }
        }

        private static TaskItem[] OutlookTasks()
        {
            // OfType skips any items in the folder that are not task items.
            return Outlook.GetDefaultFolder(OlDefaultFolders.olFolderTasks).Items.OfType<TaskItem>().ToArray();
        }

        /// <summary>
        /// Returns null when no list has that title and an empty array when the list exists with no
        /// tasks, so tests can tell a missing list from an emptied one.
        /// </summary>
        private static string[] GoogleNames(string list)
        {
            var l = _server.Data.Lists.FirstOrDefault(x => x.Title == list);
            return l == null ? null : _server.Data.Tasks.Where(t => t.ListId == l.Id).Select(t => t.Title).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Runs one batch on the session's worker, as SyncForm does, and waits for it to end.
        /// </summary>
        private static void Run(BatchAction action)
        {
            // The handler is added before BeginBatch so a batch that ends quickly cannot finish
            // unseen.
            var done = new ManualResetEvent(false);
            MethodInvoker complete = () => done.Set();
            Context.Session.SessionComplete += complete;
            try
            {
                Context.Session.BeginBatch(action);
                Assert.True(done.WaitOne(60000));
            }
            finally
            {
                // Removed in finally so a timed-out wait leaves no handler behind for later tests.
                Context.Session.SessionComplete -= complete;
            }
            // A sync failure is rethrown with the session's exception as its cause, so it fails
            // the test instead of passing silently.
            if (Context.Session.LastRunEx != null)
                throw new Exception("Sync failed", Context.Session.LastRunEx);
        }

        [Fact]
        public void TwoWaySync()
        {
            // First sync: Report and Old go to a Work list, uncategorised Call goes to Default,
            // and Milk and Bread come into Outlook with the category Home.
            AddOutlookTask("Report", "Work");
            AddOutlookTask("Call", null);
            AddOutlookTask("Old", "Work");
            _server.Data.Lists.Add(new GoogleServer.ListItem { Id = "home", Title = "Home", Updated = DateTime.UtcNow });
            _server.Data.Tasks.Add(new GTask { Id = "milk", ListId = "home", Title = "Milk", Updated = DateTime.UtcNow });
            _server.Data.Tasks.Add(new GTask { Id = "bread", ListId = "home", Title = "Bread", Updated = DateTime.UtcNow });

            Run(new SyncBatchAction());

            Assert.Equal(new[] { "Old", "Report" }, GoogleNames("Work"));
            Assert.Equal(new[] { "Call" }, GoogleNames("Default"));
            Assert.Equal(new[] { "Bread", "Call", "Milk", "Old", "Report" }, OutlookTasks().Select(t => t.Subject).OrderBy(n => n));
            Assert.Equal("Home", OutlookTasks().Single(t => t.Subject == "Milk").Categories);

            // Outlook: renamed, completed, deleted and a new category; Google: renamed, deleted and new.
            Thread.Sleep(1100);
            TaskItem[] o = OutlookTasks();
            o.Single(t => t.Subject == "Report").Subject = "Report v2";
            o.Single(t => t.Subject == "Report v2").Save();
            o.Single(t => t.Subject == "Call").Complete = true;
            o.Single(t => t.Subject == "Call").Save();
            o.Single(t => t.Subject == "Old").Delete();
            AddOutlookTask("Roses", "Garden");
            Thread.Sleep(1100);
            GTask milk = _server.Data.Tasks.Single(t => t.Title == "Milk");
            milk.Title = "Milk 2L";
            // Server data edited directly gets no new time on its own, so Updated is set by hand
            // here and in the other tests.
            milk.Updated = DateTime.UtcNow;
            // Removing the task from the server's data is how a deletion at Google is made.
            _server.Data.Tasks.RemoveAll(t => t.Title == "Bread");
            _server.Data.Tasks.Add(new GTask { Id = "eggs", ListId = "home", Title = "Eggs", Updated = DateTime.UtcNow });

            Run(new SyncBatchAction());

            // Old was deleted in Outlook and so is gone from Work; Bread was deleted at Google and
            // so is gone from Outlook.
            Assert.Equal(new[] { "Report v2" }, GoogleNames("Work"));
            Assert.NotNull(_server.Data.Tasks.Single(t => t.Title == "Call").Completed);
            Assert.Equal(new[] { "Roses" }, GoogleNames("Garden"));
            Assert.Equal(new[] { "Eggs", "Milk 2L" }, GoogleNames("Home"));
            Assert.Equal(new[] { "Call", "Eggs", "Milk 2L", "Report v2", "Roses" }, OutlookTasks().Select(t => t.Subject).OrderBy(n => n));

            // Order: Outlook's order goes to Google when Outlook changed last, and back the other way.
            Config.SkipOrderSync = false;
            Thread.Sleep(1100);
            o = OutlookTasks();
            o.Single(t => t.Subject == "Eggs").Ordinal = 1;
            o.Single(t => t.Subject == "Milk 2L").Ordinal = 2;
            // Every task is saved so Outlook is the side that changed last.
            foreach (TaskItem t in o)
                t.Save();
            Run(new SyncBatchAction());
            // The server keeps tasks in list order, so the sequence of titles is Google's order.
            Assert.Equal(new[] { "Eggs", "Milk 2L" }, _server.Data.Tasks.Where(t => t.ListId == "home").Select(t => t.Title));

            Thread.Sleep(1100);
            GTask eggs = _server.Data.Tasks.Single(t => t.Title == "Eggs");
            // Taking Eggs out and adding it again puts it last in the server's list, and the new
            // Updated makes Google the later side.
            _server.Data.Tasks.Remove(eggs);
            _server.Data.Tasks.Add(eggs);
            eggs.Updated = DateTime.UtcNow;
            Run(new SyncBatchAction());
            o = OutlookTasks();
            // Outlook's ordinals now follow Google: Milk 2L comes before Eggs.
            Assert.True(o.Single(t => t.Subject == "Milk 2L").Ordinal < o.Single(t => t.Subject == "Eggs").Ordinal);
        }

        [Fact]
        public void NewOutlookTasksKeepTheirOrderOnBothSides()
        {
            Config.SkipOrderSync = false;
            string[] names = { "One", "Two", "Three", "Four" };
            for (int i = 0; i < names.Length; i++)
            {
                // Ordinals 1 to 4 give One, Two, Three, Four as Outlook's order.
                TaskItem t = AddOutlookTask(names[i], "Work");
                t.Ordinal = i + 1;
                t.Save();
            }
            // Google changed last, so its order is the master.
            Thread.Sleep(1100);
            _server.Data.Lists.Add(new GoogleServer.ListItem { Id = "home", Title = "Home", Updated = DateTime.UtcNow });
            _server.Data.Tasks.Add(new GTask { Id = "milk", ListId = "home", Title = "Milk", Updated = DateTime.UtcNow });

            // A second sync must keep the same order and must not reshuffle or reuse ordinals.
            for (int i = 0; i < 2; i++)
            {
                Run(new SyncBatchAction());
                Assert.Equal(names, _server.Data.Tasks.Where(t => t.ListId != "home").Select(t => t.Title));
                TaskItem[] work = OutlookTasks().Where(t => t.Subject != "Milk").ToArray();
                Assert.Equal(names, work.OrderBy(t => t.Ordinal).Select(t => t.Subject));
                // Four distinct ordinals for four tasks: no two tasks share a position.
                Assert.Equal(names.Length, work.Select(t => t.Ordinal).Distinct().Count());
            }
        }

        private static MailItem AddMail(string subject, DateTime due)
        {
            // A mail in the inbox with a reminder and a due date; FlaggedMailsSyncIntoTheTodoList
            // treats these as flagged mails.
            var mail = (MailItem)Outlook.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items.Add(OlItemType.olMailItem);
            mail.Subject = subject;
            mail.ReminderSet = true;
            mail.TaskDueDate = due;
            mail.Save();
            return mail;
        }

        private static MailItem Mail(string entryId)
        {
            // Fetched again by entry ID so assertions read what the store holds.
            return (MailItem)Outlook.GetItemFromID(entryId, null);
        }

        [Fact]
        public void FlaggedMailsSyncIntoTheTodoList()
        {
            // Flagged mails sync into the Google list named Follow up.
            Config.SyncTodoList = true;
            Config.TodoListGoogleName = "Follow up";
            string invoice = AddMail("Invoice", new DateTime(2030, 5, 1)).EntryID;
            string lunch = AddMail("Lunch", new DateTime(2030, 6, 1)).EntryID;
            string party = AddMail("Party", new DateTime(2030, 7, 1)).EntryID;
            // Saved with a reminder and then saved again without one, so Spam must not appear in
            // Follow up.
            MailItem unflagged = AddMail("Spam", new DateTime(2030, 7, 1));
            unflagged.ReminderSet = false;
            unflagged.Save();

            Run(new SyncBatchAction());

            Assert.Equal(new[] { "Invoice", "Lunch", "Party" }, GoogleNames("Follow up"));
            // The due date reaches the server as a date-only string.
            Assert.Equal("2030-05-01", _server.Data.Tasks.Single(t => t.Title == "Invoice").Due);

            // Google: a later due date and a completion; Outlook: a new subject and an unflagged mail.
            Thread.Sleep(1100);
            MailItem m = Mail(lunch);
            m.Subject = "Lunch at noon";
            m.Save();
            m = Mail(party);
            m.ReminderSet = false;
            m.Save();
            Thread.Sleep(1100);
            GTask gInvoice = _server.Data.Tasks.Single(t => t.Title == "Invoice");
            gInvoice.Due = "2030-05-09";
            gInvoice.Updated = DateTime.UtcNow;

            Run(new SyncBatchAction());

            // Google's later due date is written back to the mail, Lunch's new subject goes to
            // Google, and Party's task goes because it was unflagged.
            Assert.Equal(new DateTime(2030, 5, 9), Mail(invoice).TaskDueDate);
            Assert.Equal(new[] { "Invoice", "Lunch at noon" }, GoogleNames("Follow up"));

            // Flagged again after its task was deleted: synced as a new task, and the flag stays.
            m = Mail(party);
            m.ReminderSet = true;
            m.Save();
            Run(new SyncBatchAction());
            // Syncing Party again as a new task must not clear its reminder.
            Assert.True(Mail(party).ReminderSet);
            Assert.Equal(new[] { "Invoice", "Lunch at noon", "Party" }, GoogleNames("Follow up"));

            // Completion is set as a round-trip time string; the next sync clears the mail's
            // reminder and takes Invoice out of Follow up.
            _server.Data.Tasks.Single(t => t.Title == "Invoice").Completed = DateTime.UtcNow.ToString("o");
            Run(new SyncBatchAction());
            Assert.False(Mail(invoice).ReminderSet);
            Assert.Equal(new[] { "Lunch at noon", "Party" }, GoogleNames("Follow up"));
        }

        private static void Commit()
        {
            // Like Run, but waits for CommitCompleted after CommitTransactionAsync; failures reach
            // tests through ErrorOccured, not LastRunEx.
            var done = new ManualResetEvent(false);
            MethodInvoker complete = () => done.Set();
            Context.Session.CommitCompleted += complete;
            Context.Session.CommitTransactionAsync();
            Assert.True(done.WaitOne(60000));
            Context.Session.CommitCompleted -= complete;
        }

        [Fact]
        public void SyncCommittedAsItGoesMakesNoOutlookCopyOfANewTask()
        {
            AddOutlookTask("Plan", "Work");
            Run(new SyncBatchAction());
            // After the first sync, Call exists only in Outlook.
            AddOutlookTask("Call", "Work");

            // A Syncer built directly with TransactionHandler(false, 1) syncs Call; afterwards
            // Outlook must still hold Call and Plan once each.
            new Syncer(Context.Session.GoogleApi, Context.Session.OutlookApi, Config.CreateSyncConfig(), new TransactionHandler(false, 1))
                .Sync(Context.Session.GoogleApi.GetAllLists(), Context.Session.OutlookApi.GetOutlookTasks());

            Assert.Equal(new[] { "Call", "Plan" }, GoogleNames("Work"));
            Assert.Equal(new[] { "Call", "Plan" }, OutlookTasks().Select(t => t.Subject).OrderBy(n => n));
        }

        [Fact]
        public void TestRunCommitsOnlyOnCommit()
        {
            AddOutlookTask("Plan", "Work");
            _server.Data.Lists.Add(new GoogleServer.ListItem { Id = "home", Title = "Home", Updated = DateTime.UtcNow });
            _server.Data.Tasks.Add(new GTask { Id = "milk", ListId = "home", Title = "Milk", Updated = DateTime.UtcNow });
            int queued = 0;
            // Counts each action the session reports as executed during the test run.
            Syncer.SyncActionQueuedHandler count = a => queued++;
            Context.Session.SyncActionExecuted += count;

            // SyncBatchAction(true) is a test run: actions are queued and shown, and no store
            // changes until Commit.
            Run(new SyncBatchAction(true));
            Context.Session.SyncActionExecuted -= count;

            Assert.True(queued >= 3);
            // The Work list does not exist at Google yet and Milk is not in Outlook, though at
            // least three actions were queued.
            Assert.Null(GoogleNames("Work"));
            Assert.Equal(new[] { "Plan" }, OutlookTasks().Select(t => t.Subject));

            Commit();

            Assert.Equal(new[] { "Plan" }, GoogleNames("Work"));
            Assert.Equal(new[] { "Milk", "Plan" }, OutlookTasks().Select(t => t.Subject).OrderBy(n => n));
        }

        [Fact]
        public void TenDeletesAreHeldForReview()
        {
            // Ten tasks are synced, then every task at Google is removed, so the next sync wants
            // ten Outlook deletes.
            Config.DeleteWarning = true;
            for (int i = 0; i < 10; i++)
                AddOutlookTask("T" + i, "Work");
            Run(new SyncBatchAction());
            _server.Data.Tasks.Clear();
            var warned = new ManualResetEvent(false);
            MethodInvoker warn = () => warned.Set();
            Context.Session.IssueDeleteWarning += warn;

            Run(new SyncBatchAction());
            // The warning comes through the fixture's message thread and is awaited on its own
            // event.
            Assert.True(warned.WaitOne(10000));
            Context.Session.IssueDeleteWarning -= warn;

            // The deletes are held: all ten tasks stay in Outlook until Commit carries them out.
            Assert.Equal(10, OutlookTasks().Length);
            Commit();
            Assert.Empty(OutlookTasks());
        }

        [Fact]
        public void TimerSyncRunsWhenTheSettingsAreClosed()
        {
            AddOutlookTask("Plan", "Work");
            var done = new ManualResetEvent(false);
            MethodInvoker complete = () => done.Set();
            Context.Session.SessionComplete += complete;
            // Marks the settings window as closed, so the timer's sync is allowed to run.
            Context.IsMainFormShowing = false;

            Context.Session.StartOrStopTimer(true);
            Assert.True(done.WaitOne(30000));
            // Autosync is turned off and the timer stopped again so it cannot fire during later
            // tests.
            Config.Autosync = false;
            Context.Session.StartOrStopTimer();
            Context.Session.SessionComplete -= complete;

            Assert.Equal(new[] { "Plan" }, GoogleNames("Work"));
        }

        /// <summary>
        /// Answers the question as the user would in the message box.
        /// </summary>
        private class Resolver : DupeNameResolver
        {
            /// <summary>
            /// False unless set, which the first check below uses.
            /// </summary>
            public bool Answer;

            public override bool ShowDupeNameEnquiry(string duplicateName, string newName)
            {
                return Answer;
            }
        }

        [Fact]
        public void DuplicateGoogleListNamesAreRenamedAfterAsking()
        {
            // Two lists are titled Work and one Work-2, so renaming a duplicate Work to Work-2
            // would clash.
            foreach (string id in new[] { "a", "b", "c" })
                _server.Data.Lists.Add(new GoogleServer.ListItem { Id = id, Title = id == "c" ? "Work-2" : "Work", Updated = DateTime.UtcNow });
            GoogleApi api = Context.Session.GoogleApi;
            TasksRoot root = api.GetAllLists();
            // Answering no makes the check throw TorsaRioException.
            Assert.Throws<TorsaRioException>(() => new Resolver().CheckForDuplicateGoogleListNames(api, root));

            // As Session does before it syncs: until no duplicate is left.
            while (new Resolver { Answer = true }.CheckForDuplicateGoogleListNames(api, root))
            {
            }

            // List a became Work-3, the next free suffix since Work-2 is taken; b keeps Work and c
            // keeps Work-2.
            Assert.Equal(new[] { "Work-3", "Work", "Work-2" }, _server.Data.Lists.Select(l => l.Title));
        }

        [Fact]
        public void FolderChangeMovesTheSyncedTasksAndWipeClearsBothStores()
        {
            string store = Environment.GetEnvironmentVariable("OUTLOOK_STORE");
            // Opening the default tasks folder first means the store's Tasks folder element is
            // there to add to.
            Outlook.GetDefaultFolder(OlDefaultFolders.olFolderTasks);
            XDocument doc = XDocument.Load(store);
            // A subfolder with EntryID PROJECTS, which GetFolderFromID finds later in the test.
            doc.Descendants("Folder").Single(f => (string)f.Attribute("Name") == "Tasks").Add(
                new XElement("Folder", new XAttribute("EntryID", "PROJECTS"), new XAttribute("Name", "Projects"), new XAttribute("Type", "olTaskItem")));
            doc.Save(store);
            OutlookFolderList folders = Context.Session.OutlookApi.GetFolders();
            Assert.Equal(new[] { "Tasks", "Projects" }, folders.Select(f => f.Name));
            // With no earlier selection and true passed, both folders come back selected.
            OutlookFolderList chosen = OutlookFolderList.NewList(Context.Session.OutlookApi.GetFolders(), new OutlookFolderList(), true);
            Assert.Equal(new[] { true, true }, chosen.Select(f => f.Selected));
            // The settings window's folder list: with no folder stored, the first loaded one is chosen before the views hear of it.
            var model = new FormsTest.ViewModels.ConfigModel(Config);
            OutlookFolder told = null;
            var changed = new ManualResetEvent(false);
            model.PropertyChanged += (s, e) => { if (e.PropertyName == "FolderToSync") { told = model.FolderToSync; changed.Set(); } };
            model.LoadFoldersAsync();
            Assert.True(changed.WaitOne(10000));
            // The folder the views are told about must be the same object as the first loaded
            // folder.
            Assert.Same(model.FoldersToSync[0], told);
            Config.FolderToSync = folders[0];
            AddOutlookTask("Plan", "Work");
            Run(new SyncBatchAction());
            // A sync records the folder it used as LastFolderSynced.
            Assert.Equal(folders[0], Config.LastFolderSynced);

            Config.FolderToSync = folders[1];
            // Plan is the only synced task in the old folder, so the move batch is told to move
            // one.
            int count = Context.Session.OutlookApi.GetSyncedTaskCount(Config.LastFolderSynced);
            Assert.Equal(1, count);
            Run(new OutlookMoveBatchAction(Config.LastFolderSynced, Config.FolderToSync, count));
            Run(new SyncBatchAction());

            // Plan now lives in Projects, the default Tasks folder is empty, and Google still has
            // just Plan.
            Assert.Empty(OutlookTasks());
            TaskItem plan = Outlook.GetFolderFromID("PROJECTS", null).Items.OfType<TaskItem>().Single();
            Assert.Equal("Plan", plan.Subject);
            Assert.Equal(new[] { "Plan" }, GoogleNames("Work"));
            Assert.True(File.Exists(Path.Combine(_dir, SyncHistory.FileName)));

            // Deletes the history file, empties the pairs and blanks the GoogleTaskId user
            // property on the moved task.
            Session.WipeAllHistory();

            Assert.False(File.Exists(Path.Combine(_dir, SyncHistory.FileName)));
            Assert.Empty(SyncHistory.GetInstance().Pairs);
            plan = Outlook.GetFolderFromID("PROJECTS", null).Items.OfType<TaskItem>().Single();
            Assert.Equal("", plan.UserProperties.Find("GoogleTaskId", true).Value);
        }

        [Fact]
        public void CopyWithNoActionSelectedCopiesNothing()
        {
            Exception error = null;
            // The form is made, used and disposed on the message thread that owns DummyLabel; the
            // exception is recorded there and asserted here.
            Context.DummyLabel.Invoke((MethodInvoker)(() =>
            {
                var form = new SyncForm(new SyncBatchAction(true));
                // Calls the private Copy menu handler with no action selected; any exception is
                // captured by Record.Exception.
                error = Record.Exception(() => typeof(SyncForm).GetMethod("copyToolStripMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty }));
                form.Dispose();
            }));
            Assert.Null(error);
        }

        [Fact]
        public void TaskDeletedAtGoogleWhileChangedInOutlookIsDeleted()
        {
            AddOutlookTask("Plan", "Work");
            Run(new SyncBatchAction());
            // Plan is deleted at Google, then after a pause renamed in Outlook, so Outlook's
            // change is the later one.
            _server.Data.Tasks.Clear();
            Thread.Sleep(1100);
            TaskItem plan = OutlookTasks().Single();
            plan.Subject = "Plan B";
            plan.Save();

            Run(new SyncBatchAction());

            Assert.Empty(OutlookTasks());
            // The Work list still exists but is empty: the deletion wins over the later Outlook
            // edit.
            Assert.Empty(GoogleNames("Work"));
        }

        [Fact]
        public void GoogleErrorDuringCommitIsReported()
        {
            AddOutlookTask("Plan", "Work");
            Exception error = null;
            ErrorPackage package = null;
            var reported = new ManualResetEvent(false);
            Session.TorsaRioErrorHandler handler = (ex, p, caption) => { error = ex; package = p; reported.Set(); };
            Context.Session.ErrorOccured += handler;
            // The test run only queues actions; clearing the server's access tokens then makes the
            // commit's Google calls fail with 401.
            Run(new SyncBatchAction(true));
            _server.Data.AccessTokens.Clear();

            Commit();
            Context.Session.ErrorOccured -= handler;

            // Checked without waiting: the error must already have been reported by the time the
            // commit ended.
            Assert.True(reported.WaitOne(0));
            Assert.Contains("401", error.Message);
            Assert.IsType<SyncErrorPackage>(package);
            // The failed commit created nothing at Google.
            Assert.Null(GoogleNames("Work"));
        }
    }
}
