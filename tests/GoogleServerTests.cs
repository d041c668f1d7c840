/*
 * Runs the Google sign-in and task APIs against one local GoogleServer.Server shared by every test
 * in the GoogleServer collection. The fixture starts the server with one account, points the
 * static GoogleLogin.GoogleBaseUrl at it and sets Context.JsonApi; tests then sign in by OAuth,
 * reading the code from the page title as the sign-in form does, or by the old cookie login, and
 * check their list and task operations by reading the whole store back. Server data lasts for the
 * whole collection, so each test works on list names of its own. The last test feeds
 * CookieCollection fake responses to check Set-Cookie parsing and the header written per URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Business;
using Business.Entities;
using Business.Logic;
using EvvoMex.Json;
using Xunit;
using Task = Business.Entities.Task;
using TaskList = Business.Entities.TaskList;
using CookieCollection = Business.Entities.CookieCollection;

namespace Tests
{
    /// <summary>
    /// One stand-in server for the network tests, with the Google address setting pointed at it.
    /// </summary>
    public class GoogleServerFixture : IDisposable
    {
        /// <summary>
        /// Public so tests can seed the server's Data directly instead of going through an API.
        /// </summary>
        public readonly GoogleServer.Server Server;
        private readonly string _dir;

        public GoogleServerFixture()
        {
            // The server's files go here; Dispose deletes the folder.
            string dir = _dir = Path.Combine(Path.GetTempPath(), "gs-tests-" + Guid.NewGuid().ToString("N"));
            Server = new GoogleServer.Server(0, dir);
            Server.AddAccount("user@example.com:secret");
            Server.Start();
            // A static setting: every login and API made in this process talks to this server
            // until something sets it again.
            GoogleLogin.GoogleBaseUrl = Server.BaseUrl;
            Context.JsonApi = new JsonApi();
        }

        public void Dispose()
        {
            Server.Stop();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// xUnit makes one fixture for all classes in this collection and does not run them in parallel
    /// with each other.
    /// </summary>
    [CollectionDefinition("GoogleServer")]
    public class GoogleServerCollection : ICollectionFixture<GoogleServerFixture>
    {
    }

    [Collection("GoogleServer")]
    public class GoogleServerTests
    {
        private readonly GoogleServerFixture _fixture;

        public GoogleServerTests(GoogleServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Signs in as the sign-in form does: the code is read from the page title.
        /// </summary>
        private static OAuthLogin SignIn(ITokenProcessor processor)
        {
            OAuthLogin login = new OAuthLogin(processor, "client", "secret");
            // The server's sign-in page carries the authorization code in its title, which
            // ProcessPossibleAuthToken accepts or answers with null.
            string html = new WebClient().DownloadString(login.GetAuthenticationUri());
            string title = Regex.Match(html, "<title>(.*)</title>").Groups[1].Value;
            Assert.NotNull(login.ProcessPossibleAuthToken(title));
            return login;
        }

        [Fact]
        public void OfficialApiRoundTrip()
        {
            SignIn(new GoogleLibaryTokenProcessor());
            // Twenty-one extra lists, so GetAllLists must return more than 20 for the count check
            // below to pass.
            for (int i = 0; i < 21; i++)
                _fixture.Server.Data.Lists.Add(new GoogleServer.ListItem { Id = "seed" + i, Title = "Seed " + i, Updated = DateTime.UtcNow });
            GoogleOfficialApi api = new GoogleOfficialApi(false, 1, false);

            TaskList work = new TaskList("Work");
            TaskList other = new TaskList("Other");
            api.CreateList(work);
            api.CreateList(other);
            // Create adds each task to the local list before the server call.
            Task a = Create(api, work, "A"), b = Create(api, work, "B"), c = Create(api, work, "C"), d = Create(api, work, "D");
            // New tasks go first: D, C, B, A. Then C moves after A, A is completed, D moves to Other
            // and B is deleted.
            api.MoveTaskInternally(c, a);
            a.notes = "done";
            a.completed = true;
            api.UpdateTask(a);
            api.MoveTask(d, work, other);
            api.DeleteTask(b);

            // Reads everything back fresh from the server, so the checks see what the server
            // stored, not the local objects.
            TasksRoot root = api.GetAllLists(false);
            Assert.True(root.lists.Count > 20);
            TaskList gotWork = root.GetListByName("Work");
            // Of D, C, B, A: D left and B was deleted; C moved after A, leaving A then C.
            Assert.Equal(new[] { "A", "C" }, gotWork.child_entity.Select(t => t.name));
            Assert.True(gotWork.child_entity[0].completed);
            Assert.Equal("done", gotWork.child_entity[0].notes);
            Assert.Equal(new[] { "D" }, root.GetListByName("Other").child_entity.Select(t => t.name));
        }

        [Fact]
        public void MovingASubtaskKeepsItsParent()
        {
            SignIn(new GoogleLibaryTokenProcessor());
            _fixture.Server.Data.Lists.Add(new GoogleServer.ListItem { Id = "nested", Title = "Nested" });
            foreach (string name in new[] { "P", "X", "Y" })
                _fixture.Server.Data.Tasks.Add(new GoogleServer.TaskItem { Id = name, ListId = "nested", ParentId = name == "P" ? null : "P", Title = name });
            GoogleOfficialApi api = new GoogleOfficialApi(false, 1, false);

            // Moving Y with no previous task puts it first among its siblings while it stays under
            // P.
            api.MoveTaskInternally(api.GetAllLists(false).GetListByName("Nested").GetTask("Y"), null);

            TaskList got = api.GetAllLists(false).GetListByName("Nested");
            Assert.Equal(new[] { "Y", "X" }, got.GetTask("P").Children.Select(t => t.name));
        }

        /// <summary>
        /// Adds locally and then creates on the server, so the local list holds the task the server
        /// call was made for.
        /// </summary>
        private static Task Create(GoogleApi api, TaskList list, string name)
        {
            Task task = new Task(name);
            list.AddTask(task);
            api.CreateTask(list, task);
            return task;
        }

        [Fact]
        public void OldProtocolRoundTripOnTheSameStore()
        {
            GoogleLogin login = new GoogleLogin();
            // Cookie login with the account the fixture added.
            Assert.Equal(GoogleLogin.LoginResult.Ok, login.Login("user@example.com", "secret"));
            GoogleApi api = new GoogleApi(new JsonApi(), login.Cookies, null);

            TaskList list = new TaskList("Old");
            TaskList other = new TaskList("Old other");
            api.CreateList(list);
            api.CreateList(other);
            Task a = new Task("A"), b = new Task("B"), c = new Task("C");
            foreach (Task t in new[] { a, b, c })
            {
                // The new task goes after the list's last task.
                api.CreateTask(list, t);
                list.AddTask(t);
            }
            // After the loop the order is A, B, C; moving A after C gives B, C, A, and moving C
            // out below leaves B, A.
            api.MoveTaskInternally(a, c);
            b.completed = true;
            // The eight-digit task_date string must come back parsed as TaskDate.
            b.task_date = "20240305";
            api.UpdateTask(b);
            api.MoveTask(c, list, other);
            api.RenameList(list, "Old renamed");

            TasksRoot root = api.GetAllLists();
            TaskList got = root.GetListByName("Old renamed");
            Assert.Equal(new[] { "B", "A" }, got.child_entity.Select(t => t.name));
            Assert.True(got.child_entity[0].completed);
            Assert.Equal(new DateTime(2024, 3, 5), got.child_entity[0].TaskDate);
            Assert.Equal(new[] { "C" }, root.GetListByName("Old other").child_entity.Select(t => t.name));

            // Deleting A and the Other list must show through the REST API too, which reads the
            // same server store.
            api.DeleteTask(a);
            api.DeleteList(other);
            // The REST API reads the same store.
            SignIn(new GoogleLibaryTokenProcessor());
            TasksRoot official = new GoogleOfficialApi(false, 1, false).GetAllLists(false);
            Assert.Null(official.GetListByName("Old other"));
            Assert.Equal(new[] { "B" }, official.GetListByName("Old renamed").child_entity.Select(t => t.name));
        }

        /// <summary>
        /// Only Headers and ResponseUri are overridden, so the parser gets nothing but Set-Cookie
        /// headers and a fixed tasks URI.
        /// </summary>
        private class FakeResponse : WebResponse
        {
            private readonly WebHeaderCollection _headers = new WebHeaderCollection();
            public FakeResponse(params string[] setCookies)
            {
                foreach (string s in setCookies)
                    _headers.Add("Set-Cookie", s);
            }
            public override WebHeaderCollection Headers { get { return _headers; } }
            public override Uri ResponseUri { get { return new Uri("https://mail.google.com/tasks/ig"); } }
        }

        [Fact]
        public void CookieCollectionParsesSetCookieAndWritesTheHeader()
        {
            CookieCollection cookies = new CookieCollection();
            // First response sets SID and OLD.
            cookies.SetCookiesFiltered(new FakeResponse("SID=1; Domain=.google.com; Path=/", "OLD=x"));
            // One header joins two cookies with a comma, while the Expires date also holds a
            // comma, so the parser must not split there; OLD gets an expiry in the past.
            CookieCollection received = cookies.SetCookiesFiltered(new FakeResponse(
                "GTL=2; Path=/tasks; Expires=Wed, 09 Jun 2060 10:18:14 GMT, SID=3; Domain=.google.com; Path=/", "OLD=; Expires=Thu, 01 Jan 1970 00:00:00 GMT"));

            // Only cookies set with a value in this response are returned: GTL and SID, not the
            // expired OLD.
            Assert.Equal(new[] { "GTL", "SID" }, received.Select(c => c.Name));
            // On a tasks URL, GTL's /tasks path matches and SID's .google.com domain matches; OLD
            // is gone and the first SID value was replaced.
            Assert.Equal("GTL=2; SID=3", cookies.ToStringFor("https://mail.google.com/tasks/r/ig"));
            // The accounts path is not under /tasks, so only SID is sent.
            Assert.Equal("SID=3", cookies.ToStringFor("https://www.google.com/accounts/ServiceLogin"));
        }
    }
}
