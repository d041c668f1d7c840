/*
 * Holds the user's settings for sync, proxy, license and trial state, and OAuth, and stores them
 * through a RegistrySaver under one fixed key. Some members are plain fields and others are
 * CSLA-registered properties, and only the registered ones take part in CSLA change tracking and
 * validation rules. NewConfig builds first-run defaults, Load reads a stored instance, and Save
 * writes this instance back through the storage object made in the constructor.
 * SetProxySettingsToBusinessLayer and CreateSyncConfig push settings into the business layer
 * before work runs. IsTrialExpired gates use on the license flag and the trial helper.
 */
using System;
using FormsTest.Logic;
using System.Xml.Serialization;
using Business.Logic;
using Csla;
using Csla.Core;
using Csla.Validation;
using Business.Entities;
using Business.Entities.Config;
using System.Diagnostics;

namespace FormsTest
{
    public class Config : BusinessBase<Config>
    {
        /// <summary>
        /// The same key goes to the RegistrySaver used by Save and to RegistrySaver.Load, so saving
        /// and loading address one stored entry.
        /// </summary>
        private const string RegistryKey = "data";

        /// <summary>
        /// Kept out of binary serialization, XML serialization and CSLA undo, so the storage helper
        /// is not written into the saved settings; the constructor creates it for each constructed
        /// instance.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        [NotUndoable]
        private RegistrySaver _storage;

        public int SyncInterval = 15;
        public bool Autosync = true;
        public string Username;
        public string Password;

        public string LicenseKey = "";
        public const int LicenseFailGraceDays = 15;
        /// <summary>
        /// Starts as the date of construction; InstalledDate reads and writes this same field, so
        /// the two are one value.
        /// </summary>
        public DateTime LastFailDate = DateTime.Today;

        public bool IsUsingProxy;
        public bool IsUsingProxyAuthentication;
        public string ProxyHost;
        public int ProxyPort;
        public string ProxyUserName;
        public string ProxyPassword;
        public string ProxyDomain;
        public bool IsGoogleAppsAccount;
        public string GoogleAppsDomain;
        public char? PrimaryCategoryPrefix;
        public bool DeleteEmptyListsFromGoogle;
        public bool UsedNewApiPreviousSync;
        public bool SkipOrderSync;

        public string LastRunVersionNo;
        public bool IsWarnedAboutGoogleAppsSync;

        /// <summary>
        /// Used by the constructor as the starting value of MaxHttpThreadCount.
        /// </summary>
        internal const int DefaultMaxHttpThreadCount = 3;
        
        public Config()
        {
            GoogleTasksDomain = "mail.google.com";
            // Takes the value of LicenseFailGraceDays, so it starts at 15 and follows that
            // constant if it changes.
            MaxActionsPerTransaction = LicenseFailGraceDays;
            MaxComObjectCount = 30;
            UseNewApi = true;
            UsedNewApiPreviousSync = true;
            UseParallellHttp = true; 
            MaxHttpThreadCount = DefaultMaxHttpThreadCount;

            DupeTasksCheck = true;

            SkipOrderSync = true;
            DefaultListName = "Default";

            // Save relies on this instance being present, since it is the only storage reference
            // Save uses.
            _storage = new RegistrySaver(RegistryKey);
            TrialNagHistory = new TrialNagHistory();
        }

        public int MaxComObjectCount { get; set; }

        public int MaxActionsPerTransaction { get; set; }

        /// <summary>
        /// Calls DeleteAll without RegistryKey, so the removal is not limited to this class's key.
        /// </summary>
        public static void DeleteConfig()
        {
            RegistrySaver.DeleteAll();
        }

        /// <summary>
        /// Returns whatever RegistrySaver.Load yields, with no fallback here; NewConfig is the
        /// separate path for a fresh default instance.
        /// </summary>
        internal static Config Load()
        {
            Config config = RegistrySaver.Load<Config>(RegistryKey);
            return config;
        }

        internal void Save()
        {
            _storage.Save(this);
        }

        internal DateTime InstalledDate
        {
            get { return LastFailDate; }
            set { LastFailDate = value; }
        }

