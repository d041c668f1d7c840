/*
 * Connects the sync logic to an Outlook MAPI session. It reads the task items of one task folder
 * into TasksRoot lists grouped by category, and writes tasks back to that folder. Sync metadata
 * (Google id, child ids, list id) is stored as text user properties on each item. The folder is
 * taken from the config, or is the session's default Tasks folder. It is resolved lazily and
 * cached, and the cache is dropped whenever Config is replaced. As items are read or written, a
 * dictionary records the Outlook id for each Google id, and ExistsItemWithGoogleId and
 * RemoveMailFlag answer only from that dictionary. Item lookup, saving and COM release go through
 * the nested OutlookGateway, whose members are virtual, and flagged mails from every store are
 * also turned into tasks for the to-do list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Business.Entities;
using Business.Entities.Config;
using Business.Logic;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;
using MAPIFolder = Microsoft.Office.Interop.Outlook.MAPIFolder;
using Task = Business.Entities.Task;

namespace FormsTest.Logic {
    public class OutlookApi2010 : IOutlookApi {

        /// <summary>
        /// Starts a new Outlook application COM object and chains to the constructor that makes the
        /// default gateway.
        /// </summary>
        public OutlookApi2010() : this(new ApplicationClass()) {}
        public OutlookApi2010(Application outlook) : this(outlook, new OutlookGateway()) { }
        /// <summary>
        /// The gateway gets the same MAPI namespace, so its id lookups resolve against the session
        /// this instance reads from. Config starts as a fresh SyncConfig until a caller sets one.
        /// </summary>
        public OutlookApi2010(Application outlook, OutlookGateway gateway) {
            _outlook = outlook;
            _outlookNamespace = _outlook.GetNamespace("MAPI");
            _gateway = gateway;
            gateway.SetNamespace(_outlookNamespace);

            _config = new SyncConfig();
            _map = new Dictionary<string, OutlookId>();
        }
        

        #region Properties
        private const int GcCollectItemCountThreshold = 30;
        /// <summary>
        /// User property names written on every synced item. GetProperty finds values by these
        /// names, so renaming one makes earlier synced items read back as unsynced.
        /// </summary>
        private const string GoogleTaskId = "GoogleTaskId";
        private const string ChildIds = "GoogleChildIds";
        private static string ListIdProperty = "ListId";
        /// <summary>
        /// Outlook's "no date" value. It is written when a task has no date, and it is used to
        /// recognise an unset start date.
        /// </summary>
        private static DateTime OutlookNullDate = new DateTime(4501, 1, 1);
        private OutlookGateway _gateway;

        /// <summary>
        /// Set together with _oTasks by InitOTasks; ConvertTask stamps it on every task it builds.
        /// </summary>
        private OutlookFolder _currentOutlookFolder;
        private MAPIFolder _oTasks = null;
        /// <summary>
        /// The first read after construction, or after Config is replaced, resolves the folder
        /// through GetFolderToSync, which throws when a configured folder can no longer be found.
        /// </summary>
        public MAPIFolder OTasks {
            get {
                if (_oTasks == null) {
                    InitOTasks();
                }
                return _oTasks;
            }
        }
        /// <summary>
        /// _currentOutlookFolder is only refreshed when a folder was found, so a null result leaves
        /// the previous descriptor in place.
        /// </summary>
        public void InitOTasks() {
            _oTasks = GetFolderToSync();
            if (_oTasks != null) {
                _currentOutlookFolder = ConvertFolder(_oTasks);
            }
        }

        private Application _outlook;
        private NameSpace _outlookNamespace;
        /// <summary>
        /// Non-null only while GetOutlookTasks runs, or after it has failed; it then holds the
        /// exception details and the tasks read before the failure.
        /// </summary>
        public SyncErrorPackage ErrorPackage;

        /// <summary>
        /// Maps Google id to Outlook id. Entries are only added here, and the first Outlook id
        /// stored for a Google id is kept.
        /// </summary>
        private Dictionary<string, OutlookId> _map;

        private SyncConfig _config;
        public SyncConfig Config {
            get {
                return this._config;
            }
            // Dropping the cached folder makes the next OTasks access pick up the new config's
            // FolderToSync.
            set { _config = value;
                _oTasks = null;
            }
        }

        #endregion

        /// <summary>
        /// A configured folder is looked up by its entry and store ids, and any lookup failure
        /// becomes an exception asking the user to choose another folder. With no configured
        /// folder, the session's default Tasks folder is used.
        /// </summary>
        private MAPIFolder GetFolderToSync() {
            MAPIFolder ret;
            if (_config.FolderToSync != null) {
                try {
                    ret = _outlookNamespace.GetFolderFromID(_config.FolderToSync.OutlookId.EntryId, _config.FolderToSync.OutlookId.StoreId);
                    Trace.WriteLine("Found folder to sync: " + ret.Name);
                }
                catch (Exception) {
                    string msg = string.Format("Could not find folder '{0}'. Go to settings > preferences and choose a new folder to sync.", _config.FolderToSync.Name);
                    throw new TorsaRioException(msg);
                }
            }
            else {
                ret = _outlookNamespace.GetDefaultFolder(OlDefaultFolders.olFolderTasks);
            }

            return ret;
        }

        public TasksRoot GetOutlookTasks() {
            return GetOutlookTasks(false);
        }

        /// <summary>
        /// Each call starts a fresh error package. On success it is reset to null; on failure it
        /// keeps the message and stack trace, and the exception is rethrown with its original
        /// stack.
        /// </summary>
        public TasksRoot GetOutlookTasks(bool forceGetAll) {
            ErrorPackage = new SyncErrorPackage();
            TasksRoot ret;

            try {
                ret = GetOutlookTasks_Body(forceGetAll);
            }
            catch (Exception ex) {
                ErrorPackage.ExceptionMessage = ex.Message;
                ErrorPackage.ExceptionStackTrace = ex.StackTrace;

                throw;
            }
            ErrorPackage = null;
            return ret;
        }

        /// <summary>
        /// Builds a TasksRoot from every TaskItem in the synced folder, skipping other item kinds,
        /// and files each task under a list named from its categories.
        /// </summary>
        internal TasksRoot GetOutlookTasks_Body(bool forceGetAll) {
            var stopWatch = new TraceStopWatch();
            stopWatch.Start("GetOutlookTasks");

            var tasksRoot = new TasksRoot();
            
            // forceGetAll switches off single-list filtering, so tasks of every category are read
            // even when multiple lists are disabled.
            bool hideOtherLists = _config.DisableMultipleLists && !forceGetAll;

            foreach (object item in GetTasksEnumerator()) {
                var oTask = item as TaskItem;
                if (oTask == null) {
                    continue;
                }

                string category = oTask.Categories;
                // By default the list name is the primary category, chosen with the configured
                // prefix; in single-list mode it is replaced by the category that matches the
                // configured single list name.
                string listName = StringUtil.GetPrimaryCategory(category, _config.PrimaryCategoryPrefix);

                if (hideOtherLists) {
                    listName = StringUtil.GetSingleCategory(category, _config.SingleListName);
                }

                bool isSingleList = TaskList.ListNameEquals(_config.SingleListName, listName);

                // In single-list mode, tasks that do not belong to the single list are left out of
                // the result entirely.
                if (hideOtherLists && !isSingleList && !forceGetAll) {
                    continue;
                }
                TaskList taskList = tasksRoot.GetListByName(listName);
                Task task = ConvertTask(oTask);
                Trace.WriteLine(string.Format("Task: {0}, Saved: {1}", task.name, oTask.Saved));

                // The task is mapped before list assignment, so the Google-to-Outlook map also
                // covers tasks whose list id gets rewritten below.
                AddToMap(task);

                if (ErrorPackage != null) {
                    ErrorPackage.AddTask(task);
                }

                // The first task of a new list decides its id. A real stored ListId becomes the
                // list's id; otherwise the list's freshly made id is copied onto the task.
                if (taskList == null) {
                    taskList = new TaskList(listName);

                    if (!string.IsNullOrEmpty(task.ListId) && !task.HasTempListId) {
                        taskList.id = task.ListId;
                    }
                    else {
                        task.ListId = taskList.id;
                    }

                    tasksRoot.lists.Add(taskList);
                }

                // A list that reports no Google id adopts the first real ListId met among later
                // tasks. Example: the first task has no ListId, so the list keeps a generated id;
                // a second task stored with list id "abc" makes the list take "abc".
                if (!taskList.HasGoogleId && !string.IsNullOrEmpty(task.ListId) && !task.HasTempListId) {
                    taskList.SetNewId(task.ListId);
                }

                // Marks tasks whose temporary list id is already stored on the Outlook item.
                if (task.HasTempListId) {
                    task.HasTempListIdInOutlook = true;
                }

                taskList.AddTask(task);
            }

            // PostProcess runs only after every task has been added to its list.
            tasksRoot.PostProcess();
            stopWatch.Lap("GetOutlookTasks done - " + tasksRoot.GetSummaryString());

            return tasksRoot;
        }

        #region Iterate Tasks
        /// <summary>
        /// Virtual, so a subclass can supply the items; by default it walks the synced folder
        /// through OutlookFolderWrapper.
        /// </summary>
        public virtual OutlookTasksIterator GetTasksEnumerator() {
            return GetTasksEnumerator(OTasks);
        }

        public virtual OutlookTasksIterator GetTasksEnumerator(MAPIFolder folder) {
            var iterator = new OutlookTasksIterator(new OutlookFolderWrapper(folder));
            return iterator;
        }
        #endregion

        /// <summary>
        /// Tasks without a Google id are not mapped, and a repeated Google id keeps its first
        /// Outlook id.
        /// </summary>
        private void AddToMap(Task task) {
            if (task.GoogleId != null && !_map.ContainsKey(task.GoogleId)) {
                _map.Add(task.GoogleId, task.OutlookId);
            }
        }

        /// <summary>
        /// Collects the distinct category names of all task items in the synced folder. Categories
        /// are split on ';' and ',' and trimmed, and an empty category string or an empty piece
        /// counts as the default list name. Example: "Work; ,Home" gives Work, the default list
        /// name, and Home.
        /// </summary>
        public List<string> GetCategoryNames() {
            var categoryNames = new List<string>();
            foreach (object item in GetTasksEnumerator()) {
                var oTask = item as TaskItem;
                if (oTask != null) {
                    string categoriesInOutlook = oTask.Categories;
                    if (categoriesInOutlook == null || categoriesInOutlook == string.Empty) {
                        categoriesInOutlook = TaskList.DefaultListName;
                    }

                    string[] splittedCategories = categoriesInOutlook.Split(new char[] { ';', ',' });

                    foreach (string splittedCategory in splittedCategories) {
                        string catName = splittedCategory.Trim();
                        if (catName == string.Empty) {
                            catName = TaskList.DefaultListName;
                        }

                        if (!categoryNames.Contains(catName)) {
                            categoryNames.Add(catName);
                        }
                    }
                }
            }
            return categoryNames;
        }

        /// <summary>
        /// The name length is checked before anything is created, so an overlong name leaves no
        /// empty item behind. The item is created in the synced folder, and a result that is not a
        /// TaskItem throws.
        /// </summary>
        public void InsertTask(Task task, string category) {

            GuardNameLength(task);
            object resObj = OTasks.Items.Add(OlItemType.olTaskItem);
            if (!(resObj is TaskItem)) {
                throw new Exception("Error creating new outlook task '" + task.name + "'");
            }
            var oTask = (TaskItem)resObj;

            if (oTask == null) {
                Trace.WriteLine("Unable to create task - InsertTask " + task.GetShortName());
                return;
            }
            SetTaskDataAndSave(task, oTask, category);
        }

        /// <summary>
        /// The task is added to the map before the existence check, and an id that no longer
        /// resolves raises ArgumentException.
        /// </summary>
        public void UpdateTask(Task task, string category) {
            GuardNameLength(task);
            TaskItem oTask = GetEntityByOutlookId<TaskItem>(task.OutlookId);
            AddToMap(task);

            if (oTask == null) {
                throw new ArgumentException("Attempt to update a non-existing Outlook task from Google: {" + task + "}");
            }

            SetTaskDataAndSave(task, oTask, category);
        }

        /// <summary>
        /// A task without a date clears the mail's task due date by writing Outlook's null date;
        /// the mail is then saved and released through the gateway.
        /// </summary>
        public void UpdateMail(Task task) {
            MailItem oMail = GetEntityByOutlookId<MailItem>(task.OutlookId);
            if (oMail == null) {
                throw new TorsaRioException("Unable to find mail for due date update: " + task.GetShortName());
            }
            oMail.TaskDueDate = task.HasTaskDate ? task.TaskDate : OutlookNullDate;
            _gateway.SaveAndClose(oMail);
        }

        /// <summary>
        /// Copies the task's fields onto the item and saves it. Stored properties are written
        /// before saving, so a single Save persists them.
        /// </summary>
        private void SetTaskDataAndSave(Task task, TaskItem oTask, string category) {
            oTask.Subject = task.name;
            oTask.Body = task.notes;
            oTask.Complete = task.completed;

            // The start date is pulled back only when it is set and lies after the new due date,
            // so start never ends up after due. Example: start on day 10 and task date on day 5
            // moves the start to day 5; an unset start stays unset.
            if (oTask.StartDate > task.TaskDate && oTask.StartDate != OutlookNullDate) {
                oTask.StartDate = task.TaskDate;
            }

            oTask.DueDate = task.TaskDate;
            oTask.Ordinal = task.Ordinal;

            if (category != null) {
                oTask.Categories = category;
            }
            // A task with no date first gets DueDate set to DateTime.MinValue, which is then
            // replaced with Outlook's null date.
            if (task.TaskDate == DateTime.MinValue) {
                oTask.DueDate = OutlookNullDate;
            }
            // Temporary Google ids are not written, so the item keeps whatever id it already
            // stored.
            if (!task.HasTempGoogleId) {
                SetProperty(oTask, GoogleTaskId, task.id);
            }
            SetPropertyArray(oTask, ChildIds, task.child_id);
            SetProperty(oTask, ListIdProperty, task.ListId);
            AddToMap(task);

            // Save comes before reading EntryID because a new Outlook item gets its entry id when
            // it is first saved. The item is released through Close afterwards and must not be
            // touched after that.
            _gateway.Save(oTask);
            task.OutlookId = new OutlookId(oTask.EntryID, OTasks.StoreID);
            _gateway.Close(oTask);
        }

        /// <summary>
        /// A task whose Outlook id no longer resolves is only logged, not reported as an error.
        /// </summary>
        public void DeleteTask(Task task) {
            TaskItem oTask = GetEntityByOutlookId<TaskItem>(task.OutlookId);
            if (oTask == null) {
                Trace.WriteLine("Unable to find task for deletion: GoogleTaskId=" + task.GoogleId + ", OutlookId: " + task.OutlookId);
                return;
            }

            DeleteTask(oTask);
        }

        /// <summary>
        /// The sync properties are cleared and saved before the delete.
        /// </summary>
        public void DeleteTask(TaskItem oTask) {
            WipeCustomFields(oTask);
            oTask.Delete();
        }

        /// <summary>
        /// Names longer than Outlook's 255-character subject limit are rejected as an item-level
        /// failure, so only that item fails.
        /// </summary>
        internal void GuardNameLength(Task task) {
            if (task.name.Length > 255) {
                throw new SyncActionException(ExecutionResult.ItemFailed,
                                              "Length of task name longer than Outlook maximum length of 255 characters. Please shorten the text.");
            }
        }

        public void SetGoogleId(Task googleTask) {
            SetGoogleId(googleTask, false);
        }

        /// <summary>
        /// Writes the Google id onto the matching mail or task item and refreshes the task's
        /// OutlookId. A mail takes its store id from its parent folder, while a task takes the
        /// synced folder's store id. The list id is written only for tasks, and only when
        /// updateListId is set. An item that cannot be found is logged, and the method returns
        /// before the map is updated.
        /// </summary>
        public void SetGoogleId(Task googleTask, bool updateListId) {
            if (googleTask.IsMail) {
                MailItem mailItem = GetEntityByOutlookId<MailItem>(googleTask.OutlookId);
                if (mailItem == null) {
                    Trace.WriteLine(string.Format("Could not find mail item [{0}] when attempting to set Google Id to {1}", googleTask.GetShortIdentifier(), googleTask.id));
                    return;
                }

                if (!googleTask.HasTempGoogleId) {
                    SetProperty(mailItem, GoogleTaskId, googleTask.id);
                }

                string storeId = GetStoreIdOfMail(mailItem);
                googleTask.OutlookId = new OutlookId(mailItem.EntryID, storeId);
                _gateway.SaveAndClose(mailItem);
            } else {
                TaskItem oTask = GetEntityByOutlookId<TaskItem>(googleTask.OutlookId);
                if (oTask == null) {
                    Trace.WriteLine(string.Format("Could not find task item [{0}] when attempting to set Google Id to {1}", googleTask.GetShortIdentifier(), googleTask.id));
                    return;
                }

                Trace.WriteLine(string.Format("Updating GoogleId to {0} for task {1}", googleTask.id, googleTask.GetShortIdentifier()));
                if (!googleTask.HasTempGoogleId) {
                    SetProperty(oTask, GoogleTaskId, googleTask.id);
                }

                if (updateListId) {
                    SetProperty(oTask, ListIdProperty, googleTask.ListId);
                }

                googleTask.OutlookId = new OutlookId(oTask.EntryID, OTasks.StoreID);
                _gateway.SaveAndClose(oTask);
            }
            AddToMap(googleTask);
        }

        /// <summary>
        /// Any failure in the lookup, such as an unknown id, and any item of another type both give
        /// null, so callers only need a null check.
        /// </summary>
        public T GetEntityByOutlookId<T>(OutlookId outlookId) where T : class {
            try {
                object item = _gateway.GetItemFromId(outlookId);
                return item as T;
            }
            catch (Exception) {
                return null;
            }
        }

        public MAPIFolder GetFolderByOutlookId(OutlookId outlookId) {
            try {
                return _outlookNamespace.GetFolderFromID(outlookId.EntryId, outlookId.StoreId);
            }
            catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// Does nothing; the parameters are ignored.
        /// </summary>
        public void SetSnapshot(Task task, bool save) {
        }

        #region Get GoogleIds

        /// <summary>
        /// Returns each distinct, non-empty Google id stored on a task or mail in the synced
        /// folder. In single-list mode, ids of items outside the single list are left out.
        /// </summary>
        public List<string> GetGoogleIds() {
            var stopWatch = new TraceStopWatch();
            stopWatch.Start("GetGoogleIds()");

            var ids = new List<string>();

            foreach (object item in GetTasksEnumerator()) {
                GetGoogleIdsAddToList(ids, item);
            }

            stopWatch.Lap("GetGoogleIds() complete");
            return ids;
        }

        private void GetGoogleIdsAddToList(List<string> ids, object elem) {
            TaskItem oTask = null;
            MailItem oMail = null;
            try {
                oTask = elem as TaskItem;
            }
            catch (Exception) {
            }
            try {
                oMail = elem as MailItem;
            }
            catch (Exception) {
            }

            if (oTask == null && oMail == null) {
                return;
            }

            string categories = "";
            string googleId = "";

            if (oTask != null) {
                googleId = GetProperty(oTask, GoogleTaskId);
                categories = oTask.Categories;
            }

            if (oMail != null) {
                googleId = GetProperty(oMail, GoogleTaskId);
                categories = oMail.Categories;
            }

            string singleListname = StringUtil.GetSingleCategory(categories, _config.SingleListName);
            // With multiple lists enabled every item counts; otherwise only items whose matching
            // category equals the single list name count.
            bool inTasksList = _config.DisableMultipleLists == false || TaskList.ListNameEquals(_config.SingleListName, singleListname);

            // A repeated id is added once.
            if (string.IsNullOrEmpty(googleId) == false && ids.Contains(googleId) == false) {
                if (inTasksList) {
                    ids.Add(googleId);
                }
            }
        }

        #endregion


        #region GoogleId handling

        /** Clears synced ids of tasks outside the single synced list when multiple lists are disabled
         */

        public void ClearOutlookTaskIdsInNonSyncedLists() {
            // Applies only in single-list mode. There, tasks outside the single list lose their
            // Google id and are saved, so later syncs see them as unsynced.
            if (_config.DisableMultipleLists == false) {
                return;
            }

            foreach (object item in GetTasksEnumerator()) {
                var oTask = item as TaskItem;
                if (oTask != null) {
                    string googleId = GetProperty(oTask, GoogleTaskId);
                    string singleListName = StringUtil.GetSingleCategory(oTask.Categories, _config.SingleListName);

                    if (TaskList.ListNameEquals(_config.SingleListName, singleListName) == false && string.IsNullOrEmpty(googleId) == false) {
                        SetProperty(oTask, GoogleTaskId, null);
                        oTask.Save();
                    }
                }
            }
        }

        /** Clears all synced ids, i.e. resync all tasks as new tasks
         */
        public void WipeSyncHistory() {
            WipeSyncHistory(null);
        }

        /// <summary>
        /// A null folder wipes the synced folder. Otherwise the given folder is looked up by id,
        /// and only task items in it have their properties cleared.
        /// </summary>
        public void WipeSyncHistory(OutlookFolder folder) {
            MAPIFolder folderToWipe = null;
            if (folder != null) {
                folderToWipe = GetFolderByOutlookId(folder.OutlookId);
            }
            else {
                folderToWipe = OTasks;
            }

            foreach (object item in GetTasksEnumerator(folderToWipe)) {
                var oTask = item as TaskItem;
                if (oTask != null) {
                    WipeCustomFields(oTask);
                }
            }
        }

        #endregion


        /// <summary>
        /// An id that no longer resolves is silently ignored.
        /// </summary>
        public void WipeCustomFields(OutlookId outlookId) {
            var task = GetEntityByOutlookId<TaskItem>(outlookId);
            if (task != null) {
                WipeCustomFields(task);
            }
        }

        /// <summary>
        /// SetProperty stores null as an empty string, and GetProperty reads that back as null, so
        /// the item then looks never synced.
        /// </summary>
        private void WipeCustomFields(TaskItem taskItem) {
            SetProperty(taskItem, GoogleTaskId, null);
            SetProperty(taskItem, ChildIds, null);
            SetProperty(taskItem, ListIdProperty, null);
            taskItem.Save();
        }

        /// <summary>
        /// Opens the draft without blocking and without sending it.
        /// </summary>
        public void CreateMail(string receiver, string subject) {
            var oMail = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
            oMail.To = receiver;
            oMail.Subject = subject;
            oMail.Display(false);
        }

        /// <summary>
        /// Adds the text property and then sets its value through the indexer; a null or empty
        /// value is stored as an empty string.
        /// </summary>
        private void SetProperty(TaskItem oTask, string key, string value) {
            string safeVal = string.IsNullOrEmpty(value) ? string.Empty : value;
            oTask.UserProperties.Add(key, OlUserPropertyType.olText, false, null);
            oTask.UserProperties[key].Value = safeVal;
        }

        /// <summary>
        /// Returns the trimmed value, or null when the property is missing or only whitespace, so
        /// "" and "  " both read back as null.
        /// </summary>
        private string GetProperty(TaskItem oTask, string key) {
            UserProperty prop = oTask.UserProperties.Find(key, true);
            if (prop != null) {
                string ret = ((string)prop.Value).Trim();
                if (ret != string.Empty) {
                    return ret;
                }
            }
            return null;
        }

        private void SetProperty(MailItem mail, string key, string value) {
            string safeVal = string.IsNullOrEmpty(value) ? string.Empty : value;
            mail.UserProperties.Add(key, OlUserPropertyType.olText, false, null);
            mail.UserProperties[key].Value = safeVal;
        }

        private string GetProperty(MailItem mail, string key) {
            UserProperty prop = mail.UserProperties.Find(key, true);
            if (prop != null) {
                string ret = ((string)prop.Value).Trim();
                if (ret != string.Empty) {
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// A null array is stored as an empty string, which reads back as null. Otherwise the
        /// elements are joined with ';', so {"a","b"} is stored as "a;b" and split back into two
        /// ids.
        /// </summary>
        private void SetPropertyArray(TaskItem oTask, string propertyName, string[] values) {
            if (values == null) {
                SetProperty(oTask, propertyName, string.Empty);
                return;
            }

            string str = string.Join(";", values);
            SetProperty(oTask, propertyName, str);
        }

        /// <summary>
        /// Missing or blank values give null rather than an empty array.
        /// </summary>
        private string[] GetPropertyArray(TaskItem oTask, string propertyName) {
            string str = GetProperty(oTask, propertyName);

            if (str == null) {
                return null;
            }

            if (str == string.Empty) {
                return null;
            }

            return str.Split(';');
        }

        #region MAPIFolder
        public OutlookFolderList GetFolders() {
            var list = new OutlookFolderList();
            // Every task folder in the folder tree of each store, deleted items left out.
            MAPIFolder deletedItems = _outlookNamespace.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            Folders stores = _outlookNamespace.Folders;
            // Outlook COM collections are 1-based, hence the loop runs from 1 through Count.
            for (int i = 1; i <= stores.Count; i++) {
                GetFoldersFromTree(stores[i], deletedItems, list);
            }

            return list;
        }

        /// <summary>
        /// Walks the tree depth first and adds each folder whose default item type is task. The
        /// deleted-items folder is skipped before recursion, so its whole subtree is left out. A
        /// failure on one subfolder is logged, and the loop moves on to the next.
        /// </summary>
        protected virtual OutlookFolderList GetFoldersFromTree(MAPIFolder folder, MAPIFolder deletetItemsFolder, OutlookFolderList list) {
            if (list == null) {
                list = new OutlookFolderList();
            }
            Folders folders = folder.Folders;
            MAPIFolder eachFolder = null;
            for (int i = 1; i <= folders.Count; i++) {
                try {
                    eachFolder = folders[i];
                    if (deletetItemsFolder != null && eachFolder.EntryID == deletetItemsFolder.EntryID) {
                        continue;
                    }
                    if (eachFolder.DefaultItemType == OlItemType.olTaskItem) {
                        OutlookFolder f = ConvertFolder(eachFolder);
                        list.Add(f);
                    }
                    GetFoldersFromTree(eachFolder, deletetItemsFolder, list);
                }
                catch (Exception ex) {
                    Trace.WriteLine(string.Format("Exception while iterating outlook subfolder {0}/{1} of {2}: {3}", i, folders.Count, folder.Name, ex.Message));
                }
            }

            return list;
        }

        /// <summary>
        /// Virtual, so a subclass can supply the default folder.
        /// </summary>
        public virtual OutlookFolder GetDefaultTaskFolder() {
            return ConvertFolder(_outlookNamespace.GetDefaultFolder(OlDefaultFolders.olFolderTasks));
        }

        #endregion

        public List<Task> GetTodoList(bool onlyMailItems) {
            var stopWatch = new TraceStopWatch();
            stopWatch.Start("GetTodoList()");

            var items = new List<Task>();
            // Flagged mails of every mail folder, deleted items left out; the synced folder's
            // tasks join them unless only mails are asked for.
            MAPIFolder deletedItems = _outlookNamespace.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            Folders stores = _outlookNamespace.Folders;
            for (int i = 1; i <= stores.Count; i++) {
                AddFlaggedMails(stores[i], deletedItems, items);
            }
            // Synced-folder tasks are converted without being added to the Google id map.
            if (!onlyMailItems) {
                foreach (object item in GetTasksEnumerator()) {
                    if (item is TaskItem) {
                        items.Add(ConvertTask(item));
                    }
                }
            }

            stopWatch.Lap("GetTodoList() done - " + items.Count);
            return items;
        }

        /// <summary>
        /// Recursively turns every mail with a reminder set into a task and maps it. The
        /// deleted-items folder and its whole subtree are pruned, and subfolders are visited
        /// whatever their item type.
        /// </summary>
        private void AddFlaggedMails(MAPIFolder folder, MAPIFolder deletedItemsFolder, List<Task> items) {
            if (folder.EntryID == deletedItemsFolder.EntryID) {
                return;
            }
            if (folder.DefaultItemType == OlItemType.olMailItem) {
                foreach (object item in folder.Items) {
                    var oMail = item as MailItem;
                    if (oMail != null && oMail.ReminderSet) {
                        Task task = ConvertMail(oMail, folder.StoreID);
                        AddToMap(task);
                        items.Add(task);
                    }
                }
            }
            Folders folders = folder.Folders;
            for (int i = 1; i <= folders.Count; i++) {
                AddFlaggedMails(folders[i], deletedItemsFolder, items);
            }
        }

        /// <summary>
        /// The store id comes from the mail's parent folder. The parent COM object is released in
        /// both cases, and a parent that is not a folder leads to an exception.
        /// </summary>
        private string GetStoreIdOfMail(MailItem oMail) {
            var parentObj = oMail.Parent;
            String storeId = null;

            if (parentObj is MAPIFolder) {
                var folder = (MAPIFolder)parentObj;
                storeId = folder.StoreID;
            }

            if (parentObj != null) {
                if (Marshal.IsComObject(parentObj)) Marshal.ReleaseComObject(parentObj);
            }

            if (storeId != null) {
                return storeId;
            }

            throw new TorsaRioException("Could not find store ID of mail with subject " + oMail.Subject);
        }

        /// <summary>
        /// Only Google ids already mapped by this instance count, through reads, inserts, updates
        /// or SetGoogleId.
        /// </summary>
        public bool ExistsItemWithGoogleId(string googleId) {
            return _map.ContainsKey(googleId);
        }

        /// <summary>
        /// The mail is found through the map rather than the task's OutlookId, so unmapped ids are
        /// ignored. Its reminder is turned off and its Google id is cleared before saving.
        /// </summary>
        public void RemoveMailFlag(Task task) {
            if (!_map.ContainsKey(task.id)) {
                return;
            }
            OutlookId outlookId = _map[task.id];

            MailItem oMail = GetEntityByOutlookId<MailItem>(outlookId);
            if (oMail == null) {
                Trace.WriteLine("RemoveMailFlag: Could not find item with outlook-Id" + outlookId);
                return;
            }

            oMail.ReminderSet = false;
            SetProperty(oMail, GoogleTaskId, null);
            _gateway.SaveAndClose(oMail);
        }

        /// <summary>
        /// Counts the task items in the folder that carry a non-empty Google id; an unresolvable
        /// folder counts 0.
        /// </summary>
        internal int GetSyncedTaskCount(OutlookFolder outlookFolder) {
            MAPIFolder folder = GetFolderByOutlookId(outlookFolder.OutlookId);
            if (folder == null) {
                return 0;
            }

            int taskCount = 0;
            foreach (object item in folder.Items) {
                var oTask = item as TaskItem;
                if (oTask != null) {
                    string brademexId = GetProperty(oTask, GoogleTaskId);
                    if (string.IsNullOrEmpty(brademexId) == false) {
                        taskCount++;
                    }
                }
            }

            return taskCount;
        }

        /// <summary>
        /// Uses the same Google id filter as GetSyncedTaskCount but returns converted tasks; an
        /// unresolvable folder gives an empty list.
        /// </summary>
        public List<Task> GetSyncedTasks(OutlookFolder outlookFolder) {
            MAPIFolder folder = GetFolderByOutlookId(outlookFolder.OutlookId);
            if (folder == null) {
                return new List<Task>();
            }

            var syncedTasks = new List<Task>();
            foreach (object item in folder.Items) {
                var oTask = item as TaskItem;
                if (oTask != null) {
                    string brademexId = GetProperty(oTask, GoogleTaskId);
                    if (string.IsNullOrEmpty(brademexId) == false) {
                        Task task = ConvertTask(oTask);
                        syncedTasks.Add(task);
                    }
                }
            }

            return syncedTasks;
        }

        /// <summary>
        /// A missing destination folder or a missing task throws before anything is moved.
        /// </summary>
        public void MoveTask(Task task, OutlookFolder destFolder) {
            MAPIFolder outFolder = GetFolderByOutlookId(destFolder.OutlookId);
            if (outFolder == null) {
                throw new TorsaRioException(string.Format("Could not find folder {0} in Outlook", destFolder));
            }

            TaskItem oTask = GetEntityByOutlookId<TaskItem>(task.OutlookId);
            if (oTask == null) {
                throw new TorsaRioException(string.Format("Could not find task '{0}' when attempting to move to folder {1}", task.name, destFolder.Name));
            }
            oTask.Move(outFolder);
        }

        /// <summary>
        /// Returns null when the id does not resolve to a task item.
        /// </summary>
        public Task GetTask(OutlookId id) {
            TaskItem oTask = GetEntityByOutlookId<TaskItem>(id);
            if (oTask == null) {
                return null;
            }

            Task task = ConvertTask(oTask);
            return task;
        }

        /// <summary>
        /// The mail's due date is its task due date, and its body becomes the notes only when
        /// mail bodies are synced.
        /// </summary>
        private Task ConvertMail(MailItem oMail, string storeId) {
            var task = new Task();
            task.IsMail = true;
            // Null when the mail has no stored Google id, since GetProperty turns a blank value
            // into null.
            task.id = GetProperty(oMail, GoogleTaskId);
            task.OutlookId = new OutlookId(oMail.EntryID, storeId);
            task.name = oMail.Subject ?? string.Empty;
            task.notes = _config.SyncMailBody ? oMail.Body ?? string.Empty : string.Empty;
            task.TaskDate = oMail.TaskDueDate;
            task.LastModified = oMail.LastModificationTime;
            task.CreatedAt = oMail.CreationTime;
            task.SetMailId(oMail.ReceivedTime, oMail.SenderEmailAddress, task.name);
            return task;
        }

        /// <summary>
        /// Casts directly, so passing anything other than a TaskItem throws InvalidCastException.
        /// </summary>
        public Task ConvertTask(object oTask) {
            return ConvertTask((TaskItem)oTask);
        }

        private Task ConvertTask(TaskItem oTask) {
            var task = new Task();
            task.id = GetProperty(oTask, GoogleTaskId);
            // The store id always comes from the synced folder, and the folder descriptor set
            // below is always the synced folder's.
            task.OutlookId = new OutlookId(oTask.EntryID, OTasks.StoreID);

            task.Ordinal = oTask.Ordinal;
            task.name = oTask.Subject;
            task.notes = oTask.Body;
            task.completed = oTask.Complete;

            task.LastModified = oTask.LastModificationTime;
            task.CreatedAt = oTask.CreationTime;
            task.TaskDate = oTask.DueDate;
            task.IsRecurring = oTask.IsRecurring;
            // An item that has unsaved changes in Outlook is flagged as dirty.
            task.IsDirtyInOutlook = !oTask.Saved;

            task.OutlookFolder = _currentOutlookFolder;

            if (task.name == null) {
                task.name = string.Empty;
            }
            if (task.notes == null) {
                task.notes = string.Empty;
            }

            // Child ids and list id read back as null when they were never stored or were wiped.
            task.child_id = GetPropertyArray(oTask, ChildIds);
            task.ListId = GetProperty(oTask, ListIdProperty);
            return task;
        }

        /// <summary>
        /// Captures the name, the store display name, and the entry and store ids used later to
        /// find the folder again.
        /// </summary>
        private OutlookFolder ConvertFolder(MAPIFolder oFolder) {
            return new OutlookFolder() { Name = oFolder.Name, StoreName = oFolder.Store.DisplayName, OutlookId = new OutlookId() { StoreId = oFolder.StoreID, EntryId = oFolder.EntryID } };
        }

        /// <summary>
        /// Summarises the single-list settings for tracing.
        /// </summary>
        public override string ToString() {
            return "DisableMultiple: " + _config.DisableMultipleLists + " SingleListName: " + _config.SingleListName;
        }

        internal string GetVersionString() {
            // Returns the version string reported by the Outlook application object.
            return _outlook.Version;
        }


        // ReSharper disable RedundantNameQualifier
        public class OutlookGateway {
            private NameSpace _namespace;

            /// <summary>
            /// Must be called before GetItemFromId is used; the outer constructor does this.
            /// </summary>
            public void SetNamespace(NameSpace oNamespace) {
                _namespace = oNamespace;
            }

            /// <summary>
            /// Members are virtual so a subclass can replace real COM saves and lookups.
            /// </summary>
            public virtual void Save(TaskItem task) {
                task.Save();
            }

            /// <summary>
            /// Releases the COM wrapper without saving; the item must not be used afterwards.
            /// </summary>
            public virtual void Close(TaskItem task) {
                if (Marshal.IsComObject(task)) Marshal.ReleaseComObject(task);
            }

            public virtual void SaveAndClose(TaskItem task) {
                task.Save();
                if (Marshal.IsComObject(task)) Marshal.ReleaseComObject(task);
            }

            public virtual void SaveAndClose(MailItem mail) {
                mail.Save();
                if (Marshal.IsComObject(mail)) Marshal.ReleaseComObject(mail);
            }

            /// <summary>
            /// Throws when the id does not resolve; GetEntityByOutlookId catches this and returns
            /// null.
            /// </summary>
            public virtual object GetItemFromId(OutlookId outlookId) {
                return _namespace.GetItemFromID(outlookId.EntryId, outlookId.StoreId);
            }
        }

        // ReSharper restore RedundantNameQualifier
    }
}
