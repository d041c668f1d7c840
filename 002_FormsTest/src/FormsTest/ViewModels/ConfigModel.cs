/*
 * View model that binds the configuration page to a Config object, built on CSLA's BusinessBase.
 * Most properties read and write the wrapped Config directly, while FoldersToSync is a CSLA
 * managed property that holds the folder list. LoadFoldersAsync fills that list through GetFolder,
 * which records any error for ListLoadErrorRule. When loading completes, the list is copied into
 * the config, the selected folder is set or re-matched, and PropertyHasChanged runs the rules and
 * refreshes bindings. The trial-days text is cached until UpdateDaysLeftOfTrial clears it.
 */
using System;
using System.Linq;
using Business.Entities;
using Business.Entities.Config;
using Csla;
using Csla.Validation;
using FormsTest.Logic;

namespace FormsTest.ViewModels
{
    public class ConfigModel : BusinessBase<ConfigModel>
    {
        /// <summary>
        /// Registration gives CSLA a name and display label for each property. Only FoldersToSync
        /// is stored through GetProperty/SetProperty; the other two are only used by name for
        /// notifications and rules, while their values come from fields.
        /// </summary>
        public static PropertyInfo<OutlookFolderList> FoldersToSyncProperty =
            RegisterProperty<OutlookFolderList>(
                new PropertyInfo<OutlookFolderList>("FoldersToSync", "Folders to synchronize", null));

        public static PropertyInfo<OutlookFolder> FolderToSyncProperty =
            RegisterProperty<OutlookFolder>(new PropertyInfo<OutlookFolder>("FolderToSync", "FolderToSync"));

        public static PropertyInfo<string> DaysLeftOfTrialProperty =
          RegisterProperty<string>(new PropertyInfo<string>("DaysLeftOfTrial", "Days left of trial"));


        public OutlookFolderList FoldersToSync
        {
            get { return GetProperty(FoldersToSyncProperty); }
            set { SetProperty(FoldersToSyncProperty, value); }
        }

        public bool SyncTasksFolder
        {
            // Inverse of the config flag: true exactly when SyncTodoList is false.
            get { return !_config.SyncTodoList; }
        } // SyncTasksFolder

        public OutlookFolder FolderToSync
        {
            get { return _config.FolderToSync; }
            set
            {
                // The "Loading..." placeholder is never written into the config, so a binding that
                // selects it during a load keeps the saved folder.
                if (value != LoadingFolder)
                {
                    _config.FolderToSync = value;
                }
            }
        }

        public string DaysLeftOfTrial
        {
            get
            {
                // The result is cached in _daysLeft. A licensed config returns "N/A" without
                // caching, so the license is checked again on every read until a trial value is
                // stored.
                if (_daysLeft == null)
                {
                    if (_config.LicenseOk())
                    {
                        return "N/A";
                    }

                    var helper = new TrialVersionHelper(_config);
                    int daysLeft = helper.GetDaysLeftOfTrial();
                    // A negative count shows "None". Otherwise the number is shown as text, so 0
                    // shows "0" and 12 shows "12".
                    if (daysLeft < 0)
                    {
                        _daysLeft = "None";
                    }
                    else
                    {
                        _daysLeft = "" + daysLeft;
                    }
                }
                return _daysLeft;
            }
        }

        public bool UseManualHttpTokeProcessor
        {
            get { return _config.UseManualHttpTokeProcessor; }
            set
            {
                _config.UseManualHttpTokeProcessor = value;
                // The config is written first because the token processor is set up from the
                // config.
                Context.SetOauthTokenProcessorFromConfig();
            }
        }

        /// <summary>
        /// One shared placeholder item, which the FolderToSync setter recognises by comparing
        /// against it.
        /// </summary>
        private static OutlookFolder LoadingFolder = new OutlookFolder
        {
            Name = "Loading...",
            ShowStoreName = false
        };
        
        private readonly Config _config;
        private string _daysLeft;
        private string _listLoadErrorMessage;

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The rule is attached to FolderToSync, so a load failure is reported against the
            // folder selector.
            ValidationRules.AddRule(
                ListLoadErrorRule,
                FolderToSyncProperty);
        }

