/*
 * Talks to Google Tasks through the official Tasks v1 client, overriding the GoogleApi operations
 * so each sends its own request at once instead of joining a transaction. GetAllLists pages
 * through the task lists and then through each list's tasks, retrying failed fetches, and converts
 * them with TaskConverter into a TasksRoot. Creates and moves write the server-assigned id back
 * into the local entity, and most responses pass their error field to ProcessError, which throws.
 * The TasksService is built from Context.OauthAuthenticator in CredentialsChanged, which has to
 * run again whenever those credentials change.
 */
using System;
using System.Collections.Generic;

using Google.Apis.Tasks.v1;
using Google.Apis.Authentication.OAuth2;
using System.Diagnostics;
using Business.Entities;
using Business.Entities.Actions;
using System.Windows;
using Google.Apis.Tasks.v1.Data;
using Google.Apis.Authentication;
using TaskList = Business.Entities.TaskList;

namespace Business.Logic
{
    public class GoogleOfficialApi : GoogleApi
    {
        #region Constants

        /// <summary>
        /// Page sizes for list and task fetches; the client takes MaxResults as a string, so they
        /// are converted with ToString.
        /// </summary>
        const int ListsPerRequest = 20;
        const int TasksPerRequest = 100;

        #endregion

        #region Instance members

        TasksService _service;

        List<SyncAction> _queue;

        bool _useParallell = false;

        int _maxThreadCount = 1;

        bool _syncClearedCompleted = false;

        #endregion

        public GoogleOfficialApi(bool useParallell, int maxThreadCount, bool syncClearedCompleted)
        {
            _useParallell = useParallell;
            _syncClearedCompleted = syncClearedCompleted;
            _maxThreadCount = maxThreadCount;
            // Builds the service right away, so the instance can make requests as soon as it is
            // constructed.
            CredentialsChanged();
        }

        /// <summary>
        /// Replaces the service with one built from the current authenticator and starts an empty
        /// action queue; requests made before this call keep the old credentials.
        /// </summary>
        public void CredentialsChanged()
        {
            _service = new TasksService(Context.OauthAuthenticator);
            _queue = new List<SyncAction>();
        }

        /// <summary>
        /// Collects every task of one list by following page tokens. For example, 250 tasks take
        /// three fetches of 100, 100 and 50, and the third has no next token. A page with no items
        /// ends the loop early and returns what was gathered so far.
        /// </summary>
        private List<Google.Apis.Tasks.v1.Data.Task> GetApiTaskList(string listId, int maxAttempts)
        {
            TasksResource.ListRequest request = _service.Tasks.List(listId);
            request.ShowHidden = _syncClearedCompleted; //Completed tasks (including deleted) are hidden by default => fetch completed and deleted

            List<Google.Apis.Tasks.v1.Data.Task> result = new List<Google.Apis.Tasks.v1.Data.Task>();
            request.MaxResults = TasksPerRequest.ToString();
            string nextToken = string.Empty;
            do
            {
                Tasks tasks;
                tasks = TryGetPartialList(request, maxAttempts);
                if (tasks == null || tasks.Items == null) //list is empty?)
                    return result;


                foreach (Google.Apis.Tasks.v1.Data.Task task in tasks.Items)
                    result.Add(task);

                nextToken = tasks.NextPageToken;
                // The same request object is reused, so setting its token is what moves the next
                // fetch on to the following page.
                request.PageToken = nextToken;
            } while ( !string.IsNullOrEmpty(nextToken) );

            return result;
        }

        /// <summary>
        /// Tries the fetch up to maxAttempts times and returns the first success; if all fail, the
        /// last exception is thrown. maxAttempts must be at least 1 for a fetch to happen.
        /// </summary>
        private Tasks TryGetPartialList(TasksResource.ListRequest request, int maxAttempts)
        {
            Exception exception = null;
            for (int i = 0; i < maxAttempts; i++)
            {
                try
                {
                    var result = request.Fetch();
                    return result;
                }
                catch (Exception e)
                {
                    exception = e;
                    Trace.WriteLine("GetTaskList attempt " + i + " Exception: " + exception.Message);
                }
            }
            throw exception;
        }

