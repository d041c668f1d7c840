using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Business.Entities;
using Business.Entities.Actions;
using Business.Logic;

using System.Diagnostics;
using EvvoMex.Core;

namespace Business.Logic
{
    public class GoogleApi
    {
        #region Constants

        /// <summary>
        /// CommitTransaction sends the queued actions in batches of at most this many. For example,
        /// 40 actions go out as 15, 15 and 10.
        /// </summary>
        private const int MaxActionsPerTransaction = 15;

        /// <summary>
        /// The host name for the mail.google.com address this program is connecting to
        /// </summary>
        public const string MailGoogleComHostDefault = "mail.google.com";

        /// <summary>
        /// The URL to get the page HTML and JSON from.
        /// </summary>
        private const string GoogleTasksUrl = "{0}://{1}/tasks/ig";

        /// <summary>
        /// The URL to post a Google Tasks transaction to.
        /// </summary>
        private const string GoogleTasksPostUrl = "{0}://{1}/tasks/r/ig";

        /// <summary>
        /// The URL to use to fetch a Google Apps index description of tasks.
        /// </summary>
        private const string AppsTasksUrl = "{0}://{1}/tasks/a/{2}/ig";

        /// <summary>
        /// The URL to use to post a Google Apps transaction to
        /// </summary>
        private const string AppsTasksPostUrl = "{0}://{1}/tasks/a/{2}/r/ig";

        #endregion

        #region Public static members
        /// <summary>
        /// Normally 8888, but you might change this if you have a proxy you would like to inspect. Fiddler is very useful (under .NET 2.0).
        /// </summary>
        public static int ProxyPort = 8888;

        #endregion 

        #region Accessors

        /// <summary>
        /// If true, this class will collect up all google actions that are to be performed, and sent them to Google in one update.
        /// </summary>
        public bool Transactional { get; set; }

        #endregion

        #region Instance members

        /// <summary>
        /// Tracks login errors such as timeouts and http errors
        /// </summary>
        LoginErrorPackage _errorPackage;
        public LoginErrorPackage ErrorPackage
        {
            get { return _errorPackage; }
        }

        WebHelper _webHelper;
        public WebHelper WebHelper
        {
            get { return _webHelper; }
        }

        /// <summary>
        /// For use for Google Apps to limit to a single list
        /// </summary>
        public bool DisableMultipleLists = false;

        /// <summary>
        /// For use for Google Apps to limit to a single list
        /// </summary>
        public string SingleListName = null;

        #endregion

        #region Static members

        private static string _mailGoogleComHost;

        private static string _mailGoogleComUrl;

        private Business.Entities.CookieCollection _cookies;

        public static long LatestSyncPoint = 0;

        #endregion //Static members

        #region Accessors

        public static string MailGoogleComHost
        {
            get { return _mailGoogleComHost; }
        }

        public static string MailGoogleComUrl
        {
            get 
            { 
                return _mailGoogleComUrl; 
            }
            set
            {
                _mailGoogleComUrl = value;
                DoHttp = false;
                if (_mailGoogleComUrl.Contains("http://"))
                {
                    DoHttp = true; 
                }
                // IndexOf gives -1 when there is no "://", so startAt is 2; a value above 2 means
                // a scheme was found and is cut off.
                int startAt = _mailGoogleComUrl.IndexOf("://") + 3;
                if (startAt > 2)
                {
                    // Only the scheme is removed, so any path left after the host stays part of
                    // the host value.
                    _mailGoogleComHost = _mailGoogleComUrl.Substring(startAt);
                }
                else
                {
                    _mailGoogleComHost = _mailGoogleComUrl;
                }
            }
        }

        public static string Protocol
        {
            get
            {
                if (!DoHttp)
                    return "https";
                return "http";
            }
        }
        

        public static bool DoHttp = false;

        #endregion //Accessors

        #region Instance members
        private IJsonApi _jsonApi;

        private RequestBuilder _requestBuilder;

        public IProgressIndicator ProgressIndicator;


        protected GoogleRequest _transaction;
        public GoogleRequest Transaction
        {
            get { return _transaction; }
        }
        #endregion

        #region Google Apps members

        private bool _isGoogleApps = false;
        private string _googleAppsDomain;
        #endregion //Google Apps members

