/*
 * Maps tasks in the device's Pocket Outlook store to and from the business Task type. Sync data
 * lives in custom string properties on each Outlook task: the Google id, list id, ordinal, child
 * ids, a JSON snapshot of the last written task and a UTC last-modified stamp. GetOutlookTasks
 * walks the whole store and converts each task with ConvertTask. It groups the tasks into lists by
 * first category, fills the Google-id cache used by the Cached lookups, and re-stamps tasks whose
 * stamp failed to parse. Writes go through SetTaskDataAndSave or InsertOrUpdateTask_, which copy
 * the fields, store the snapshot and stamp, then save the item. Mail and folder operations throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsMobile.PocketOutlook;
using Business.Entities;
using System.Globalization;
using Business.Logic;
using Task = Microsoft.WindowsMobile.PocketOutlook.Task;

namespace TorsaRio.Entities
{
    public class MobileOutlookApi : IOutlookApi
    {
        /// <summary>
        /// Names of the custom properties kept on each Outlook task. Reads and writes must use
        /// these exact strings, so renaming one leaves values already stored on existing tasks
        /// unread.
        /// </summary>
        private static string GoogleTaskId = "GoogleTaskId";
        private static string TaskSnapshot = "TaskSnapshot";
        private static string LastModfied  = "LastModfied";
        private static string OrdinalProperty = "Ordinal";
        private static string ListIdProperty = "ListId";
        private static string ChildIds = "ChildIds";

        private OutlookSession _outlook;
        /// <summary>
        /// Cache from Google id to Outlook task, built only by GetOutlookTasks.
        /// GetItemByCachedGoogleId throws while it is still null.
        /// </summary>
        private Dictionary<string, Microsoft.WindowsMobile.PocketOutlook.Task> _googleIdTaskMap;

        /// <summary>
        /// Tasks whose stored stamp could not be parsed during the current GetOutlookTasks pass.
        /// FixCorruptedTasks re-stamps them and empties the list.
        /// </summary>
        private List<Business.Entities.Task> CorruptedTasks = new List<Business.Entities.Task>();

        /// <summary>
        /// Parse errors are appended here, each followed by a newline; nothing in this class clears
        /// it.
        /// </summary>
        public string ErrorLog;
        private const string DateFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// Second format accepted on read, for stamps whose time parts are separated by dots
        /// instead of colons; TouchNoUpdate writes stamps only with DateFormat.
        /// </summary>
        private const string DateFormatFallback = "dd.MM.yyyy HH.mm.ss";
        
        /// <summary>
        /// Due date written in place of a missing date, that is when TaskDate equals
        /// DateTime.MinValue.
        /// </summary>
        private DateTime OutlookNullDate = new DateTime(4501,1,1);

        public MobileOutlookApi()
        {
            _outlook = new OutlookSession();
        }

        public OutlookSession GetSession()
        {
            return _outlook;
         }

        public void SetGoogleId(Business.Entities.Task googleTask)
        {
            SetGoogleId(googleTask, false);
        }

        /// <summary>
        /// Writes the Google id, and the list id when asked, then saves the item at once. A task
        /// whose id is null is left unchanged and is not saved.
        /// </summary>
        public void SetGoogleId(Business.Entities.Task googleTask, bool updateListId)
        {
            if (googleTask.id == null) return;
            var task = ((Task)googleTask.OutlookTask);
            SetProperty(task, GoogleTaskId, googleTask.id);
            if (updateListId)
            {
                SetProperty(task, ListIdProperty, googleTask.ListId);
            }
            task.Update();
        }

        /// <summary>
        /// LastModified comes from the stored stamp when it parses. When the stamp is missing or
        /// unparsable, it falls back to the snapshot's value, and an unparsable stamp also queues
        /// the task in CorruptedTasks. In every case, a snapshot that differs from the current data
        /// can still move LastModified to now.
        /// </summary>
        public Business.Entities.Task ConvertTask(object _oTask)
        {
            var task = (Task)_oTask;
            var gTask = new Business.Entities.Task();
            gTask.name = task.Subject;
            gTask.notes = task.Body;
            gTask.TaskDate = task.DueDate;
            gTask.completed = task.Complete;
            gTask.OutlookId = new OutlookId(task.ItemId.ToString(), null);
            gTask.OutlookTask = _oTask;

            string googleId = GetProperty(task, GoogleTaskId);
            // An empty stored id, as left by WipeCustomFields, leaves gTask.id unset.
            if (!String.IsNullOrEmpty(googleId))
            {
                gTask.id = googleId;
            }

            gTask.Ordinal = GetPropertyInt(task, OrdinalProperty);
            gTask.child_id = GetPropertyArray(task, ChildIds);
            gTask.ListId = GetProperty(task, ListIdProperty);

            string lastModString = GetProperty(task, LastModfied);
            // An empty stamp counts as present: it fails both formats, so the task is handled as
            // corrupted.
            if (lastModString != null)
            {
                bool setTaskDate = SetTaskDateFromString(gTask, lastModString);
                SetModifiedFromSnapshot(gTask, !setTaskDate);
                if (!setTaskDate)
                {
                    CorruptedTasks.Add(gTask);
                }
            }
            else
            {
                SetModifiedFromSnapshot(gTask, true);
            }
            return gTask;
        }

        /// <summary>
        /// The parsed value has no kind, so ToLocalTime treats it as UTC. Example: a stored
        /// 14:00:00 read in a UTC+2 zone becomes 16:00:00 local.
        /// </summary>
        private bool SetTaskDateFromString(Business.Entities.Task gTask, string lastModString)
        {
            try
            {
                var utcLastMod = DateTime.ParseExact(lastModString, DateFormat, new DateTimeFormatInfo());
                gTask.LastModified = utcLastMod.ToLocalTime();
                return true;
            }
            catch(FormatException)
            {
                // Only a FormatException from the first parse leads to the fallback format; any
                // other exception goes to the caller.
                try
                {
                    var utcLastMod = DateTime.ParseExact(lastModString, DateFormatFallback, new DateTimeFormatInfo());
                    gTask.LastModified = utcLastMod.ToLocalTime();
                    return true;
                }
                catch (FormatException)
                {
                    ErrorLog += "ParseError: [" + lastModString + "] in format dd.MM.yyyy HH:mm:ss" + Environment.NewLine;
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads a ';'-separated list, so "a;b" gives ["a","b"]. A missing or empty value gives
        /// null, which means an empty array written by SetPropertyArray reads back as null.
        /// </summary>
        private string[] GetPropertyArray(Task oTask, string propertyName)
        {
            string prop = GetProperty(oTask, propertyName);
            if (prop == null ) return null;
            if (prop == string.Empty) return null;
            return prop.Split(';');
        }

        public void Touch(Business.Entities.Task gTask)
        {
            Touch(gTask, DateTime.Now);
        }

        /// <summary>
        /// Stamps the task with timeStamp and saves the Outlook item in one step.
        /// </summary>
        public void Touch(Business.Entities.Task gTask, DateTime timeStamp)
        {
            var task = TouchNoUpdate(gTask, timeStamp);
            task.Update();
        }

        /// <summary>
        /// Sets both the stamp property and gTask.LastModified but leaves saving to the caller, so
        /// writers can save it together with their other changes in one Update.
        /// </summary>
        private Task TouchNoUpdate(Business.Entities.Task gTask, DateTime timeStamp)
        {
            var task = (Task)gTask.OutlookTask;                     
            // LastModified keeps the instant, so the UTC value reads back as local time, as
            // ConvertTask gives it. The stamp is written invariant, as SetTaskDateFromString reads it.
            var utcNow = timeStamp.ToUniversalTime();
            string lastModString = utcNow.ToString(DateFormat, new DateTimeFormatInfo());
            gTask.LastModified = utcNow;
            SetProperty(task, LastModfied, lastModString);            
            return task;
        }

        /// <summary>
        /// With setFromGoogleTask, LastModified is taken from the snapshot. A snapshot whose data
        /// differs from the current task shows an edit made on the device since the last write, and
        /// when Outlook wins conflicts that edit is dated now. With no snapshot, nothing changes.
        /// </summary>
        private void SetModifiedFromSnapshot(Business.Entities.Task gTask, bool setFromGoogleTask)
        {            
            var task = (Task)gTask.OutlookTask;
            string snapShotString = GetProperty(task, TaskSnapshot);
            if (!String.IsNullOrEmpty(snapShotString))
            {                
                var gSnapshot = Business.Context.JsonApi.Deserialize<Business.Entities.Task>(snapShotString);
                if (setFromGoogleTask)
                {
                    gTask.LastModified = gSnapshot.LastModified;
                }
                bool isModified = !gTask.DataEquals(gSnapshot);
                if (isModified)
                {
                    if (MobileContext.Config.OutlookWinsSyncConflict)
                    {
                        gTask.LastModified = DateTime.Now;
                    }
                }
            }
        }


        /// <summary>
        /// Creates an empty Outlook item and fills it through UpdateTask. Since OutlookTask is
        /// already set, no lookup by Google id takes place.
        /// </summary>
        public void InsertTask(Business.Entities.Task task, string category)
        {
            task.OutlookTask = _outlook.Tasks.Items.AddNew();
            if (task.OutlookTask == null)
            {
                throw new Exception("Error creating new outlook task '" + task.name + "'");
            }
            UpdateTask(task, category, false);
        }



        public void UpdateTask(Business.Entities.Task task, string category)
        {
            UpdateTask(task, category, false);
        }

        public void UpdateTask(Business.Entities.Task task, string category, bool updateTimestamp)
        {
            // A task with no Outlook item yet is found by scanning the whole store for its Google
            // id, and an ArgumentException follows when no item matches.
            if (task.OutlookTask == null)
            {
                task.OutlookTask = GetItemByGoogleId(task.id);
                if (task.OutlookTask == null)
                {
                    throw new ArgumentException("Attempt to update a non-existing Outlook task from Google: {" + task + "}");                    
                }
            }
            SetTaskDataAndSave(task, category, updateTimestamp);
        }

        public void InsertOrUpdateTask_(Business.Entities.Task task, string category)
        {
            InsertOrUpdateTask_(task, category, false);            
        }

        /// <summary>
        /// Order matters here. SetGoogleId saves the item once on its own. The snapshot is
        /// serialized before TouchNoUpdate runs, so it holds the LastModified from before this
        /// write, and ConvertTask later compares the task's data against it to spot edits.
        /// </summary>
        public void SetTaskDataAndSave(Business.Entities.Task task, string category, bool updateTimestamp)
        {
            Task outlookTask = (Task)task.OutlookTask;

            if (outlookTask == null)
            {
                throw new ArgumentException("Empty task item");
            }
            outlookTask.Subject = task.name;
            outlookTask.Body = task.notes;
            outlookTask.Complete = task.completed;

            if (task.TaskDate != DateTime.MinValue)
            {
                outlookTask.DueDate = task.TaskDate;
            }
            else
            {
                outlookTask.DueDate = OutlookNullDate;
            }
            // A null category leaves the item's categories as they are. Commas and semicolons in
            // the name are encoded so the whole name stays one category, and GetFirstCategory
            // reverses this: "Home, Work" is stored as "Home¤¤ Work".
            if (category != null)
            {
                outlookTask.Categories = category.Replace(",", "¤¤").Replace(";", "~~");
            }

            SetGoogleId(task);                        
            SetSnapshot(task, false);
            SetProperty(outlookTask, OrdinalProperty, task.Ordinal.ToString());
            SetPropertyArray(outlookTask, ChildIds, task.child_id);
            SetProperty(outlookTask, ListIdProperty, task.ListId);
            TouchNoUpdate(task, DateTime.Now); // set TouchDate
            outlookTask.Update();
        }

        /// <summary>
        /// Copies the same fields as SetTaskDataAndSave, but a task whose Google id matches no item
        /// is inserted as a new item instead of rejected.
        /// </summary>
        private void InsertOrUpdateTask_(Business.Entities.Task task, string category, bool updateTimestamp)
        {
            if (task.OutlookTask == null)
            {
                task.OutlookTask = GetItemByGoogleId(task.id);
            }
            // get by google id, else insert
            if (task.OutlookTask == null)
            {
                task.OutlookTask = _outlook.Tasks.Items.AddNew();
            } 
            Task outlookTask = (Task)task.OutlookTask;
            if (outlookTask == null)
            {
                throw new Exception("Error creating new outlook task '" + task.name + "'");
            }            
            outlookTask.Subject = task.name;
            outlookTask.Body = task.notes;
            outlookTask.Complete = task.completed;

            if (task.TaskDate != DateTime.MinValue)
            {
                outlookTask.DueDate = task.TaskDate;
            }
            else
            {
                outlookTask.DueDate = OutlookNullDate;
            }
            if (category != null)
            {
                outlookTask.Categories = category.Replace(",", "¤¤").Replace(";", "~~");
            }

            SetGoogleId(task);            
            SetSnapshot(task, false);            
            SetProperty(outlookTask, OrdinalProperty, task.Ordinal.ToString());
            SetPropertyArray(outlookTask, ChildIds, task.child_id);
            SetProperty(outlookTask, ListIdProperty, task.ListId);
            TouchNoUpdate(task, DateTime.Now); // set TouchDate
            outlookTask.Update();
        }

        /// <summary>
        /// A null array is stored as an empty string; otherwise the values are joined with ';' to
        /// match GetPropertyArray.
        /// </summary>
        private void SetPropertyArray(Task oTask, string propertyName, string[] values)
        {
            if (values == null)
            {
                SetProperty(oTask, propertyName, string.Empty);
                return;
            }
            string value = string.Join(";", values);
            SetProperty(oTask, propertyName, value);
        }

        /// <summary>
        /// Stores the whole task as JSON, and this stored copy is what SetModifiedFromSnapshot
        /// compares against later. With save false, the caller must call Update.
        /// </summary>
        public void SetSnapshot(Business.Entities.Task task, bool save)
        {
            Task outlookTask = (Task)task.OutlookTask;
            var serTask = Business.Context.JsonApi.Serialize(task);
            SetProperty(outlookTask, TaskSnapshot, serTask);
            if (save) outlookTask.Update();
        }

        /// <summary>
        /// Gives null when the property is absent or does not hold a string.
        /// </summary>
        private string GetProperty(Task task, string propertyName)
        {
            string result = null;
            if (task.Properties.Contains(propertyName))
            {
                result = task.Properties[propertyName] as string;
            }
            return result;
        }


        /// <summary>
        /// Gives 0 when the property is missing; otherwise it gives whatever StringUtil.TryParseInt
        /// leaves in result, which starts at 0.
        /// </summary>
        private int GetPropertyInt(Task task, string propertyName)
        {
            int result = 0;
            string value = GetProperty(task, propertyName);
            if (value != null)
            {
                StringUtil.TryParseInt(value, ref result);
            }
            return result;
        }

        /// <summary>
        /// A property must be added to the item before it can be assigned; a null value is stored
        /// as an empty string.
        /// </summary>
        private void SetProperty(Task task, string propertyName, string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            if (!task.Properties.Contains(propertyName))
            {
                task.Properties.Add(propertyName);
            }
            task.Properties[propertyName] = value;
        }



        public void DeleteTask(object oTask)
        {
            Task task = (Task)oTask;
            task.Delete();
        }

        /// <summary>
        /// Finds the item by a full scan of the store, unlike SetOrdinalByCachedGoogleId, and
        /// throws ArgumentException when no item has the id.
        /// </summary>
        public void SetOrdinalByGoogleId(string googleId, int ordinal, string[] child_id)
        {
            Task task = GetItemByGoogleId(googleId);
            if (task == null)
            {
                throw new ArgumentException("Could not find taskItem with id " + googleId);
            }
            SetProperty(task, OrdinalProperty, ordinal.ToString());
            SetPropertyArray(task, ChildIds, child_id);
            task.Update();
        }

        /// <summary>
        /// Relies on the cache from the last GetOutlookTasks, so an item added after that pass is
        /// not found and causes the ArgumentException.
        /// </summary>
        public void SetOrdinalByCachedGoogleId(string googleId, int ordinal, string[] child_id)
        {
            Task task = GetItemByCachedGoogleId(googleId);
            if (task == null)
            {
                throw new ArgumentException("Could not find taskItem with id " + googleId);
            }
            SetProperty(task, OrdinalProperty, ordinal.ToString());
            SetPropertyArray(task, ChildIds, child_id);
            task.Update();
        }

        /// <summary>
        /// Throws until GetOutlookTasks has run; after that, an unknown id gives null.
        /// </summary>
        private Task GetItemByCachedGoogleId(string googleId)
        {
            if (_googleIdTaskMap == null)
            {
                throw new ArgumentException("Google Id to outlook task cache not initialized");
            }
            Task result = null;
            _googleIdTaskMap.TryGetValue(googleId, out result);
            return result;
        }

        /// <summary>
        /// Starts a fresh pass by resetting the corrupted list and the id cache. A list created
        /// here takes its first task's ListId, or hands its own id to a task that has none. A list
        /// still lacking a Google id adopts the ListId of a later task. Bad stamps are fixed only
        /// after PostProcess.
        /// </summary>
        public Business.Entities.TasksRoot GetOutlookTasks()
        {
            CorruptedTasks = new List<Business.Entities.Task>();
            var tasksRoot = new Business.Entities.TasksRoot();
            _googleIdTaskMap = new Dictionary<string, Microsoft.WindowsMobile.PocketOutlook.Task>();
            foreach (Task task in _outlook.Tasks.Items)
            {
                var gTask = ConvertTask(task);
                // When two tasks share a Google id, the one met later stays in the cache.
                if( gTask.GoogleId != null )
                {
                    _googleIdTaskMap[gTask.GoogleId] = task;
                }
                string listName = GetFirstCategory(task.Categories);

                var taskList = tasksRoot.GetListByName(listName);
                if (taskList == null)
                {
                    taskList = new Business.Entities.TaskList(listName);
                    if (!string.IsNullOrEmpty(gTask.ListId))
                    {
                        taskList.id = gTask.ListId;
                    }
                    else
                    {
                        gTask.ListId = taskList.id;
                    }
                    tasksRoot.lists.Add(taskList);
                }
                taskList.AddTask(gTask);
                if (!taskList.HasGoogleId)
                {
                    if (!string.IsNullOrEmpty(gTask.ListId))
                    {
                        taskList.SetNewId(gTask.ListId);
                    }
                }
            }
            tasksRoot.PostProcess();
            FixCorruptedTasks();
            return tasksRoot;
        }

        /// <summary>
        /// Stamps each queued task with one day after DateTime.MinValue and saves it. This replaces
        /// the unreadable stamp and makes these tasks older than any task stamped by Touch with a
        /// current time.
        /// </summary>
        private void FixCorruptedTasks()
        {
            foreach (var corruptedTask in CorruptedTasks)
            {
                Touch(corruptedTask, DateTime.MinValue.AddDays(1));
            }
            CorruptedTasks.Clear();
        }

        /// <summary>
        /// Takes the text before the first comma, then decodes the ¤¤ and ~~ escapes. Example:
        /// "Home¤¤ Work,Errands" gives "Home, Work".
        /// </summary>
        private string GetFirstCategory(string p)
        {
            string[] result = p.Split(new Char[]{','});
            return result[0].Replace("¤¤", ",").Replace("~~", ";").Trim();
        }

        public bool ExistsGoogleTask(string googleId)
        {
            var task = GetItemByGoogleId(googleId);
            return (task != null);            
        }

        public Business.Entities.Task GetGoogleTask(string googleId)
        {
            var task = GetItemByGoogleId(googleId);
            if (task == null) return null;
            return ConvertTask(task);
        }

        /// <summary>
        /// Collects the distinct non-empty Google ids in store order; the Contains check keeps
        /// duplicates out.
        /// </summary>
        public List<string> GetGoogleIds()
        {
            var ids = new List<string>();
            foreach (Task task in _outlook.Tasks.Items)
            {
                string googleId = GetProperty(task, GoogleTaskId);
                if (!string.IsNullOrEmpty(googleId) && !ids.Contains(googleId))
                {
                    ids.Add(googleId);
                }
            }
            return ids;
        }

        /// <summary>
        /// Scans the whole store without stopping early, so when several items share an id the last
        /// one wins. Gives null when none match.
        /// </summary>
        public Task GetItemByGoogleId(string googleId)
        {
            Task matchingTask = null;
            foreach (Microsoft.WindowsMobile.PocketOutlook.Task task in _outlook.Tasks.Items)
            {
                if (task.Properties.Contains(GoogleTaskId))
                {
                    string value = (string)task.Properties[GoogleTaskId];
                    if (value == googleId)
                    {
                        matchingTask = task;
                    }
                }
            }
            return matchingTask;
        }

        public void ClearOutlookTaskIdsInNonSyncedLists()
        {

        }

        public void DeleteTask(Business.Entities.Task task)
        {
            DeleteTask(task.OutlookTask);
        }

        public bool ExistsItemWithGoogleId(string id)
        {
            return ExistsGoogleTask(id);
        }

        /// <summary>
        /// The device has one task store, so every task is always fetched.
        /// </summary>
        public Business.Entities.TasksRoot GetOutlookTasks(bool forceGetAll)
        {
            return GetOutlookTasks();
        }

        /// <summary>
        /// Gives null when no item has the given entry id.
        /// </summary>
        public Business.Entities.Task GetTask(OutlookId outlookId)
        {
            var task = GetItem(outlookId);
            return task == null ? null : ConvertTask(task);
        }

        /// <summary>
        /// Sets each custom property to an empty string rather than removing it, then saves. On the
        /// next read the item looks unsynced, except that its empty stamp fails to parse.
        /// </summary>
        public void WipeCustomFields(OutlookId outlookId)
        {
            var task = GetItem(outlookId);
            foreach (var name in new[] { GoogleTaskId, TaskSnapshot, LastModfied, OrdinalProperty, ListIdProperty, ChildIds })
            {
                SetProperty(task, name, null);
            }
            task.Update();
        }

        /// <summary>
        /// Matches on the string form of the item id, which is the same form ConvertTask stores in
        /// OutlookId.
        /// </summary>
        private Task GetItem(OutlookId outlookId)
        {
            foreach (Task task in _outlook.Tasks.Items)
            {
                if (task.ItemId.ToString() == outlookId.EntryId)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// The device has no mail, so its to-do list is empty.
        /// </summary>
        public List<Business.Entities.Task> GetTodoList(bool onlyMailItems)
        {
            return new List<Business.Entities.Task>();
        }

        public void UpdateMail(Business.Entities.Task oMail)
        {
            throw new NotSupportedException("The device has no mail");
        }

        public void RemoveMailFlag(Business.Entities.Task task)
        {
            throw new NotSupportedException("The device has no mail");
        }

        public List<Business.Entities.Task> GetSyncedTasks(Business.Entities.Config.OutlookFolder outlookFolder)
        {
            throw new NotSupportedException("The device has one task folder");
        }

        public void MoveTask(Business.Entities.Task task, Business.Entities.Config.OutlookFolder destFolder)
        {
            throw new NotSupportedException("The device has one task folder");
        }

    }
}
