/*
 * Checks two desktop pieces against temporary state: RegistrySaver writing a Config under a
 * test-only registry value and reading it back, and OutlookApi2010 working on an XML store file
 * that OUTLOOK_STORE points at. Each test uses its own value name or folder, and Dispose removes
 * both whichever test ran.
 */
using System;
using System.IO;
using System.Linq;
using Business.Entities;
using Business.Entities.Config;
using FormsTest;
using FormsTest.Logic;
using Xunit;
using Task = Business.Entities.Task;

namespace Tests
{
    /// <summary>
    /// The desktop's settings storage and its Outlook layer on the Outlook stand-in's store.
    /// </summary>
    public class DesktopTests : IDisposable
    {
        /// <summary>
        /// Registry value name for these tests, kept apart from the "data" value the other test
        /// classes save and restore.
        /// </summary>
        private const string Key = "desktop-tests";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a folder of its own.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "desktop-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // DeleteValue with false does not throw when the value is missing, as after the
            // Outlook test, which never writes it.
            RegistrySaver.GetTorsaRioKey(true).DeleteValue(Key, false);
            // Only the Outlook test creates the folder.
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        [Fact]
        public void ConfigIsStoredEncryptedAndReadBack()
        {
            var config = new Config { Username = "ann@example.com", LicenseKey = "KEY-1", SyncInterval = 42 };
            config.FolderToSync = new OutlookFolder { Name = "Work", OutlookId = new OutlookId("E1", "S1") };
            config.TrialNagHistory.LastNagDate = new DateTime(2026, 12, 1);
            new RegistrySaver(Key).Save(config);

            // The stored text must not hold the username in plain form, and must be valid Base64:
            // FromBase64String throws otherwise and fails the test.
            string stored = (string)RegistrySaver.GetTorsaRioKey(false).GetValue(Key);
            Assert.DoesNotContain("ann@example.com", stored);
            Convert.FromBase64String(stored);

            // Nested objects, the folder with its OutlookId and the nag history, must come back as
            // well as the plain fields.
            Config loaded = RegistrySaver.Load<Config>(Key);
            Assert.Equal("ann@example.com", loaded.Username);
            Assert.Equal("KEY-1", loaded.LicenseKey);
            Assert.Equal(42, loaded.SyncInterval);
            Assert.Equal(new OutlookId("E1", "S1"), loaded.FolderToSync.OutlookId);
            Assert.Equal(new DateTime(2026, 12, 1), loaded.TrialNagHistory.LastNagDate);

            // A value that does not decrypt reads as no config, so the program starts a new one.
            RegistrySaver.GetTorsaRioKey(true).SetValue(Key, Convert.ToBase64String(new byte[32]));
            Assert.Null(RegistrySaver.Load<Config>(Key));
        }

        [Fact]
        public void OutlookTasksAreInsertedReadUpdatedAndDeleted()
        {
            Directory.CreateDirectory(_dir);
            string store = Path.Combine(_dir, "outlook.xml");
            // Tasks with a sub folder, and a task folder under Deleted Items that the folder list skips.
            File.WriteAllText(store, "<Store StoreID='S'><Folder EntryID='R' Name='Mailbox' Type='olMailItem'>"
                + "<Folder EntryID='D' Name='Deleted Items' Type='olMailItem' Default='olFolderDeletedItems'><Folder EntryID='X' Name='Old' Type='olTaskItem'/></Folder>"
                + "<Folder EntryID='T' Name='Tasks' Type='olTaskItem' Default='olFolderTasks'><Folder EntryID='P' Name='Projects' Type='olTaskItem'/></Folder>"
                + "</Folder></Store>");
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", store);
            // OUTLOOK_STORE is set first, so the API works on this file.
            var api = new OutlookApi2010();

            // Mailbox and Deleted Items are mail folders and Old lies under Deleted Items, so only
            // the two task folders show, each named with its root folder in brackets.
            Assert.Equal(new[] { "Tasks (Mailbox)", "Projects (Mailbox)" }, api.GetFolders().Select(f => f.DisplayName));

            var task = new Task { name = "Buy milk", notes = "2 litres", TaskDate = new DateTime(2026, 12, 24) };
            // InsertTask fills the task's OutlookId, which the later update and delete rely on.
            api.InsertTask(task, "Home");
            Assert.NotNull(task.OutlookId.EntryId);

            task.name = "Buy oat milk";
            task.completed = true;
            api.UpdateTask(task, "Home");

            // Tasks come back grouped into lists by the name given on insert.
            TaskList home = api.GetOutlookTasks().GetListByName("Home");
            Task read = home.Tasks.Single();
            Assert.Equal("Buy oat milk", read.name);
            Assert.Equal("2 litres", read.notes);
            Assert.True(read.completed);
            Assert.Equal(new DateTime(2026, 12, 24), read.TaskDate);

            // The task read back carries the id needed to find it in the store.
            api.DeleteTask(read);
            Assert.Empty(api.GetOutlookTasks().GetAllTasks());
        }
    }
}