        static GoogleApi()
        {
            // Sets up the default host and protocol before any instance builds a URL.
            MailGoogleComUrl = MailGoogleComHostDefault;
        }

        protected GoogleApi()
        {
            ProgressIndicator = new DummyProgressIndicator();
            
        }

        public GoogleApi(IJsonApi jsonApi, Business.Entities.CookieCollection cookies, string googleAppsDomain)
            : this()
        {
            _jsonApi = jsonApi;
            _cookies = cookies;
            // A non-null domain switches every URL to the Google Apps form.
            _isGoogleApps = (googleAppsDomain != null);
            _googleAppsDomain = googleAppsDomain;
            _requestBuilder = new RequestBuilder();
            _transaction = _requestBuilder.CreateRequest();
            _webHelper = new WebHelper(jsonApi);
        }

        private string HttpPostWithCookies(string postData)
        {
            var url = GetGooglePostUrl();
            var headers = new WebHeaderCollection();
            headers.Set("Cookie", _cookies.ToStringFor(url));
            headers.Set("AT", "1");

            var response = _webHelper.HttpPost(url, postData, headers);
            return response;
        }

        /// <summary>
        /// Performs a single request, like "delete this task". To do more complex operations, create a "GoogleRequest" object and send
        /// that instead.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private TasksRoot PerformRequest(GoogleAction action)
        {
            GoogleRequest request = _requestBuilder.CreateRequest();
            // A single-action request always uses action id "1", so the matching result can be
            // found by that id.
            action.action_id = "1";
            request.action_list.Add(action);
            return PerformRequest(request);
        }

        /// <summary>
        /// A full index update request, mixing different request types and returning any type of action response.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private TasksRoot PerformRequest(GoogleRequest request)
        {
            // The serialized request is sent as the form field "r".
            var requestString =  "r=" + StringUtil.GoogleEncode(_jsonApi.Serialize(request));
            var response = HttpPostWithCookies(requestString);
            var update = _jsonApi.Deserialize<TasksRoot>(response);
            // Static, so every instance shares the sync point returned by the last response.
            LatestSyncPoint = update.latest_sync_point;

            //Take care of any errors we might have thrown.
            if (update.results != null)
            {
                // Every result is handed to its action before any error is thrown, so result
                // handlers such as id assignment still run for the actions that succeeded.
                foreach (var r in update.results)
                {
                    var action = request.GetAction(r.action_id);
                    if (action != null)
                    {
                        action.ResultRetrieved(r);
                    }
                }


                foreach (var r in update.results)
                {
                    var action = request.GetAction(r.action_id);
                    if (r.result_type.ToLower() == "error")
                    {
                        // Error code 3 on a list deletion is ignored, so removing the default list
                        // does not stop the batch.
                        if (r.error_code == 3 && action != null && action.IsDeleteListAction) //"You cannot remove the default list" error code
                        { 
                            //You get this error if you try to remove the defaultlist,
                            //but a 410 GONE error is then returned in the retrievedresult no
                            //so instead it returns an error, which is kinda funny.
                        }
                        else
                        {
                            throw new GoogleException(request, r);
                        }
                    }
                }
            }

            return update;
        }

        /// <summary>
        /// Maybe a bit confusingly, this method is used even if _transactional is false.
        /// </summary>
        public virtual void CommitTransaction(GoogleRequest request)
        {
            // Replaces any actions already queued with the given request before committing.
            _transaction = request;
            CommitTransaction();
        }

        /// <summary>
        /// Commits the current transaction to Google's servers.
        /// A transaction is a request for Google Tasks with 1 or several
        /// actions, like creating, renaming, deleting, etc. an item without having to reload the entire index.
        /// You should not normally need to call this method since most calls to the Google Api will call this automatically if the
        /// _transactional member is false (the default).
        /// </summary>
        public virtual void CommitTransaction()
        {
            // An empty or missing transaction sends nothing.
            if (_transaction == null || _transaction.action_list.Count == 0)
                return;

            int completeCount = _transaction.action_list.Count;
            int i = 0;
            while (i < completeCount)
            {
                var batch = _requestBuilder.CreateRequest();
                // i is only raised in this loop, so each action is sent exactly once across the
                // batches.
                for (int j = 0; j < MaxActionsPerTransaction && i < completeCount; j++, i++)
                {
                    batch.AddAction(_transaction.action_list[i]);
                }
                if (ProgressIndicator != null)
                {
                    ProgressIndicator.NextMinorStep();
                }

                Trace.WriteLine(" -> Committing transaction ("+i+"/"+completeCount+")");
                // A failed batch throws, leaving the earlier batches already applied and the
                // queued transaction unchanged.
                PerformRequest(batch);
            }


            // A fresh transaction is started only after every batch has gone through.
            _transaction = _requestBuilder.CreateRequest();
        }