        /// <summary>
        /// Fetches all task lists, 20 per page. The retry wraps the whole paging loop, so a failure
        /// on a later page starts over from the first page with a fresh request and an empty
        /// result.
        /// </summary>
        private TaskLists GetListOfLists(int maxAttempts)
        {
            Exception e = null;
            for (int i = 0; i < maxAttempts; i++)
            {
                try
                {
                    var request = _service.Tasklists.List();
                    request.MaxResults = ListsPerRequest.ToString();
                    var result = new Google.Apis.Tasks.v1.Data.TaskLists();
                    result.Items = new List<Google.Apis.Tasks.v1.Data.TaskList>();
                    do
                    {
                        var lists = request.Fetch();
                        request.PageToken = lists.NextPageToken;
                        foreach (var list in lists.Items)
                        {
                            result.Items.Add(list);
                        }

                    } while (!String.IsNullOrEmpty(request.PageToken));

                    return result;
                }
                catch (Exception ee)
                {
                    e = ee;
                    Trace.WriteLine("GetListOfLists Exception: " + e.Message);
                }
            }
            throw e;
        }

        /// <summary>
        /// Each list is fetched only if forceGetAll is set, multiple lists are allowed, or its
        /// title matches SingleListName; skipped lists are absent from the result but still advance
        /// the progress. Both the list of lists and each list's tasks get 5 attempts.
        /// PostProcessNew runs once, after all lists are added.
        /// </summary>
        public override TasksRoot GetAllLists(bool forceGetAll)
        {
            TraceStopWatch trace = new TraceStopWatch();
            trace.Start("Google Official API GetAllLists start");

            TasksRoot result = new TasksRoot();


            var lists = GetListOfLists(5);

            // Adds one minor step per list; each list advances it, whether the filter below
            // fetches it or skips it.
            ProgressIndicator.AddToStepCount(lists.Items.Count);

            int listCount = 0;
            foreach (var list in lists.Items)
            {
                listCount++;
                ProgressIndicator.SetStatusText(string.Format("Fetching list {0}/{1}...", listCount, lists.Items.Count));
                if ( forceGetAll || !DisableMultipleLists || TaskList.ListNameEquals(SingleListName, list.Title))
                {
                    var tasks = GetApiTaskList(list.Id, 5);
                    TaskList tl = ApiTasksToTaskList(list, tasks);
                    result.lists.Add(tl);
                    trace.Lap(string.Format("List #{0} [{1}] fetched with [{2}] tasks", listCount, list.Title, tl.child_entity.Count));
                }
                ProgressIndicator.NextMinorStep();
            }

            trace.Lap("Fetch done");
            result.PostProcessNew();
            trace.Lap("Postprocess done. GetAllLists done");
            return result;
        }

        /// <summary>
        /// Builds a local list carrying the API list's id and title, and converts each API task
        /// with that list id so it is tied to its list.
        /// </summary>
        private TaskList ApiTasksToTaskList(Google.Apis.Tasks.v1.Data.TaskList sourceList, List<Google.Apis.Tasks.v1.Data.Task> apiTasks)
        {
            TaskList list = new TaskList() { id = sourceList.Id, name = sourceList.Title,  };
            
            foreach (var aTask in apiTasks)
            {
                Business.Entities.Task task = TaskConverter.ToMyTask(aTask, list.id);
                list.AddTask(task);
            }
            return list;
        }

        public override void CreateList(TaskList list)
        {
            Google.Apis.Tasks.v1.Data.TaskList aList = TaskConverter.ToApiList(list);
            // The id is cleared so the server assigns one; it is stored in the local list only
            // after ProcessError finds no error.
            aList.Id = null;
            Google.Apis.Tasks.v1.Data.TaskList created = _service.Tasklists.Insert(aList).Fetch();
            ProcessError(created.Error);
            list.SetNewId(created.Id);
        }

        /// <summary>
        /// Deleting is done by the list's id. An exception whose message contains "400" becomes a
        /// warning-level SyncActionException, and any other is rethrown unchanged with its stack.
        /// </summary>
        public override void DeleteList(TaskList list)
        {
            try
            {
                _service.Tasklists.Delete(list.id).Fetch();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("400"))
                {
                    throw new SyncActionException(ExecutionResult.Warning, "Google forbids deletion of the first list created");
                }
                else
                {
                    throw;
                }
            }
        }

        public override void CreateTask(TaskList parent, Business.Entities.Task task, ResultEventHandler resultHandler)
        {
            Google.Apis.Tasks.v1.Data.Task gTask = TaskConverter.ToApiTask(task);
            // The notes length check is skipped for mail tasks, so they can send notes over 8192
            // characters.
            if (!task.IsMail)
            {
                GuardNotesLength(gTask);
            }
            Google.Apis.Tasks.v1.Data.Task result = _service.Tasks.Insert(gTask, parent.id).Fetch();
            ProcessError(result.Error);
            // The server-assigned id replaces the local one once the insert reports no error.
            task.id = result.Id;
        }

        public override void DeleteTask(Business.Entities.Task task)
        {
            _service.Tasks.Delete(task.ListId, task.id).Fetch();
        }