        public static bool ListLoadErrorRule(object o, RuleArgs e)
        {
            var t = (ConfigModel)o;
            if (t._listLoadErrorMessage != null)
            {
                e.Description =
                    "Using default task folder - error when attempting to load iterate task folders: " +
                    t._listLoadErrorMessage;
                // In CSLA, Warning severity shows the message without making the object invalid.
                // The rule is rechecked whenever PropertyHasChanged names FolderToSync, as it does
                // after a load.
                e.Severity = RuleSeverity.Warning;
                return false;
            }
            return true;
        }

        public void UpdateDaysLeftOfTrial()
        {
            // Clearing the cache makes the next read recompute the value, and the notification
            // makes bound views read it again.
            _daysLeft = null;
            PropertyHasChanged(DaysLeftOfTrialProperty.Name);
        }

        public ConfigModel(Config config)
        {
            _config = config;
            FoldersToSync = new OutlookFolderList();
            // Handlers are attached before any load is started.
            FoldersToSync.ListChanged += FoldersToSync_ListChanged;
            FoldersToSync.LoadComplete += FoldersToSync_LoadComplete;
        }

        private void FoldersToSync_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
        }  

        public void LoadFoldersAsync()
        {
            // GetFolder supplies the folders, and LoadingFolder is passed as the placeholder item.
            FoldersToSync.LoadAsync(GetFolder, LoadingFolder);
        }

        void FoldersToSync_LoadComplete(object sender, EventArgs e)
        {
            // The config receives the same list instance the view is bound to.
            _config.FoldersToSync = FoldersToSync;

            if (_config.FolderToSync == null)
            {
                // With no saved selection, the first folder is taken, or null if the list is
                // empty.
                _config.FolderToSync = FoldersToSync.FirstOrDefault();
            }
            else
            {
                SelectFolderByConfigProperty();
            }
            // Raised once the selection is set, so bound views read the chosen folder.
            PropertyHasChanged(FolderToSyncProperty.Name);
        }

        private void SelectFolderByConfigProperty()
        {
            if (_config.FolderToSync != null)
            {
                // Matching by OutlookId replaces the saved object with the equal folder from the
                // new list, so the selection is an instance the bound list contains. With no
                // match, the saved folder stays as it is.
                var match = FoldersToSync.Where(p => p.OutlookId.Equals(_config.FolderToSync.OutlookId)).FirstOrDefault();

                if (match != null)
                {
                    this._config.FolderToSync = match;
                }
            }
        }




        /// <summary>
        ///     The function returns a list of all the folders that can be synced.  If there's an error, that
        ///     is stored for later retrieval.  This function always returns valid list.  
        ///     <seealso>ListLoadErrorRule</seealso>
        /// </summary>
        /// <returns>Error if any encountered.</returns>
        public OutlookFolderList GetFolder()
        {
            // First we try to add all the folders that can be synced.
            _listLoadErrorMessage = null;
            // The list starts empty, so the fallback below can add to it when GetFolders throws.
            var folders = new OutlookFolderList();
            try
            {
                folders = Context.Session.OutlookApi.GetFolders();
            }
            catch (Exception e)
            {
                // Only the message is kept, for ListLoadErrorRule to show later.
                _listLoadErrorMessage = e.Message;
            }

            // If that didn't work or returned no folders, we simply add the Tasks folder.
            if (_listLoadErrorMessage != null || folders.Count == 0)
            {
                // The default Tasks folder is used as a fallback. If the fallback also fails, the
                // returned list can be empty; its error is kept when the lookup recorded none.
                try
                {
                    var defaultTask = Context.Session.OutlookApi.GetDefaultTaskFolder();
                    // Added to the same list, which is still empty when GetFolders threw or
                    // returned nothing.
                    folders.Add(defaultTask);
                }
                catch (Exception e)
                {
                    // The error from GetFolders is kept in preference to a fallback error.
                    if (_listLoadErrorMessage == null)
                        _listLoadErrorMessage = e.Message;
                }
            }


            // NewList builds the returned list from the found folders together with the config's
            // saved FoldersToSync and its NewFoldersSelected setting, so a new list object is
            // returned rather than folders itself.
            OutlookFolderList newFolders = OutlookFolderList.NewList(folders, Context.Config.FoldersToSync,
                                                                     Context.Config.NewFoldersSelected);

            return newFolders;
        }

        
    }
}