        protected virtual void QueueOrPerform(GoogleAction action)
        {
            // Every action is sent at once, whatever the value of Transactional.
            PerformRequest(action);
        }
        
        private string GetGoogleGetUrl()
        {
            string url = string.Format(GoogleTasksUrl, Protocol, MailGoogleComHost);
            if (_isGoogleApps)
            {
                url = string.Format(AppsTasksUrl, Protocol, MailGoogleComHost, _googleAppsDomain);
            }
            return url;
        }

        private string GetGooglePostUrl()
        {
            string url = string.Format(GoogleTasksPostUrl, Protocol, MailGoogleComHost);
            if (_isGoogleApps)
            {
                url = string.Format(AppsTasksPostUrl, Protocol, MailGoogleComHost, _googleAppsDomain);
            }
            return url;
        }


        /// <summary>
        /// Fetches the Google Tasks index page and returns the part of it which is JSON-formatted, deserialized.
        /// </summary>
        /// <returns></returns>
        public GoogleTasksIndex GetIndexPage()
        {
            string url = GetGoogleGetUrl();

            string allHtml = _webHelper.HttpGet(url, _cookies);
            string preJson = "function _init(){_setup(";
            string postJson = ")}</script>";
            int curlyStart = allHtml.IndexOf(preJson);
            int curlyEnd = allHtml.IndexOf(postJson);
            
            // The JSON must lie between the setup call and the script end; without both markers in
            // order the page is taken to be a login or error page, and the HTML is logged to help
            // diagnose it.
            if (curlyStart == -1 || curlyEnd == -1 || curlyEnd < curlyStart)
            {
                var log = new HttpLog(url, -2);
                log.SetHtml(allHtml);

                _errorPackage = new LoginErrorPackage();
                _errorPackage.AddHttpLog(log);

                throw new System.Data.DataException("Fetchin index page failed. Try reauthenticating from the settings menu by clicking authenticate and entering your password again.");
            }

            // Skips the marker itself so only the argument passed to _setup is parsed.
            curlyStart += preJson.Length;
            string json = allHtml.Substring(curlyStart, curlyEnd - curlyStart);
            var index = _jsonApi.Deserialize<GoogleTasksIndex>(json);
            LatestSyncPoint = index.t.latest_sync_point;
            return index;
        }

        public TasksRoot GetAllLists()
        {
            return GetAllLists(false);
        }

        /// <summary>
        /// Gets all the lists, and all their sub elements, from Google Tasks. 
        /// </summary>
        /// <returns></returns>
        public virtual TasksRoot GetAllLists(bool forceGetAll)
        {
            Trace.WriteLine("Getting all lists...");
            var index = GetIndexPage();

            //Get all the lists
            if (ProgressIndicator != null)
            {
                ProgressIndicator.NextMajorStep();
            }

            GetAllLists(index.t, forceGetAll);
            index.t.PostProcessLoad();

            Trace.WriteLine("Get all lists done.");

            return index.t;
        }