        /// <summary>
        /// Returns false at once while the license flag is set. Otherwise it ends trial mode and
        /// returns true when the trial has expired, or it may show the nag form and return false.
        /// </summary>
        internal bool IsTrialExpired()
        {
            if (LicenseOk())
            {
                // NOTE: if the license is ok, we don't have to check again before this version is considered ok.
                return false;
            }

            TrialVersionHelper trialHelper = new TrialVersionHelper(this);

            // Computed once and passed to both IsExpired and ShallNag, so expiry and nagging judge
            // the same count.
            int daysLeftOfTrial = trialHelper.GetDaysLeftOfTrial();
            if (trialHelper.IsExpired(daysLeftOfTrial))
            {
                trialHelper.EndTrialMode();
                return true;
            }
            if (trialHelper.ShallNag(daysLeftOfTrial))
                trialHelper.ShowNagForm(daysLeftOfTrial);

            return false;
        }

        public const string OAuthClientId = "YOUR_OAUTH_CLIENT_ID";
        public const string OAuthApiKey = "";
        public const string OAuthClientSecret = "YOUR_OAUTH_CLIENT_SECRET";


        public void SetProxySettingsToBusinessLayer()
        {
            // A domain other than Google's own stands in for mail.google.com, e.g. a forwarding proxy.
            if (!string.IsNullOrEmpty(GoogleTasksDomain) && GoogleTasksDomain != GoogleApi.MailGoogleComHostDefault)
                GoogleApi.MailGoogleComUrl = GoogleTasksDomain;
            // Business.Context.Proxy is shared with the business layer; assigning null here
            // replaces any proxy set by an earlier call when the proxy is switched off.
            if (!IsUsingProxy)
            {
                Business.Context.Proxy = null;
            }
            else
            {
                // Any failure while building the proxy, such as a malformed host, becomes a
                // TorsaRioException with a user-facing message, and the original exception is
                // dropped.
                try
                {
                    Business.Context.Proxy = new System.Net.WebProxy(ProxyHost, ProxyPort);
                    // Without proxy authentication, no credentials are set on the new proxy.
                    if (IsUsingProxyAuthentication)
                    {
                        // A domain made only of whitespace counts as none and gives the
                        // two-argument credential, e.g. "  " leads to the else branch.
                        if (ProxyDomain != null && ProxyDomain.Trim().Length > 0)
                        {
                            Business.Context.Proxy.Credentials =
                            new System.Net.NetworkCredential(ProxyUserName, ProxyPassword, ProxyDomain);
                        }
                        else
                        {
                            Business.Context.Proxy.Credentials =
                              new System.Net.NetworkCredential(ProxyUserName, ProxyPassword);
                        }
                    }
                }
                catch (Exception)
                {
                    throw new TorsaRioException("Error configuring proxy. Have you entered a valid URI?", true);
                }
            }
        }

        /// <summary>
        /// Builds a new SyncConfig on each call, so later changes to the bool and string settings
        /// here do not alter one already built; FolderToSync is passed as the same object
        /// reference.
        /// </summary>
        internal SyncConfig CreateSyncConfig()
        {
            SyncConfig syncConfig = new SyncConfig();
            syncConfig.SkipOrderSync = SkipOrderSync;
            syncConfig.DeleteEmptyListsFromGoogle = DeleteEmptyListsFromGoogle;
            syncConfig.FolderToSync = FolderToSync;
            syncConfig.DupeTasksCheck = DupeTasksCheck;
            syncConfig.DupeTasksContentCheck = DupeTasksContentCheck;
            // Fixed here whatever the settings: no single-list name and multiple lists allowed.
            syncConfig.SingleListName = null;
            syncConfig.DisableMultipleLists = false;
            syncConfig.FolderToSync = FolderToSync;
            syncConfig.SyncTodoList = SyncTodoList;
            syncConfig.TodoListGoogleName = TodoListGoogleName;
            syncConfig.SyncClearedCompleted = this.SyncClearedCompleted;
            syncConfig.SyncMailBody = SyncMailBody;
            syncConfig.PrimaryCategoryPrefix = PrimaryCategoryPrefix;
            return syncConfig;
        }

        public bool UseManualHttpTokeProcessor { get; set; }

