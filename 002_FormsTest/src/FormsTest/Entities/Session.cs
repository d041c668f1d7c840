/*
 * Coordinates one user session of the task synchronizer: it logs in to Google either by web login
 * or by an OAuth refresh token, runs sync and task-move batches on a BackgroundWorker, and commits
 * the queued actions through a TransactionHandler. BeginBatch hands a BatchAction to
 * SyncWorker_DoWork, which dispatches to Sync or MoveOutlookTasks; exceptions are caught into
 * LastRunEx and reported from SyncWorker_RunWorkerCompleted through ErrorOccured. _transHandler
 * and _syncer are built per batch and cleared by SaveHistoryAndCleanUp once a commit finishes, so
 * a commit needs a preceding batch. Two timers drive automatic syncs and hourly license checks,
 * and Trace output is copied into LastSyncLog for error reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Business.Logic;
using EvvoMex;
using System.Windows.Forms;
using System.ComponentModel;
using Business.Entities;
using System.Threading;
using Business;
using Business.Entities.Config;
using FormsTest.Logic;
using FormsTest.Forms;
using EvvoMex.Core;
using EvvoMex.Json;
using System.Diagnostics;

namespace FormsTest.Entities
{
    /// <summary>
    /// The static timer callback and the static wipe methods go through Context.Session rather than
    /// this, so they act on whichever instance Context holds.
    /// </summary>
    public class Session
    {
        private LicenseChecker _licenseChecker;
        /// <summary>
        /// Raised by OnExceptionOccured with the failing exception, an error package carrying the
        /// trace log, and a caption naming the failing area.
        /// </summary>
        public delegate void TorsaRioErrorHandler(Exception ex, ErrorPackage package, string caption);
        public event TorsaRioErrorHandler ErrorOccured;
        public event MethodInvoker SessionStarting;
        public event MethodInvoker SessionComplete;
        public event MethodInvoker SyncStarting; 
        public event MethodInvoker SyncCompleted; 
        public event MethodInvoker LoginStarting; 
        public event MethodInvoker LoginCompleted; 
        public event MethodInvoker CommitStarted;
        public event MethodInvoker CommitCompleted; 
        public event MethodInvoker IssueDeleteWarning; 
        /// <summary>
        /// Re-raised from Syncer.SyncActionQueued by SyncerSyncActionQueued, so it fires when an
        /// action is queued, not when the commit runs it.
        /// </summary>
        public event Syncer.SyncActionQueuedHandler SyncActionExecuted;

        private TransactionHandler _transHandler;
        private IProgressIndicator _progressIndicator;
        private System.Threading.Timer _syncTimer;
        private System.Threading.Timer _licenseCheckTimer;
        /// <summary>
        /// One worker is reused for every batch; BeginBatch refuses a new batch while it IsBusy.
        /// </summary>
        private BackgroundWorker _syncWorker;
        private IJsonApi _jsonApi;
        private GoogleLogin _googleLogin;
        private GoogleApi _googleApi;
        private OutlookApi2010 _outlookApi;
        private Syncer _syncer;
        /// <summary>
        /// Set by both login paths and by the OAuth LoggedIn/LoggedOut events; Sync only logs in
        /// when it is false.
        /// </summary>
        private bool _isLoggedIn;
        private bool _isSyncing;
        /// <summary>
        /// Set by SyncTimer_Tick; when true, a delete warning opens SyncForm with the pending
        /// transaction.
        /// </summary>
        private bool _isBackgroundSync;
        /// <summary>
        /// Filled by the StringBuilderTraceListener, emptied at the start of each Sync, and copied
        /// into error packages.
        /// </summary>
        public StringBuilder LastSyncLog;

        public GoogleLogin GoogleLogin
        {
            get { return _googleLogin; }
        }

        public GoogleApi GoogleApi
        {
            get { return _googleApi; }
        }

        public OutlookApi2010 OutlookApi
        {
            get { return _outlookApi; }
        }

        public Syncer Syncer
        {
            get { return _syncer; }
        }

        /// <summary>
        /// Created on first access, so callers never see a null OAuthLogin.
        /// </summary>
        public OAuthLogin OAuthLogin
        {
            get
            {
                if(_oauthLogin == null)
                {
                    this.InitOauthLogin();
                }
                return _oauthLogin; 
            }
        }

        public bool IsSyncing
        {
            get { return _isSyncing; }
        }

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
        }

        /// <summary>
        /// InitGoogleApi here only creates an API when UseNewApi is set, because _googleLogin is
        /// still null. Each constructed Session adds one more listener to the process-wide
        /// Trace.Listeners collection.
        /// </summary>
        public Session(IJsonApi jsonApi, OutlookApi2010 outlookApiApi)
        {
            _licenseChecker = new LicenseChecker(15);
            this._jsonApi = jsonApi;
            this._outlookApi = outlookApiApi;
            this._syncWorker = new BackgroundWorker();
            this._syncWorker.DoWork += new DoWorkEventHandler(SyncWorker_DoWork);
            this._syncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SyncWorker_RunWorkerCompleted);
            InitGoogleApi();

            this.LastSyncLog = new StringBuilder(1000);
            System.Diagnostics.Trace.Listeners.Add(new StringBuilderTraceListener(this.LastSyncLog));
        }

        /// <summary>
        /// Builds a fresh SyncConfig from Context.Config and pushes it to both APIs; the null
        /// checks allow calling before any login.
        /// </summary>
        internal void UpdateGoogleApiConfig()
        {
            SyncConfig nc = Context.Config.CreateSyncConfig();
            if(this._outlookApi != null)
                this._outlookApi.Config = nc;
            if (this._googleApi != null)
            {
                this._googleApi.DisableMultipleLists = nc.DisableMultipleLists;
                this._googleApi.SingleListName = nc.SingleListName;
            }
        }

        /// <summary>
        /// LoginStarting and LoginCompleted are raised around the attempt whether it succeeds or
        /// fails. On OK a GoogleApi is built from the login's cookies. _googleLogin is dropped in
        /// both branches, so every call creates a new GoogleLogin.
        /// </summary>
        public GoogleLogin.LoginResult LoginByWeb()
        {
            Context.Config.SetProxySettingsToBusinessLayer();
            // Copying the event to a local keeps a handler removed between the check and the call
            // from causing a null invocation.
            MethodInvoker loginStarting = LoginStarting;
            if (loginStarting != null)
                loginStarting();

            if (this._googleLogin == null)
                this._googleLogin = new GoogleLogin();

            this._googleLogin.Email = Context.Config.Username;
            this._googleLogin.Passwd = Context.Config.Password;
            this._googleLogin.IsGoogleAppsAccount = Context.Config.IsGoogleAppsAccount;
            this._googleLogin.GoogleAppsDomain = Context.Config.GoogleAppsDomain;

            // well in case autentication succeeds, we need to check if we're using regular
            // or apps-specific urls
            string useGoogleAppsDomain = Context.Config.IsGoogleAppsAccount
                                             ? Context.Config.GoogleAppsDomain
                                             : null;
            // If Login throws, _googleLogin is left set and LoginCompleted is not raised;
            // OnExceptionOccured can then pick up its ErrorPackage.
            GoogleLogin.LoginResult loginResult = this._googleLogin.Login();
            if (loginResult == GoogleLogin.LoginResult.OK)
            {
                if (this._googleLogin.WillBeUsingAppsUrl() == false) 
                    // if we didn't use apps url, discard the domain
                    useGoogleAppsDomain = null;

                this._googleApi = new GoogleApi(this._jsonApi, this._googleLogin.Cookies, useGoogleAppsDomain);
                this._googleApi.ProgressIndicator = this._progressIndicator;
                UpdateGoogleApiConfig();

                this._googleLogin = null;
                this._isLoggedIn = true;
            }
            else
            {
                this._isLoggedIn = false;
                this._googleLogin = null;
            }

            MethodInvoker loginComplete = LoginCompleted;
            if(loginComplete != null)
                loginComplete();
            return loginResult;
        }

        public GoogleLogin.LoginResult Login()
        {
            GoogleLogin.LoginResult ret;
            if(Context.Config.UseNewApi)
                return LoginByOAuth();

            ret = LoginByWeb();
            return ret;
        }

        /// <summary>
        /// Raises no login events. An empty or null refresh token returns OAuthNoToken without a
        /// request; a failed refresh returns OAuthLoginError and leaves _isLoggedIn as it was.
        /// </summary>
        private GoogleLogin.LoginResult LoginByOAuth()
        {
            Context.Config.SetProxySettingsToBusinessLayer();
            if(String.IsNullOrEmpty(Context.Config.OAuthRefreshToken))
                return GoogleLogin.LoginResult.OAuthNoToken;

            bool b = this.OAuthLogin.RefreshToken(Context.Config.OAuthRefreshToken);
            if(!b)
                return GoogleLogin.LoginResult.OAuthLoginError;
            InitGoogleApi();
            
            this._isLoggedIn = true;
            return GoogleLogin.LoginResult.OK;
        }

        /// <summary>
        /// With UseNewApi every call replaces _googleApi with a new GoogleOfficialApi, so each Sync
        /// gets a fresh instance. Otherwise it only rebuilds when _googleLogin is set; because
        /// LoginByWeb clears it after success, the GoogleApi built there is normally kept.
        /// </summary>
        private void InitGoogleApi()
        {
            if(Context.Config.UseNewApi)
            {
                GoogleOfficialApi goApi = new GoogleOfficialApi(Context.Config.UseParallellHttp, Context.Config.MaxHttpThreadCount, Context.Config.SyncClearedCompleted);
                _googleApi = goApi;
                if(this._progressIndicator != null)
                    _googleApi.ProgressIndicator = this._progressIndicator;
                return;
            }

            if (_googleLogin != null)
                this._googleApi = new GoogleApi(new JsonApi(), this._googleLogin.Cookies, Context.Config.GoogleAppsDomain);
        }

        /// <summary>
        /// Handlers are detached from the previous instance before it is replaced, so the old
        /// OAuthLogin can no longer change _isLoggedIn.
        /// </summary>
        internal void InitOauthLogin()
        {
            System.Diagnostics.Trace.WriteLine("Initializing OAuth login");
            if(this._oauthLogin != null)
            {
                this._oauthLogin.LoggedOut -= OauthLogin_LoggedOut;
                this._oauthLogin.LoggedIn -= OauthLogin_LoggedIn;
            }
            this._oauthLogin = new OAuthLogin(Context.OauthTokenProcessor, "YOUR_CLIENT_ID.apps.googleusercontent.com", "YOUR_CLIENT_SECRET");
            this._oauthLogin.LoggedIn += OauthLogin_LoggedIn;
            this._oauthLogin.LoggedOut += OauthLogin_LoggedOut;
        }

        /// <summary>
        /// An existing GoogleOfficialApi is kept and told its credentials changed; any other or
        /// missing API is rebuilt.
        /// </summary>
        void OauthLogin_LoggedIn(object sender, EventArgs e)
        {
            if (_googleApi == null || !(_googleApi is GoogleOfficialApi))
                InitGoogleApi();
            else
                ((GoogleOfficialApi)_googleApi).CredentialsChanged();

            this._isLoggedIn = true;
        }

        void OauthLogin_LoggedOut(object sender, EventArgs e)
        {
            this._isLoggedIn = false;
        }

        /// <summary>
        /// Only clears the flag; the next Sync calls Login again.
        /// </summary>
        public void LogOut()
        {
            this._isLoggedIn = false;
        }

        public void StartOrStopTimer()
        {
            StartOrStopTimer(false);
        }

        /// <summary>
        /// With Autosync off the sync timer is disposed; with it on the timer is rebuilt with a
        /// period of SyncInterval minutes. Example: SyncInterval 15 gives 15*60*1000 = 900000 ms
        /// for both first tick and period, or a first tick after 5000 ms when syncInFiveSeconds is
        /// true. The license timer is created only once, first firing after 5 s and then hourly.
        /// </summary>
        public void StartOrStopTimer(bool syncInFiveSeconds)
        {
            if (!Context.Config.Autosync && _syncTimer != null)
            {
                _syncTimer.Dispose();
                _syncTimer = null;
            }
            else if (Context.Config.Autosync)
            {
                if (_syncTimer != null)
                {
                    _syncTimer.Dispose();                 
                }

                long intervalInMS = Context.Config.SyncInterval * 60 * 1000;
                long initialMS = intervalInMS;
                if (syncInFiveSeconds)
                {
                    initialMS = 5000;
                }

                _syncTimer = new System.Threading.Timer(SyncTimer_Tick, null, initialMS, intervalInMS);
            }

            if(_licenseCheckTimer == null)
            {
                // 1hr in ms
                int intervalInMS = 3600000;
                _licenseCheckTimer = new System.Threading.Timer(LicenseTimer_Tick, null, 5000, intervalInMS);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Order matters: the API and config are refreshed, login is
        /// ensured, Google lists are fetched and deduplicated, Outlook tasks read, then the Syncer
        /// plans actions into a new TransactionHandler, which is committed only when allowed.
        /// </summary>
        private void Sync(SyncBatchAction batchAction, DoWorkEventArgs e)
        {
            bool devMode = batchAction.TestRun;
            Context.Config.SetProxySettingsToBusinessLayer();
            if(this._progressIndicator != null)
                this._progressIndicator.SetStepCount(4);
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Synchronizing...");

            InitGoogleApi();

            UpdateGoogleApiConfig();
            TaskList.DefaultListName = Context.Config.DefaultListName;
            if (this._progressIndicator != null)
                this._progressIndicator.NextMinorStep();

            // Emptied here so an error report holds only this run's trace output.
            this.LastSyncLog.Remove(0, this.LastSyncLog.Length);

            MethodInvoker sessionStarting = SessionStarting;
            if (sessionStarting != null)
                sessionStarting();

            if(this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Logging in...");
            GoogleLogin.LoginResult loginResult = GoogleLogin.LoginResult.Unknown;
            // A failed login throws LoginException carrying the result; SyncWorker_DoWork catches
            // it into LastRunEx.
            if(!_isLoggedIn)
                loginResult = this.Login();
            if(!_isLoggedIn)
                throw new Business.Entities.LoginException(loginResult);
            
            if(this._progressIndicator != null)
                this._progressIndicator.NextMinorStep();
            DupeNameResolver dupeNameResolver = new DupeNameResolver();
            WebHelper.AllowWriteStreamBuffering = false;
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Fetching tasks from Google...");
            TasksRoot googleTasks = this._googleApi.GetAllLists();

            bool renameResult = false;
            // CheckForDuplicateGoogleListNames is called again after every pass that returns true,
            // stopping at the first false.
            do
            {                
                renameResult = dupeNameResolver.CheckForDuplicateGoogleListNames(_googleApi, googleTasks);
            } while (renameResult);

            TasksRoot outlookTasks = _outlookApi.GetOutlookTasks();

            MethodInvoker syncStarting = SyncStarting;
            if (syncStarting != null)
                syncStarting();
            Context.SetupHttpLimitations();
            // Sync here
            OutlookTasksIterator.GcCollectItemCountThreshold = Context.Config.MaxComObjectCount;            
           
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Synchronizing...");
            Business.Entities.Config.SyncConfig nc = Context.Config.CreateSyncConfig();
            // Order sync is skipped only when both UseParallellHttp and SkipOrderSync are set.
            bool skipSyncOrderParallel = Context.Config.UseParallellHttp && Context.Config.SkipOrderSync;

            this._transHandler =
                new TransactionHandler(skipSyncOrderParallel, Context.Config.MaxHttpThreadCount);
            this._transHandler.ProgressIndicator = this._progressIndicator;
            this._transHandler.TestRun = true;

            this._syncer = new Syncer(this._googleApi, this._outlookApi, nc, this._transHandler);
            this._syncer.EventLogger = Context.EventLogger;
            
            this._syncer.SyncActionQueued += new Syncer.SyncActionQueuedHandler(SyncerSyncActionQueued);

            // Must follow the Syncer's construction, since CheckForSyncMethodChange calls _syncer.
            bool changedSyncMethod = CheckForSyncMethodChange(googleTasks, outlookTasks);
            if(changedSyncMethod)
            {
                nc.SkipDeleteOutlookTask = true;
            }

            this._syncer.Sync(googleTasks, outlookTasks);
            // Reads the delete count of the actions the Syncer just queued.
            bool warnedDelete = ShallWarnAboutDeletes();

            // The total is added to the progress step count so the commit's steps are tracked.
            int actionCount = this._transHandler.GetTotalActionCount();

            // Captured now but raised only after the optional commit.
            MethodInvoker syncComplete = SyncCompleted;
            if (this._progressIndicator != null)
                this._progressIndicator.AddToStepCount(actionCount);

            // Queued after actionCount is taken, so the folder-check step is not part of that
            // count.
            AddFolderCheckToActions(_syncer, SyncHistory.GetInstance(), outlookTasks);
            // When the run is a test or a delete warning is due, the transaction stays in
            // _transHandler for a later commit through CommitTransactionAsync or SyncForm.
            if (!devMode && !warnedDelete)
            {
                CommitTransactionWithoutEvents();
            }

            Trace.WriteLine("Session: Sync complete. ");
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Completed.");

            if (syncComplete != null)
                syncComplete();

            this._isSyncing = false;

            // Handed to SyncWorker_RunWorkerCompleted through e.Result; a run that threw leaves it
            // null.
            e.Result = new SessionSyncResult {WarnAboutDelete = warnedDelete};
        }

        internal class SessionSyncResult
        {
            internal bool WarnAboutDelete { get; set; }
        }

        /// <summary>
        /// Runs the warning on the thread owning Context.DummyLabel, because a batch started from
        /// the timer thread completes without a UI context.
        /// </summary>
        private void WarnAboutDeletesAtGuiThread()
        {
            Context.DummyLabel.Invoke((MethodInvoker)WarnAboutDeletes);
        }

        private void WarnAboutDeletes()
        {
            MethodInvoker issueDeleteWarning = IssueDeleteWarning;
            if (issueDeleteWarning != null)
                issueDeleteWarning();

            // For timer-driven syncs, SyncForm is opened over the pending transaction so the
            // queued deletes can be reviewed.
            if (this._isBackgroundSync)
                SyncForm.ShowAndDoBatch(new ExistingTransactionBatchAction(this._transHandler));
        }

        /// <summary>
        /// Example: with DeleteWarning on, 9 queued deletes return false and 10 return true; with
        /// it off the result is always false.
        /// </summary>
        private bool ShallWarnAboutDeletes()
        {
            if (!Context.Config.DeleteWarning)
                return false;

            int deleteCount = this._transHandler.GetDeleteActionCount();

            return deleteCount >= 10;
        }

        /// <summary>
        /// CommitStarted fires on the caller's thread, the commit runs on a new BackgroundWorker,
        /// and CommitCompleted fires afterwards whether or not it failed.
        /// </summary>
        public void CommitTransactionAsync()
        {
            MethodInvoker syncd = CommitStarted;
            if (syncd != null)
                syncd();

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (a, b) => CommitTransactionWithoutEvents();
            bw.RunWorkerCompleted += (a, b) =>
                {
                    // An error during the commit is reported as a sync's error is.
                    if (b.Error != null)
                    {
                        LastRunEx = b.Error;
                        this.OnExceptionOccured();
                    }
                    MethodInvoker comm = CommitCompleted;
                    if (comm != null)
                        comm();
                };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// The null check covers a second commit after SaveHistoryAndCleanUp has already cleared
        /// the handler.
        /// </summary>
        private void CommitTransactionWithoutEvents()
        {
            if (this._transHandler == null)
            {
                Trace.WriteLine("Attempted to commit a non-existing transaction");
                return;
            }
            Trace.WriteLine("Commiting transaction in Session.cs");
            // SaveHistoryAndCleanUp is passed to CommitAll as its completion callback.
            this._transHandler.CommitAll(SaveHistoryAndCleanUp);
        }

        /// <summary>
        /// Requires _syncer to be set, as it saves the sync history through it before dropping both
        /// the handler and the Syncer, then records the synced folder and account.
        /// </summary>
        internal void SaveHistoryAndCleanUp()
        {
            Trace.WriteLine("Session CleanUp");
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Saving synchronization metadata");
            _transHandler = null;
            this._syncer.SaveSyncHistory();
            this._syncer = null;
            this.SaveHistory();
        }

        /// <summary>
        /// Queued as a closure so the clearing runs as part of the commit rather than while actions
        /// are being planned.
        /// </summary>
        private void AddFolderCheckToActions(Syncer syncer, SyncHistory syncHistory, TasksRoot outlookTasks)
        {
            SyncAction sa = new SyncAction(SyncDirection.NoSync, SyncType.FolderCheck, 
                "Reset sync status for tasks in non-synced folders", new SyncReason("Avoid unwanted deletions"));
            this._transHandler.QueueAction(() => this.ClearOutlookTaskIdsInNonSyncedFolders(syncer, syncHistory, outlookTasks), sa);
        }

        /// <summary>
        /// Calls this._syncer rather than the syncer parameter, so the Syncer current at commit
        /// time is used.
        /// </summary>
        internal void ClearOutlookTaskIdsInNonSyncedFolders(Syncer syncer, SyncHistory syncHistory, TasksRoot outlookTasks)
        {
            Trace.WriteLine("ClearOutlookTaskIdsInNonSyncedFolders");
            if (this._progressIndicator != null)
                this._progressIndicator.SetStatusText("Reset sync status for tasks in non-synced folders...");
            this._syncer.ClearOutlookTaskIdsInNonSyncedFolders(syncHistory, outlookTasks);
            if (this._progressIndicator != null)
                this._progressIndicator.NextMinorStep();
        }

        /// <summary>
        /// Builds its own handler and a Syncer with no Google API, sets the step count to the task
        /// count, and commits unless the action is a test run. The handler's first argument here is
        /// UseParallellHttp alone, unlike Sync.
        /// </summary>
        private void MoveOutlookTasks(OutlookMoveBatchAction action)
        {
            this._transHandler = new TransactionHandler(Context.Config.UseParallellHttp, Context.Config.MaxHttpThreadCount);
            this._transHandler.TestRun = action.TestRun;
            this._syncer = new Syncer(null, this._outlookApi, Context.Config.CreateSyncConfig(), _transHandler);
            this._syncer.SyncActionQueued += new Syncer.SyncActionQueuedHandler(SyncerSyncActionQueued);
            this._syncer.ProgressIndicator = this._progressIndicator;
            if(this._progressIndicator != null)
                this._progressIndicator.SetStepCount(action.TaskCount);
            
            this._syncer.MoveOutlookTasks(action.Source, action.Dest);            

            if (!action.TestRun)
            {
                CommitTransactionWithoutEvents();              
            }
        }

        /// <summary>
        /// Clears both the synchistory.json store and the sync properties stored on the Outlook
        /// side.
        /// </summary>
        public static void WipeAllHistory()
        {
            Trace.WriteLine("Wiping synchistory.json");
            SyncHistory.Wipe();
            Trace.WriteLine("Wiping Outlook TorsaRio properties");
            Context.Session.OutlookApi.WipeSyncHistory();
        }

        /// <summary>
        /// Removes only the task entries from the sync history before clearing the Outlook-side
        /// properties.
        /// </summary>
        internal static void WipeHistoryForRealTasks()
        {
            Trace.WriteLine("Removing real tasks from synchistory.json");
            SyncHistory.GetInstance().WipeTaskHistory();
            Trace.WriteLine("Wiping Outlook TorsaRio properties");
            Context.Session.OutlookApi.WipeSyncHistory();
        }

        /// <summary>
        /// When the API mode differs from the one used last time, the new mode is saved first,
        /// Google task ids stored in Outlook are remapped, and true is returned; Sync then sets
        /// SkipDeleteOutlookTask on its config.
        /// </summary>
        private bool CheckForSyncMethodChange(TasksRoot gRoot, TasksRoot oRoot)
        {
            if(Context.Config.UsedNewApiPreviousSync != Context.Config.UseNewApi)
            {
                Context.Config.UsedNewApiPreviousSync = Context.Config.UseNewApi;
                Context.Config.Save();
                _syncer.UpdateGoogleTaskIdsInOutlook(gRoot, oRoot);
                return true;
            }
            return false;
        }

        void SyncerSyncActionQueued(SyncAction action)
        {
            Syncer.SyncActionQueuedHandler handler = SyncActionExecuted;
            if (handler != null)
                handler(action);
        }

        public void SetProgressIndicator(IProgressIndicator indicator)
        {
            this._progressIndicator = indicator;
        }

        public void ClearProgressIndicator()
        {
            this._progressIndicator = null;
        }

        /// <summary>
        /// A busy worker makes the request a silent no-op. Clearing _isBackgroundSync here also
        /// affects the batch already running: its delete warning will not open SyncForm.
        /// </summary>
        public void BeginBatch(BatchAction action)
        {
            if (this._isSyncing || this._syncWorker.IsBusy)
            {
                this._isBackgroundSync = false;
                Trace.WriteLine("Session: Already syncing. returning");
                return;
            }

            Trace.WriteLine("Session: Launching background sync.");

            this._syncWorker.RunWorkerAsync(action);
        }       

        /// <summary>
        /// Records the folder and account of the finished sync in the saved config.
        /// </summary>
        private void SaveHistory()
        {
            Context.Config.LastFolderSynced = Context.Config.FolderToSync;
            Context.Config.LastAccountSynced = Context.Config.Username;
            Context.Config.Save();
        }

        /// <summary>
        /// Shared by the sync worker and the commit worker; OnExceptionOccured reports whatever it
        /// holds.
        /// </summary>
        public Exception LastRunEx;

        /// <summary>
        /// Catching every exception keeps e.Error null, so failures reach the UI only through
        /// LastRunEx, and a failed run leaves e.Result null so no delete warning follows.
        /// </summary>
        private void SyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LastRunEx = null;
            try
            {
                this._isSyncing = true;

                BatchAction action = (BatchAction) e.Argument;
                if (action is SyncBatchAction)
                    Sync((SyncBatchAction) action, e);

                if(action is OutlookMoveBatchAction)
                    MoveOutlookTasks((OutlookMoveBatchAction) action);

            }
            catch (Exception ex)
            {
                LastRunEx = ex;                
            }
        }

        /// <summary>
        /// Order: report any error, clear the syncing flag, raise SessionComplete, then show the
        /// delete warning if the result asked for one.
        /// </summary>
        private void SyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (LastRunEx != null)
                this.OnExceptionOccured();

            this._isSyncing = false;

            if (this.SessionComplete != null)
                this.SessionComplete();

            SessionSyncResult result = e.Result as SessionSyncResult;

            if (result != null && result.WarnAboutDelete)
            {
                WarnAboutDeletesAtGuiThread();
            }

            this._isBackgroundSync = false;
        }

        /// <summary>
        /// Later checks override earlier ones, so the syncer's package wins over the login's, which
        /// wins over Outlook's. Example: if both Outlook and the syncer have packages, the caption
        /// is "Synchronization error". With none, an empty SyncErrorPackage and an empty caption
        /// are used.
        /// </summary>
        internal void OnExceptionOccured()
        {
            string caption = "";
            ErrorPackage package = null;
            if (_outlookApi.ErrorPackage != null)
            {
                package = Context.Session.OutlookApi.ErrorPackage;
                caption = "Outlook interaction error";
            }

            if (this._googleLogin != null && this._googleLogin.ErrorPackage != null)
            {
                package = this._googleLogin.ErrorPackage;
                caption = "Login error";
            }
            if (this._syncer != null && this._syncer.ErrorPackage != null)
            {
                package = Context.Session.Syncer.ErrorPackage;
                caption = "Synchronization error";
            }
            if (package == null)
                package = new SyncErrorPackage();

            package.TraceOutput = this.LastSyncLog.ToString();

            if (ErrorOccured != null)
            {
                package.SetInfoFromException(LastRunEx);
                ErrorOccured(LastRunEx, package, caption);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and skips the tick while either form is showing or the
        /// trial has expired.
        /// </summary>
        private static void SyncTimer_Tick(object obj)
        {
            if (!Context.IsMainFormShowing && !Context.IsSyncFormShowing && !Context.Config.IsTrialExpired())
            {
                Context.Session._isBackgroundSync = true;
                Context.Session.BeginBatch(new SyncBatchAction());
            }
        }

        private bool _inTick;
        private OAuthLogin _oauthLogin;

        /// <summary>
        /// The _inTick flag skips a tick that arrives while another is still inside; it is reset as
        /// soon as PerformCheckBegin returns.
        /// </summary>
        private void LicenseTimer_Tick(object o)
        {
            if (this._inTick)
                return;

            this._inTick = true;
            if (!Context.IsMainFormShowing)
            {
                _licenseChecker.PerformCheckBegin(LicenseChecker_CheckComplete);
            }
            this._inTick = false;
        }

        /// <summary>
        /// Invoked by the license checker with the check result.
        /// </summary>
        private void LicenseChecker_CheckComplete(LicenseCheckEventArgs res)
        {             
            CommonDialogs.ShowLicenseCheckResult(res, false);
        }
    }
}