        /// <summary>
        /// Downloads all lists, unless DisableMultipleLists is true and a given SingleListName is set.
        /// Replaces all list entries with the downloaded, correct lists.
        /// </summary>
        /// <param name="root"></param>
        protected virtual void GetAllLists(TasksRoot root, bool forceGetAll)
        {
            bool oldTrans = this.Transactional;
            // Each list is fetched with its own request, so transactional mode is turned off and
            // restored at the end. An exception skips that restore.
            this.Transactional = false;
            List<TaskList> newLists = new List<TaskList>();
            List<TaskList> listsToRemove = new List<TaskList>();

            foreach (var list in root.lists)
            {
                Trace.WriteLine("  Getting list [" + list.id + "]");
                TaskList l = GetList(list.GoogleId);

                newLists.Add(l);

                //Single list
                if (!forceGetAll && DisableMultipleLists && SingleListName != l.name && SingleListName != null)
                {
                    listsToRemove.Add(l);
                }
                if (ProgressIndicator != null)
                {
                    ProgressIndicator.NextMinorStep();
                }
            }


            foreach (var list in newLists)
            {
                // The downloaded lists replace the index entries before any are removed, since the
                // removal uses the downloaded objects.
                root.Replace(list);
            }

            //Remember to remove extra lists after we're done replacing!
            foreach (var remove in listsToRemove)
            {
                root.lists.Remove(remove);
            }

            Transactional = oldTrans;
        }



        private TaskList GetList(string id)
        {
            var request = _requestBuilder.GetList(id);
            var r = PerformRequest(request);
            r.AddTasksToList();
            return r.GetList(id);
        }

        /// <summary>
        /// Creates a new task on Google's servers.
        /// NOTE: parent must be set in the task!
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="task"></param>
        public virtual void CreateTask(TaskList parent, Task task, ResultEventHandler resultHandler)
        {
            GoogleAction action = _requestBuilder.CreateTask(parent, task);
            // Copies the id assigned by the server into the local task once the result arrives.
            action.ResultReceived += new ResultEventHandler(r => { task.SetNewId(r.new_id); Trace.WriteLine("  New task id set: [" + r.new_id + "] for " + task); });

            if (resultHandler != null)
                action.ResultReceived += resultHandler;

            QueueOrPerform(action);
        }

        public void CreateTask(TaskList parent, Task task)
        {
            CreateTask(parent, task, null);
        }
        
        /// <summary>
        /// Updates a task on Google's servers.
        /// </summary>
        /// <param name="task"></param>
        public virtual void UpdateTask(Task task)
        {
            GoogleAction action = _requestBuilder.UpdateTask(task);
            QueueOrPerform(action);
        }
        
        /// <summary>
        /// Deletes a task on Google's servers
        /// </summary>
        /// <param name="task"></param>
        public virtual void DeleteTask(Task task)
        {
            GoogleAction action = _requestBuilder.DeleteTask(task.GoogleId);
            QueueOrPerform(action);
        }

        /// <summary>
        /// Moves a task from sourceList to destList
        /// </summary>
        /// <param name="gTask"></param>
        /// <param name="sourceList"></param>
        /// <param name="destList"></param>
        public virtual void MoveTask(Task gTask, TaskList sourceList, TaskList destList)
        {
            GoogleAction action = _requestBuilder.MoveTask(gTask, sourceList.GoogleId, destList.GoogleId, destList.GoogleId);
            QueueOrPerform(action);
        }
        
        /// <summary>
        /// Creates a new list
        /// </summary>
        /// <param name="list"></param>
        public virtual void CreateList(TaskList list)
        {
            string name = list.name;
            if (string.IsNullOrEmpty(name))
                name = TaskList.DefaultListName;
            GoogleAction action = _requestBuilder.CreateList(name);
            // Any result other than a new entity throws inside the result handler, which makes
            // PerformRequest fail.
            action.ResultReceived += delegate(Result result) { if (result.result_type != "new_entity") throw new GoogleException(result); else list.SetNewId(result.new_id); };

            QueueOrPerform(action);
        }
        
        /// <summary>
        /// Deletes a google task list
        /// </summary>
        /// <param name="list"></param>
        public virtual void DeleteList(TaskList list)
        {
            GoogleAction action = _requestBuilder.DeleteList(list.GoogleId);
            QueueOrPerform(action);
        }

        /// <summary>
        /// Renames a google task list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="newName"></param>
        public virtual void RenameList(TaskList list, string newName)
        {
            GoogleAction action = _requestBuilder.RenameList(list.GoogleId, newName);
            QueueOrPerform(action);
        }

        public virtual void MoveTaskInternally(Task taskToMove, Task priorTask)
        {
            GoogleAction action = _requestBuilder.MoveTaskAfter(taskToMove, priorTask, taskToMove.ParentElementId);
            QueueOrPerform(action);
        }
    }
}