        public bool SyncMailBody { get; set; }

        #region Business Methods

        #region PropertyInfo Registrations

        /// <summary>
        /// Registered properties keep their values in CSLA's field manager; SetProperty marks the
        /// object dirty, raises change notification and reruns the rules for that property, which
        /// the plain fields of this class do not do.
        /// </summary>
        public static PropertyInfo<bool> UseProxiedTorsaRioServiceProperty =
            RegisterProperty<bool>(p => p.UseProxiedTorsaRioService);
        public bool UseProxiedTorsaRioService
        {
            get { return GetProperty(UseProxiedTorsaRioServiceProperty); }
            set { SetProperty(UseProxiedTorsaRioServiceProperty, value); }
        }

        /// <summary>
        /// Defaults to null; NewConfig replaces it with an empty list for a first-run config.
        /// </summary>
        public static PropertyInfo<OutlookFolderList> FoldersToSyncProperty =
            RegisterProperty<OutlookFolderList>(new
            PropertyInfo<OutlookFolderList>("FoldersToSync", "Folders to synchronize", null));
        
        public OutlookFolderList FoldersToSync
        {
            get { return GetProperty(FoldersToSyncProperty); }
            set { SetProperty(FoldersToSyncProperty, value); }
        }

        public static PropertyInfo<OutlookFolder> FolderToSyncProperty =
            RegisterProperty<OutlookFolder>(new PropertyInfo<OutlookFolder>("FolderToSync", "Folder to synchronize", null));

        public OutlookFolder FolderToSync
        {
            get { return GetProperty(FolderToSyncProperty); }
            set { SetProperty(FolderToSyncProperty, value); }
        }

        public static PropertyInfo<bool> SyncClearedCompletedProperty =
            RegisterProperty<bool>(new PropertyInfo<bool>("SyncClearedCompleted", "Synchronized tasks in Google Cleared folder"));
        public bool SyncClearedCompleted     
        {
            get { return GetProperty(SyncClearedCompletedProperty); }
            set { SetProperty(SyncClearedCompletedProperty, value); }
        }

        /// <summary>
        /// Plain auto-property, so setting it does not mark the object dirty or run rules.
        /// </summary>
        public OutlookFolder LastFolderSynced { get; set; }

        public static PropertyInfo<bool> NewFoldersSelectedProperty =
            RegisterProperty<bool>(p => p.NewFoldersSelected);
        public bool NewFoldersSelected
        {
            get { return GetProperty(NewFoldersSelectedProperty); }
            set { SetProperty(NewFoldersSelectedProperty, value); }
        }

        public static PropertyInfo<bool> SyncTodoListProperty =
            RegisterProperty<bool>(p => p.SyncTodoList);
        public bool SyncTodoList
        {
            get { return GetProperty(SyncTodoListProperty); }
            set { SetProperty(SyncTodoListProperty, value); }
        }

        public static PropertyInfo<bool> DeleteWarningProperty =
            RegisterProperty<bool>(p => p.DeleteWarning);
        public bool DeleteWarning
        {
            get { return GetProperty(DeleteWarningProperty); }
            set { SetProperty(DeleteWarningProperty, value); }
        }

        public static PropertyInfo<string> TodoListGoogleNameProperty =
            RegisterProperty<string>(p => p.TodoListGoogleName);
        public string TodoListGoogleName
        {
            get { return GetProperty(TodoListGoogleNameProperty); }
            set { SetProperty(TodoListGoogleNameProperty, value); }
        }

        public static PropertyInfo<string> DefaultListNameProperty =
            RegisterProperty<string>(p => p.DefaultListName);
        public string DefaultListName
        {
            get { return GetProperty(DefaultListNameProperty); }
            set { SetProperty(DefaultListNameProperty, value); }
        }
        
        public static PropertyInfo<string> TodoListGoogleNameGuiProperty =
            RegisterProperty<string>(p => p.TodoListGoogleNameGui);
        public string TodoListGoogleNameGui
        {
            get { return TodoListGoogleName; }
            set
            {
                TodoListGoogleName = value;
                PropertyHasChanged(TodoListGoogleNameGuiProperty.Name);
            }
        }

