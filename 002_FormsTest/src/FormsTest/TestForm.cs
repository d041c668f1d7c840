/*
 * A developer test window in which each button runs one separate experiment against the login,
 * task-list, local task, licensing-service or error-package code and reports into the multiline
 * output box. The constructor sets Business.Context.ConfigPath and a shared JsonApi, and it routes
 * Trace output into the box. Login fills _ld and, only on success, creates _google, which Get List
 * needs; until then that button does nothing. Several handlers take their input from the clipboard
 * or the output box, so the box also serves as a scratch area between clicks.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Business.Entities;
using Business.Entities.Actions;
using Business.Logic;
using FormsTest.Entities;
using FormsTest.Forms;
using FormsTest.Logic;
using FormsTest.LicenseService;
using EvvoMex.Core;
using EvvoMex.Json;
using System.Security.Permissions;
using Newtonsoft.Json;

#endregion

namespace FormsTest
{
    /// <summary>
    /// Testform
    /// </summary>
    public partial class TestForm : Form
    {
        /// <summary>
        /// Keeps the credentials and cookies across clicks. Its ErrorPackage is read after each
        /// login attempt.
        /// </summary>
        private GoogleLogin _ld;
        /// <summary>
        /// Stays null until a login succeeds, which GetListButton_Click checks for.
        /// </summary>
        private Business.Logic.GoogleApi _google;
        /// <summary>
        /// The last root fetched by Get List, handed to the editor form.
        /// </summary>
        private TasksRoot _root;

        /// <summary>
        /// Testform
        /// </summary>
        public TestForm()
        {
            // Runs first, so ConfigPath is set before the login object and the controls are
            // created.
            EnsureDataFolder();
            _ld = new GoogleLogin();
            InitializeComponent();
            // This line needs OutputTextBox, so it must follow InitializeComponent.
            Trace.Listeners.Add(new TextBoxTraceListener(OutputTextBox));
            JsonApi json = new JsonApi();
            Business.Context.JsonApi = json;
        }

        private void EnsureDataFolder()
        {
            // The result is the roaming application-data folder, a separator, then AppName.
            // CreateDirectory runs only when that folder is absent.
            string configPath =System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                     Path.DirectorySeparatorChar + Business.Context.AppName;
            if (!Directory.Exists(configPath))
            {
                Directory.CreateDirectory(configPath);
            }
            Business.Context.ConfigPath = configPath;
        }

        private void LoginButton_Click(object sender, EventArgs e)
        {
            try
            {
                Login();
                // Copying the error package is best effort: a clipboard or serialization failure
                // is swallowed so it cannot hide the login outcome. Failures from Login itself
                // reach the outer catch, which shows the message and the stack trace.
                try
                {
                    if (_ld.ErrorPackage != null)
                    {
                        Clipboard.SetText(_ld.ErrorPackage.SerializeToString());
                    }
                }
                catch (Exception)
                {
                }
            }
            catch(Exception ex)
            {
                OutputTextBox.Text  = ex.Message + System.Environment.NewLine + ex.StackTrace;
            }
        }

        private void Login()
        {
            _ld.Email = UsernameTextBox.Text;
            _ld.Passwd = PasswordTextBox.Text;
            // Only Success is acted on. Any other result leaves _google as it was, so an earlier
            // successful session stays usable.
            GoogleLogin.LoginResult result = _ld.Login();
            if (result == GoogleLogin.LoginResult.Success)
            {
                JsonApi json = new JsonApi();
                // The API client is built from the cookies and Apps domain that this login just
                // produced, with its own new JsonApi.
                _google = new Business.Logic.GoogleApi(json, _ld.Cookies, _ld.GoogleAppsDomain);
            }
        }

        private void TestButton_Click(object sender, EventArgs e)
        {
            OutlookApi2010 api = new OutlookApi2010();
            api.GetOutlookTasks();
        }

        private void PrintTasks(List<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                OutputTextBox.Text += task + System.Environment.NewLine;;
            }
        }

        /// <summary>
        /// Under code access security this demands file I/O permission from callers before the
        /// handler runs. The body builds a tree with one list and one task and shows it as indented
        /// JSON.
        /// </summary>
        [FileIOPermission(SecurityAction.Demand)]
        private void JsonButton_Click(object sender, EventArgs e)
        {
            TasksRoot root = new TasksRoot();
            TaskList list1 = new TaskList("List1");
            Task m = new Task { name = "Mornu" };
            // The task is linked to its list in both directions: ParentList points up, and AddTask
            // registers it in the list.
            m.ParentList = list1;
            list1.AddTask(m);
            root.lists.Add(list1);
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            // Ignore leaves out members that hold their default values, so unset fields of the
            // task and list do not appear in the output.
            jsonSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
            string output = JsonConvert.SerializeObject(root, Formatting.Indented, jsonSettings);
            OutputTextBox.Text = output;
        }

        private void JsonIndexButton_Click(object sender, EventArgs e)
        {
            try
            {
                string asdf;
                // More than five characters in the box counts as pasted JSON. Shorter or empty
                // text makes the handler load the fixed index file instead.
                if (OutputTextBox.Text.Length > 5)
                {
                    asdf = OutputTextBox.Text;
                }
                else
                {
                    string fileName = @"D:\coding\source\dotnet\WinMo\TorsaRio\Json\index.json";
                    using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                    {
                        var sr = new StreamReader(fileStream);
                        asdf = sr.ReadToEnd();
                    }
                }
                var jsonSettings = new JsonSerializerSettings();
                // Extra JSON properties with no matching member are skipped rather than raising an
                // error. Only success or failure shows here: a parse failure puts its message in
                // the box.
                jsonSettings.MissingMemberHandling = MissingMemberHandling.Ignore;
                JsonConvert.DeserializeObject<GoogleTasksIndex>(asdf, jsonSettings);
            }
            catch (Exception ex)
            {
                OutputTextBox.Text = ex.Message;
            }
        }

        private void GetListButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_google != null)
                {
                    // Replaces any earlier root, and the editor form receives this same object.
                    _root = _google.GetAllLists();
                    TaskEditor frm = new TaskEditor(_root);
                    frm.Show();
                }
            }
            catch (Exception ex)
            {
                OutputTextBox.Text = "Exception: " + ex.Message;
            }
        }

        private void SyncButton_Click(object sender, EventArgs e)
        {
            
        }

        private void GuidButton_Click(object sender, EventArgs e)
        {
            OutputTextBox.Text = Guid.NewGuid().ToString();
        }

        private void MainButton_Click(object sender, EventArgs e)
        {
            MainForm frm = new MainForm();
            frm.Show();
        }

        private void CalendarButton_Click(object sender, EventArgs e)
        {
        }

        private void WebServiceButton_Click(object sender, EventArgs e)
        {
            CallWs("http://licensing.example/service2.php5");
        }

        /// <summary>
        /// The client LicenseChecker.GetClient sets up is pointed at the given url.
        /// </summary>
        private void CallWs(string url)
        {
            try
            {
                // Setting Url replaces the endpoint the client came with, so one call can target
                // either the remote or the local server.
                LicenseService.LicenseService service = LicenseChecker.GetClient();
                service.Url = url;
                ErrorPackage package = new ErrorPackage();
                package.ContactMe = true;
                package.Email = "tester@mail.example";
                package.ExceptionMessage = "DAMMIT! FAiled.";
                package.Version = "2.0";
                // ExceptionMessage is passed in both the second and the third position.
                service.PostError(package.Version, package.ExceptionMessage, package.ExceptionMessage, package.Email,
                                  package.ContactMe);
            }
            catch (Exception ex)
            {
                OutputTextBox.Text = ex.Message;
            }
        }

        private void WebServiceLocalButton_Click(object sender, EventArgs e)
        {
            CallWs("http://devhost.example/LicenseService.asmx");
        }

        private void DecodeButton_Click(object sender, EventArgs e)
        {
            // When the clipboard holds no text, the handler ends and shows nothing.
            string str = Clipboard.GetText();
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            try
            {
                // Three formats are tried in turn, each only after the one before it throws: a
                // login package, a sync package, then the ErrorPackage14 layout. A success writes
                // readable XML to both the clipboard and the box. When all three fail, only the
                // last failure's message and stack trace are shown.
                LoginErrorPackage loginError = ObjectStreamer.StringToObject<LoginErrorPackage>(str);
                string decoded = ObjectStreamer.ObjectToXml(loginError);
                Clipboard.SetText(decoded);
                OutputTextBox.Text = decoded;
            }
            catch (Exception)
            {
                try
                {
                    SyncErrorPackage syncError = ObjectStreamer.StringToObject<SyncErrorPackage>(str);
                    string decoded = ObjectStreamer.ObjectToXml(syncError);
                    Clipboard.SetText(decoded);
                    OutputTextBox.Text = decoded;
                }
                catch (Exception)
                {
                    try
                    {
                        string str2 = ObjectStreamer.DecryptBase64(str, ObjectStreamer.EncKey);
                        // Renames elements so the root matches the name XmlSerializer expects for
                        // ErrorPackage14. Every occurrence is replaced, including longer names
                        // that contain ErrorPackage.
                        str2 = str2.Replace("ErrorPackage", "ErrorPackage14");
                        XmlSerializer s = new XmlSerializer(typeof (ErrorPackage14));
                        ErrorPackage14 ep14 = (ErrorPackage14) s.Deserialize(new StringReader(str2));
                        string decoded = ObjectStreamer.ObjectToXml(ep14);
                        Clipboard.SetText(decoded);
                        OutputTextBox.Text = decoded;
                    }
                    catch (Exception ex)
                    {
                        OutputTextBox.Text = ex.Message + System.Environment.NewLine + ex.StackTrace;
                    }
                }
            }

        }

        private void ReproduceButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Parses the box text as a sync package and moves its task store into a mock API.
                // A parse error appears in a message box.
                SyncErrorPackage package = ObjectStreamer.StringToObject<SyncErrorPackage>(OutputTextBox.Text, true);

                OutlookApiMock api = new OutlookApiMock();
                api.OutlookTasks = package.OutlookTasks;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void ErrorTestButton_Click(object sender, EventArgs e)
        {
            try
            {
                string text = Clipboard.GetText();
                SyncErrorPackage package = ObjectStreamer.StringToObject<SyncErrorPackage>(text, true);
                GoogleLogin login = new GoogleLogin();
                // Signs in with hard-coded placeholder credentials, not the text boxes. Failures
                // are shown in the output box.
                login.Login("USERNAME_PLACEHOLDER", "PASSWORD_PLACEHOLDER");
                Business.Logic.GoogleApi api = new Business.Logic.GoogleApi(new JsonApi(), login.Cookies, null);
                TasksRoot root = api.GetAllLists();
                // Throws when the account has no lists.
                TaskList list = root.lists[0];
                // Every recorded action is pointed at the first list of the signed-in account, as
                // both its list and its parent, so the request is replayed against this account's
                // data.
                foreach ( GoogleAction googleAction in  package.GoogleRequest.action_list)
                {
                    googleAction.list_id = list.id;
                    googleAction.parent_id = list.id;

                }
                // Sends the whole rewritten request in one call. Any error from it replaces the
                // box text with the message.
                api.CommitTransaction(package.GoogleRequest);
            }
            catch(Exception ex)
            {
                OutputTextBox.Text = ex.Message;
            }

        }

        private void CopyTasksToOutlookButton_Click(object sender, EventArgs e)
        {
            try
            {
                string text = OutputTextBox.Text;
                SyncErrorPackage package = ObjectStreamer.StringToObject<SyncErrorPackage>(text, true);
                OutlookApi2010 api = new OutlookApi2010();
                // Each task from the package has its id and list id cleared before insertion, so
                // none of the recorded identifiers is passed along. InsertTask gets an empty
                // second argument. The first exception stops the loop, and tasks already inserted
                // stay in place.
                foreach (Task task in package.OutlookTasks.GetAllTasks())
                {
                    task.id = "";
                    task.ListId = "";
                    api.InsertTask(task, string.Empty);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