        /// <summary>
        /// The move is done as a delete from the source list followed by an insert into the
        /// destination, so the task gets a new id, which is written back into task.id. Parent,
        /// position and the update time are cleared before the insert.
        /// </summary>
        public override void MoveTask(Business.Entities.Task task, TaskList sourceList, TaskList destList)
        {
            Google.Apis.Tasks.v1.Data.Task aTask = TaskConverter.ToApiTask(task);

            aTask.Parent = destList.id;
            aTask.Id = null;
            aTask.Parent = null;
            aTask.Position = null;
            aTask.Updated = null;
            _service.Tasks.Delete(sourceList.id, task.id).Fetch();
            Google.Apis.Tasks.v1.Data.Task created = _service.Tasks.Insert(aTask, destList.id).Fetch();
            ProcessError(created.Error);
            task.id = created.Id;
            
        }

        /// <summary>
        /// Reorders a task inside its own list. A task with a temporary list id is refused with a
        /// minor error. When the prior task is the task's own parent, Previous is cleared, which
        /// places the task first under that parent.
        /// </summary>
        public override void MoveTaskInternally(Business.Entities.Task taskToMove, Business.Entities.Task priorTask)
        {
            if (taskToMove.HasTempListId)
                throw new SyncActionException(ExecutionResult.MinorError, string.Format("Cannot move task \"{0}\" internally - it has list ID [{1}]", taskToMove.GetShortIdentifier(), taskToMove.ListId));

            string priorTaskId = priorTask == null ? null : priorTask.id;
            string parentId = taskToMove.ParentElementId;
            if (priorTaskId == parentId)
                priorTaskId = null;

            var request = _service.Tasks.Move(taskToMove.ListId, taskToMove.id);
            request.Previous = priorTaskId;
            // A subtask stays under its parent; the list id as parent means the top level.
            if (parentId != taskToMove.ListId)
                request.Parent = parentId;
            

            var result = request.Fetch();

            ProcessError(result.Error);
        }

        public override void UpdateTask(Business.Entities.Task task)
        {
            Google.Apis.Tasks.v1.Data.Task aTask = TaskConverter.ToApiTask(task);
            if (!task.IsMail)
            {
                GuardNotesLength(aTask);
            }
            var request = _service.Tasks.Update(aTask, task.ListId, task.id);
            // A missing notes value is sent as an empty string, so the request body always carries
            // notes, empty when the task has none.
            if (request.Body.Notes == null)
            {
                request.Body.Notes = string.Empty;
            }
            Google.Apis.Tasks.v1.Data.Task updated = request.Fetch();
            ProcessError(updated.Error);
        }

        /// <summary>
        /// Allows at most 8192 characters: 8192 passes, 8193 throws a minor-error
        /// SyncActionException. Null notes pass.
        /// </summary>
        private void GuardNotesLength(Google.Apis.Tasks.v1.Data.Task gTask)
        {
            if (gTask.Notes != null && gTask.Notes.Length > 8192)
            {
                throw new SyncActionException(ExecutionResult.MinorError, "The notes field of this task has over 8192 characters - the maximum allowed by Google. Please shorten the content.");
            }
        }

        /// <summary>
        /// Only the empty string is replaced with the default name; null is passed on as is. The
        /// local name is changed before the request, so it stays changed even if the update throws.
        /// </summary>
        public override void RenameList(TaskList list, string newName)
        {
            if (newName == string.Empty)
                newName = TaskList.DefaultListName;
            list.name = newName;
            Google.Apis.Tasks.v1.Data.TaskList aList = TaskConverter.ToApiList(list);
            Google.Apis.Tasks.v1.Data.TaskList updated = _service.Tasklists.Update(aList, list.id).Fetch();
            ProcessError(updated.Error);
        }

        /// <summary>
        /// This method is used for making parallell requests to google in different threads. It calls this method again if the
        /// request failed due to either a 500 or 503 error, since these are frequently occuring on Google's servers at the current time.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static bool ShallRetryAction(SyncAction action, Exception exception)
        {
            // Only an inner exception whose message mentions 503 or 500 counts. Such a failure is
            // retried while AttemptCount is 0, 1 or 2, and not from 3 on; any other exception is
            // never retried.
            if (exception.InnerException != null && (exception.InnerException.Message.Contains("503") || exception.InnerException.Message.Contains("500")))
            {
                if (action.AttemptCount >= 3)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null error means success and does nothing; otherwise the message is traced and a
        /// GoogleException2 wrapping the error is thrown.
        /// </summary>
        private void ProcessError(Google.Apis.Requests.RequestError requestError)
        {
            if (requestError != null)
            {
                Trace.WriteLine("GOOGLE OFF API ERROR: "+requestError.Message);
                throw new GoogleException2(requestError);
            }
        }
    }
}