        /// <summary>
        /// Set to true only by NewConfig here, so a first-run instance can be told apart from a
        /// loaded one.
        /// </summary>
        public bool IsFirstTime;
        
        public bool HasBeenNotifiedAboutExpiration;
        public string LastAccountSynced;
        public DateTime LastLicenseCheck;
        public DateTime LastSuccessfulLicenseCheck;

        public bool DupeTasksCheck { get; set; }

        public bool DupeTasksContentCheck { get; set; }

        public string GoogleTasksDomain;
        public string LName;

        public TrialNagHistory TrialNagHistory { get; set; }

        public bool AlwaysShowDetailedError { get; set; }

        internal void SetLicenceOk(bool ok)
        {
            PrioritizeOutlook = ok;
        }

        internal bool LicenseOk()
        {
            return PrioritizeOutlook;
        }

        /// <summary>
        /// Backs SetLicenceOk and LicenseOk; while it is true, IsTrialExpired skips all trial
        /// checks.
        /// </summary>
        public bool PrioritizeOutlook;

        public DateTime LastOldVersionNotification { get; set; }

        /// <summary>
        /// Backs OAuthRefreshToken as a plain field, outside CSLA change tracking.
        /// </summary>
        private string _oth;
        public string OAuthRefreshToken
        {
            get { return _oth; }
            set { _oth = value; }
        }

        public bool UseNewApi;

        public static PropertyInfo<bool> UseParallellHttpProperty = RegisterProperty<bool>(p => p.UseParallellHttp);
        public bool UseParallellHttp
        {
            get { return GetProperty(UseParallellHttpProperty); }
            set { SetProperty(UseParallellHttpProperty, value); }
        }

        public static PropertyInfo<int> MaxHttpThreadCountProperty =
            RegisterProperty<int>(p => p.MaxHttpThreadCount);
        /// <summary>
        /// Writes a trace line with the value on every read and write; the getter fetches the
        /// stored value twice, once to trace it and once to return it.
        /// </summary>
        public int MaxHttpThreadCount
        {
            get
            {
                Trace.WriteLine("Get: " + GetProperty(MaxHttpThreadCountProperty));
                return GetProperty(MaxHttpThreadCountProperty); 
            }
            set {
                Trace.WriteLine("Set: " + value);
                SetProperty(MaxHttpThreadCountProperty, value); }
        }

        /// <summary>
        /// Builds a first-run config with IsFirstTime set and an empty folder list, unlike Load,
        /// which returns stored settings.
        /// </summary>
        internal static Config NewConfig()
        {
            Config c = new Config();
            c.IsFirstTime = true;
            c.FoldersToSync = new OutlookFolderList();
            // MarkOld clears CSLA's new and dirty flags, so the registered properties assigned in
            // the constructor and above do not leave a fresh config marked as changed.
            c.MarkOld();
            return c;
        }

        #endregion

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule(ValidateTodoListGoogleName, TodoListGoogleNameGuiProperty);
            // Bidirectional dependency: a change to SyncTodoList rechecks the list-name rule on
            // the GUI property, e.g. turning syncing on while the name is empty raises the error
            // at once.
            ValidationRules.AddDependentProperty(TodoListGoogleNameGuiProperty, SyncTodoListProperty, true);
        }

        /// <summary>
        /// Fails only when SyncTodoList is true and the name is null or empty, e.g. SyncTodoList
        /// false with an empty name passes, and a name made only of spaces also passes.
        /// </summary>
        public static bool ValidateTodoListGoogleName(object target, RuleArgs args)
        {
            Config config = (Config)target;
            if (config.SyncTodoList && string.IsNullOrEmpty(config.TodoListGoogleName))
            {
                args.Description = "Please enter a list name";
                args.Severity = RuleSeverity.Error;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports the GUI list-name property as writable only while SyncTodoList is true; every
        /// other name falls through to the CSLA default.
        /// </summary>
        public override bool CanWriteProperty(string propertyName)
        {
            if (propertyName == TodoListGoogleNameGuiProperty.Name)
                return this.SyncTodoList;
            return base.CanWriteProperty(propertyName);
        }

        #endregion
    }
}
