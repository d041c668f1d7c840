/*
 * Tests for the desktop's OAuth sign-in and its task editor, run against a local Google-style
 * server started for each test on a free port with its files in a temporary folder. The
 * constructor points the login code's base URL and the task store at that server and folder and
 * resets the shared JSON API and config; Dispose stops the server, clears the variable and deletes
 * the folder. Code fetches the authorization page and reads the success code that a user would
 * copy, which the tests pass to ProcessManualToken. The server's Data collections are read to
 * check results and cleared to make the server refuse tokens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Business.Entities;
using Business.Logic;
using EvvoMex.Json;
using EvvoMex.Web;
using FormsTest;
using Xunit;
using LoginResult = Business.Logic.GoogleLogin.LoginResult;

namespace Tests
{
    /// <summary>
    /// The desktop's OAuth sign-in as Context and Session join it, against the stand-in server.
    /// </summary>
    public class OAuthDesktopTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own folder and server.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "oauth-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GoogleServer.Server _server;

        public OAuthDesktopTests()
        {
            // Port 0 lets the system pick a free port; BaseUrl then carries it.
            _server = new GoogleServer.Server(0, _dir);
            _server.Start();
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", Path.Combine(_dir, "outlook.xml"));
            // Static, so every login made in the test goes to this server.
            GoogleLogin.GoogleBaseUrl = _server.BaseUrl;
            Business.Context.JsonApi = new JsonApi();
            // Each test starts from a new Config; the tests then set the token processor and saved
            // refresh token on it.
            Context.Config = Config.NewConfig();
        }

        public void Dispose()
        {
            _server.Stop();
            // The variable is process-wide, so it is cleared for the tests that follow.
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The code the authorization page shows in its title, as the user reads it in the browser.
        /// </summary>
        private static string Code(OAuthLogin login)
        {
            // Fetches the page without a browser; the server puts the code in the page title,
            // which the pattern captures.
            string html = new WebClient().DownloadString(login.GetAuthenticationUri());
            return Regex.Match(html, "<title>Success code=(.*)</title>").Groups[1].Value;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ChosenTokenProcessorSignsInAndRefusesWrongCode(bool manual)
        {
            // Chooses the manual or the library token processor; SetOauthTokenProcessorFromConfig
            // applies the choice and InitOauthLogin makes a login object that uses it.
            Context.Config.UseManualHttpTokeProcessor = manual;
            Context.SetOauthTokenProcessorFromConfig();
            Context.Session.InitOauthLogin();
            OAuthLogin login = Context.Session.OAuthLogin;

            // The manual processor's refusal is the one CommonDialogs shows as "Invalid code entered".
            Exception e = Record.Exception(() => login.ProcessManualToken("wrong"));
            // The manual processor fails with HttpQueryException and the library one with
            // GoogleApiRequestException; both carry the server's invalid_grant.
            Assert.IsType(manual ? typeof(HttpQueryException) : typeof(Google.GoogleApiRequestException), e);
            Assert.Contains("invalid_grant", e.Message);
            Assert.False(login.IsLoggedIn);

            // The same login object accepts the right code after the failure, so a wrong code
            // leaves no state behind.
            login.ProcessManualToken(Code(login));
            Assert.True(Context.Session.IsLoggedIn);
            Assert.NotNull(login.State.RefreshToken);
        }

        /// <summary>
        /// A request address built from the token endpoint's Uri keeps its server, so the code
        /// exchange reaches it.
        /// </summary>
        [Fact]
        public void AdvancedUriFromUriReachesTheServer()
        {
            // The code and grant type go in as query parameters; GetPostString turns them into the
            // form body posted to the base address.
            var uri = new AdvancedUri(Google.Apis.Authentication.OAuth2.GoogleAuthenticationServer.Description.TokenEndpoint);
            uri.SetQueryParam("code", "wrong");
            uri.SetQueryParam("grant_type", "authorization_code");
            Exception e = Record.Exception(() => new WebHelper(Business.Context.JsonApi).JsonHttpPost<OAuth_November.Entities.AuthResponse>(uri.BaseUri, uri.GetPostString()));
            // An invalid_grant message shows the token endpoint answered rather than the
            // connection failing.
            Assert.Contains("invalid_grant", e.Message);
        }

        [Fact]
        public void SavedTokenRefreshesUnknownIsRefusedLogOffClears()
        {
            Context.SetOauthTokenProcessorFromConfig();
            Context.Session.InitOauthLogin();
            // With no refresh token in the config, Login reports NoTokenStored.
            Assert.Equal(LoginResult.NoTokenStored, Context.Session.Login());

            OAuthLogin first = Context.Session.OAuthLogin;
            first.ProcessManualToken(Code(first));
            // Saving the refresh token is what lets the next login sign in without a code.
            Context.Config.OAuthRefreshToken = first.State.RefreshToken;

            // A new login object is needed so Login works from the saved token.
            Context.Session.InitOauthLogin();
            Assert.Equal(LoginResult.Ok, Context.Session.Login());
            Assert.True(Context.Session.OAuthLogin.IsLoggedIn);

            Context.Session.OAuthLogin.LogOff();
            Assert.False(Context.Session.IsLoggedIn);

            // Removing the server's refresh tokens makes the saved one unknown, so Login reports
            // RefreshTokenInvalid.
            _server.Data.RefreshTokens.Clear();
            Context.Session.InitOauthLogin();
            Assert.Equal(LoginResult.RefreshTokenInvalid, Context.Session.Login());
            Assert.False(Context.Session.OAuthLogin.IsLoggedIn);
        }

        /// <summary>
        /// Records the error windows instead of showing them, so nothing waits on a modal dialog.
        /// </summary>
        private class ErrorRecorder : ErrorForm.DialogGateway
        {
            /// <summary>
            /// One entry per error window, as title and message, with an empty message when the
            /// form has no package.
            /// </summary>
            public readonly List<string> Shown = new List<string>();

            public override void ShowDialog(ErrorForm form)
            {
                Shown.Add(form.Text + ": " + (form.ErrorPackage == null ? "" : form.ErrorPackage.ExceptionMessage));
                // The form is never shown, so it is disposed here.
                form.Dispose();
            }
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private string[] ServerTasks(string list)
        {
            // Single throws when no list, or more than one, has this title.
            string id = _server.Data.Lists.Single(l => l.Title == list).Id;
            return _server.Data.Tasks.Where(t => t.ListId == id).Select(t => t.Title).ToArray();
        }

        [Fact]
        public void HiddenButtonOpensTaskEditorWhoseButtonsChangeTheServerLists()
        {
            Context.SetOauthTokenProcessorFromConfig();
            Context.Session.InitOauthLogin();
            Context.Session.OAuthLogin.ProcessManualToken(Code(Context.Session.OAuthLogin));
            // Signed in first, so these calls reach the server and leave tasks T1 and T2 in the
            // first list and a second list named Alpha.
            var seed = new GoogleOfficialApi(false, 1, false);
            TaskList first = ((GoogleApi)seed).GetAllLists().lists[0];
            foreach (string name in new[] { "T1", "T2" })
                seed.CreateTask(first, new Business.Entities.Task { name = name }, null);
            seed.CreateList(new TaskList("Alpha"));
            // Read from the server because the first list's title comes from the server's data.
            string firstTitle = _server.Data.Lists[0].Title;

            // The gateway is static, so it is restored in the finally below even when the test
            // fails.
            var saved = ErrorForm.DefaultDialogGateway;
            var recorder = new ErrorRecorder();
            ErrorForm.DefaultDialogGateway = recorder;
            Exception failure = null;
            var boxes = new List<string>();
            // Windows Forms needs an STA thread with its own message loop; the test thread only
            // waits for it and checks the result.
            var ui = new Thread(() =>
            {
                var host = new Form();
                var uc = new FormsTest.UserControls.OAuthStateUserControl();
                host.Controls.Add(uc);
                // Closes and notes the message boxes that the editor's errors open on this thread.
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                // Closes every other form created on this thread except the editor and records its
                // title; the test later requires that none appeared.
                closer.Tick += (s, e) => { foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f != host && !(f is FormsTest.Forms.TaskEditor)).ToArray()) { boxes.Add(f.Text); f.Close(); } };
                closer.Start();
                // The steps run once the host is shown, when the message loop is already running.
                host.Shown += (s, e) =>
                {
                    try
                    {
                        // The click returns with the editor still open, so it is found among the
                        // open forms.
                        typeof(FormsTest.UserControls.OAuthStateUserControl).GetMethod("button1_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(uc, new object[] { uc, EventArgs.Empty });
                        var ed = System.Windows.Forms.Application.OpenForms.OfType<FormsTest.Forms.TaskEditor>().Single();
                        var tabs = Field<TabControl>(ed, "tabControl1");
                        var name = Field<TextBox>(ed, "ListNameTextBox");
                        Assert.Equal(2, tabs.TabPages.Count);
                        Assert.Equal("Alpha", tabs.TabPages[1].Text);

                        // Grid edits as the user makes them: rename, tick, add, edit the added row, delete.
                        var grid = Field<DataGridView>(tabs.TabPages[0].Controls[0], "TaskListGridView");
                        // Sets the current cell, types the name in column 1 or sets the check box
                        // value in other columns, commits with the Enter handler and lets pending
                        // events run before the server is checked.
                        Action<int, int, object> edit = (row, col, value) =>
                        {
                            grid.CurrentCell = grid.Rows[row].Cells[col];
                            grid.BeginEdit(true);
                            if (col == 1) grid.EditingControl.Text = (string)value;
                            else ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = value;
                            typeof(DataGridView).GetMethod("ProcessEnterKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { Keys.Enter });
                            System.Windows.Forms.Application.DoEvents();
                        };
                        // Row 0 (T2) becomes R1 and is ticked; row 2 is the new row, first named N
                        // and then renamed N2.
                        edit(0, 1, "R1");
                        edit(0, 0, true);
                        edit(2, 1, "N");
                        edit(2, 1, "N2");
                        // N2 alone shows that renaming the new row changed the created task
                        // instead of adding another.
                        Assert.Equal(new[] { "N2", "R1", "T1" }, ServerTasks(firstTitle).OrderBy(t => t));
                        Assert.NotNull(_server.Data.Tasks.Single(t => t.Title == "R1").Completed);
                        // The rows are now R1, T1 and N2; removing T1 deletes it on the server and
                        // leaves N2 at row 1, which becomes N3.
                        grid.Rows.RemoveAt(1);
                        edit(1, 1, "N3");
                        Assert.Equal(new[] { "N3", "R1" }, ServerTasks(firstTitle).OrderBy(t => t));
                        // Ticking a new row before naming it, deleting a row by double-click.
                        edit(2, 0, true);
                        edit(2, 1, "N4");
                        // The event arguments give column 2 and row 0, so the double-click deletes
                        // R1; N3 then moves to row 0 and becomes N5.
                        typeof(TaskListUserControl).GetMethod("TaskListGridView_CellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tabs.TabPages[0].Controls[0], new object[] { grid, new DataGridViewCellEventArgs(2, 0) });
                        edit(0, 1, "N5");
                        Assert.Equal(new[] { "N4", "N5" }, ServerTasks(firstTitle).OrderBy(t => t));

                        name.Text = "Gamma";
                        Field<Button>(ed, "CreateListButton").PerformClick();
                        // ServerTasks throws when no list is titled Gamma, so returning at all
                        // shows the list was created.
                        Assert.NotNull(ServerTasks("Gamma"));
                        Assert.Equal("Gamma", tabs.TabPages[2].Text);

                        // Tab 1 is Alpha, which is renamed to Beta on the server and on the tab.
                        tabs.SelectedIndex = 1;
                        name.Text = "Beta";
                        Field<Button>(ed, "RenameListButton").PerformClick();
                        Assert.Equal("Beta", tabs.TabPages[1].Text);
                        Assert.DoesNotContain(_server.Data.Lists, l => l.Title == "Alpha");

                        // After the move the first list's two tasks are split one each between it
                        // and Beta.
                        Field<Button>(ed, "MoveButton").PerformClick();
                        Assert.Single(ServerTasks("Beta"));
                        Assert.Single(ServerTasks(firstTitle));

                        // Deletes the selected list, Beta, leaving the first list and Gamma.
                        Field<Button>(ed, "DelListbutton").PerformClick();
                        Assert.DoesNotContain(_server.Data.Lists, l => l.Title == "Beta");
                        Assert.Equal(2, tabs.TabPages.Count);

                        // A rename that the server refuses is shown, and the tab keeps its name.
                        _server.Data.AccessTokens.Clear();
                        tabs.SelectedIndex = 1;
                        name.Text = "Delta";
                        Field<Button>(ed, "RenameListButton").PerformClick();
                        Assert.Equal("Gamma", tabs.TabPages[1].Text);
                        ed.Close();
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    // Closing the host ends Application.Run, which ends the thread.
                    closer.Dispose();
                    host.Close();
                };
                System.Windows.Forms.Application.Run(host);
            });
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the process alive if the editor hangs.
            ui.IsBackground = true;
            ui.Start();
            try
            {
                // Gives the whole editor run up to 60 seconds.
                Assert.True(ui.Join(60000), "the editor's thread did not end");
            }
            finally
            {
                ErrorForm.DefaultDialogGateway = saved;
            }
            // Assertion failures on the UI thread are caught there and rethrown here so the test
            // fails with them.
            if (failure != null)
                throw new Exception("Editor step failed", failure);
            // Exactly one error window was recorded, for the refused rename.
            Assert.Contains("401", recorder.Shown.Single());
            Assert.Empty(boxes);
            // Closing the editor deletes no task that it showed.
            Assert.Single(ServerTasks(firstTitle));
        }
    }
}
