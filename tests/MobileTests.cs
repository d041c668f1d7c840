using System;
using System.IO;
using System.Linq;
using TorsaRio;
using TorsaRio.Entities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The mobile program on a device store of its own (the PocketOutlook stand-in's file).
    /// </summary>
    [Collection("Mobile")]
    public class MobileTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "mobile-tests-" + Guid.NewGuid().ToString("N"));
        readonly string _oldConfigPath = Business.Context.ConfigPath;

        public MobileTests()
        {
            Directory.CreateDirectory(_dir);
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", Path.Combine(_dir, "store.xml"));
            Business.Context.ConfigPath = _dir;
            Business.Context.JsonApi = Business.Context.JsonApi ?? new EvvoMex.Json.JsonApi();
            MobileContext.Config = new Config();
        }

        public void Dispose()
        {
            Business.Context.ConfigPath = _oldConfigPath;
            Directory.Delete(_dir, true);
        }

        void Seed(string tasks)
        {
            File.WriteAllText(Path.Combine(_dir, "store.xml"), "<tasks next=\"10\">" + tasks + "</tasks>");
        }

        static string Item(int id, string subject, string category, int ordinal, string googleId = null, string childIds = null, bool complete = false)
        {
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
            Seed(Item(1, "Report", "Work, Office", 1) + Item(2, "Holiday", "Home", 2, ParentId, ChildId)
                + Item(3, "Flights", "Home", 3, ChildId, null, true) + Item(4, "Milk", "Home", 1) + Item(5, "Plants", "", 1));

            var root = new MobileOutlookApi().GetOutlookTasks();

            Assert.Equal(new[] { "Work", "Home", "" }, root.lists.Select(l => l.name));
            var home = root.GetListByName("Home").SortedByOrdinal().child_entity;
            Assert.Equal(new[] { "Milk", "Holiday", "Flights" }, home.Select(t => t.name));
            Assert.Same(home[1], home[2].ParentTask);
            Assert.Equal(1, home[2].IndentLevel);
            Assert.True(home[2].completed);
            Assert.All(home, t => Assert.Equal(root.GetListByName("Home").id, t.ListId));
        }

        [Fact]
        public void ConfigIsSavedAndLoaded()
        {
            var config = Config.Load();
            Assert.True(config.IsNew);
            config.IsLicenseAccepted = true;
            config.FontSize = FontSizeEnum.Large;
            config.MaxTasksPerPage = 7;
            config.Save();

            var loaded = Config.Load();
            Assert.False(loaded.IsNew);
            Assert.True(loaded.IsLicenseAccepted);
            Assert.Equal(FontSizeEnum.Large, loaded.FontSize);
            Assert.Equal(7, loaded.MaxTasksPerPage);
        }
    }
}
