using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Business.Entities;
using Business.Entities.Config;
using Task = Business.Entities.Task;
using TaskList = Business.Entities.TaskList;
using Control = System.Windows.Forms.Control;

namespace Business.Logic
{
	public class Syncer
	{
		public delegate void SyncActionQueuedHandler(SyncAction action);
		protected IOutlookApi _outlook;
		protected GoogleApi _google;
		SyncConfig _config;
		TraceStopWatch _stopWatch;
		public IProgressIndicator ProgressIndicator;
		public SyncErrorPackage ErrorPackage;
		public List<SyncAction> SyncActionLog;
		Dictionary<Task, Task> _tasksWithChangedIds;
		/// <summary>
		/// Called after a SyncAction has been queued
		/// </summary>
		public event SyncActionQueuedHandler SyncActionQueued;
		public event EventHandler SyncBegin,SyncEnd;
		TransactionHandler _transHandler;
		SyncReason _moveAtGoogleReason;
		SyncHistory _syncHist;

		public SyncConfig SyncConfig
		{
			get { return _config; }
		}

		public IEventLogger EventLogger { get; set; }

		public Syncer(GoogleApi googleApi, IOutlookApi outlookApi, SyncConfig config, TransactionHandler handler)
		{
			_outlook = outlookApi;
			_google = googleApi;
			_config = config;
			_transHandler = handler;
			_tasksWithChangedIds = new Dictionary<Task, Task>();
			SyncActionLog = new List<SyncAction>();
		}

		public void MoveOutlookTasks(OutlookFolder source, OutlookFolder dest)
		{
			SyncActionLog = new List<SyncAction>();
			List<Task> allTasks = _outlook.GetSyncedTasks(source);
			foreach (Task t in allTasks)
			{
				SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.MoveTask, t, new SyncReason(string.Format("Synchronization folder changed to {0}", dest.Name)));
				// Copy to a local so each queued delegate captures its own task.
				Task taskCopy = t;
				_transHandler.QueueAction(delegate
				                            	{
				                            		_outlook.MoveTask(taskCopy, dest);
				                            	}, sa);
				if (ProgressIndicator != null)
					ProgressIndicator.NextMajorStep();
			}
		}

		public void Sync(TasksRoot googleRoot, TasksRoot outlookRoot)
		{
			if(SyncBegin != null)SyncBegin(this, null);
			_stopWatch = new TraceStopWatch();
			_stopWatch.Start("Sync");
			SyncActionLog = new List<SyncAction>();
			ErrorPackage = new SyncErrorPackage();
			ErrorPackage.SetGoogleTasksMetadata(googleRoot);
			ErrorPackage.SetOutlookTasksMetadata(outlookRoot);
			_tasksWithChangedIds = new Dictionary<Task, Task>();
			
			try
			{
				SyncBody(googleRoot, outlookRoot);
			}
			catch (Exception ex)
			{
				ErrorPackage.SetInfoFromException(ex);
				
				// The exception is rethrown after its details go into the error package, so
				// SyncEnd is raised only when the sync succeeds.
				throw;
			}
			if (SyncEnd != null) SyncEnd(this, null);
			_stopWatch.Lap("Sync done");
		}

		protected virtual void SyncBody(TasksRoot googleRoot, TasksRoot outlookRoot)
		{
			Trace.WriteLine("Configuration: " + _config.ToString());
			Trace.WriteLine("Outlook: " + _outlook);
			SyncHistory syncHist = SyncHistory.GetInstance();
			
			_google.Transactional = true;
			
			//Find max of oLast, gLast and history[oLast, gLast]
			DateTime oLast = outlookRoot.GetLastModified();
			if(syncHist.OutlookLastModified > oLast)
			{
				oLast = syncHist.OutlookLastModified;
			}

			DateTime gLast = googleRoot.GetLastModified();

			//Get all outlookTask ID's from Google API IDs
			List<string> outlookGoogleIds = _outlook.GetGoogleIds();

			//Trim double outlook tasks with same itemID (id+stamp): delete one, regenerate itemID for the other
			if(_config.DupeTasksCheck)
			{
				TreatIdDuplicates(outlookRoot);
				_stopWatch.Lap("Treat Id-duplicates done");
			}
			//Trim all double outlook tasks with same content: Delete one
			if(_config.DupeTasksContentCheck)
			{
				TreatContentDuplicates(outlookRoot, outlookGoogleIds);
				_stopWatch.Lap("Treat content duplicates done");
			}

			//Fixup recurring
			TreatRecurring(syncHist, outlookRoot);

			//Fix list id's for tasks moved back and forth between two accounts - with different list id's
			TreatTempListIds(outlookRoot, googleRoot);

			if (ProgressIndicator != null)
				ProgressIndicator.NextMinorStep();

			//Sync outlook --> google
			SyncOutlookChanges(outlookRoot, googleRoot, syncHist);
			_stopWatch.Lap("1- Sync to google prepared");
			// Outlook changes are committed before the Google pass, so new Outlook tasks have
			// their Google ids when deletions are decided.
			CommitCurrent();
			_stopWatch.Lap("1- Sync to google done");
			if (ProgressIndicator != null)
				ProgressIndicator.NextMinorStep();

			//Sync google --> outlook
			SyncGoogleChanges(googleRoot, outlookRoot, outlookGoogleIds, syncHist);
			_stopWatch.Lap("2- Google sync to Outlook done");
			// Delete Google tasks from empty lists
			DeleteIfEmptyAndConfigured(googleRoot);

			CommitCurrent();
			if (ProgressIndicator != null)
				ProgressIndicator.NextMinorStep();

			if(!_config.SkipOrderSync)
			{
				// Ordering runs last, after all creates and deletes are committed, so both trees
				// hold the same tasks.
				SyncOrder(outlookRoot, googleRoot, oLast, gLast);
			}
			if (ProgressIndicator != null)
				ProgressIndicator.NextMinorStep();
			
			//Delete Google tasks from lists not synced in trial
			DeleteTasksAtGoogleInNonSyncedLists();

			//Clear OutlookTaskIds in non-synced folders
			_outlook.ClearOutlookTaskIdsInNonSyncedLists();
			_stopWatch.Lap("3c- ClearOutlookTaskIdsInNonSyncedLists done");
			CommitCurrent();

			if (_config.SyncTodoList)
			{
				SyncMails(googleRoot);
			}
		}

		internal void TreatTempListIds(TasksRoot outlookRoot, TasksRoot googleRoot)
		{
			List<Task> tasks = outlookRoot.GetAllTasks();
			List<Task> tasksWithTempListId = tasks.Where(p => p.HasTempListIdInOutlook && p.HasGoogleId).ToList();
			if (tasksWithTempListId.Count > 0)
			{
				string description = string.Format("Updating {0} task(s)", tasksWithTempListId.Count);
				SyncReason rea = new SyncReason("List ID's not correct");
				EnsureTheListsHaveGoogleId(tasksWithTempListId, googleRoot);
				SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.UpdateTask, description, rea);
				_transHandler.QueueAction(() => UpdateListIdsForTasks(tasksWithTempListId), sa);
			}
		}

		private void EnsureTheListsHaveGoogleId(List<Task> tasks, TasksRoot googleRoot)
		{
			foreach (Task t in tasks)
			{
				if (t.ParentList != null && !t.ParentList.HasGoogleId)
				{
					Task gTask = googleRoot.FindTask(t.id);
					if(gTask != null && !gTask.HasTempListId)
					{
						t.ParentList.SetNewId(gTask.ListId);
					}
				}
			}
		}

		public void UpdateListIdsForTasks(List<Task> taskList)
		{
			foreach (Task t in taskList)
			{
				Trace.WriteLine(string.Format("Fixing list ID for task {0}. New ID: {1}", t.GetShortIdentifier(), t.ListId));
				_outlook.UpdateTask(t, null);
			} 
		}


		/// Sync all changes in Gmail since last syncHistroy to OL2007
		private void SyncGoogleChanges(TasksRoot googleRoot, TasksRoot outlookRoot, List<string> outlookGoogleIds, SyncHistory syncHist)
		{
			List<Task> cascadeDelete = new List<Task>();
			List<Task> orphanedDelete = new List<Task>();
			//Check google tasks for deleted outlook tasks
			foreach (TaskList gList in googleRoot.lists)
			{
				foreach (Task gTask in gList.child_entity)
				{
					// A Google task counts as missing from Outlook only when it is not a mail
					// task, has a permanent id and its id is neither among the Google ids stored in
					// Outlook at the start nor on a task of the Outlook tree, where a new Outlook
					// task gets the id Google gave it at the first commit.
					if(!syncHist.IsItemWithIdAsMail(gTask.GoogleId) && !gTask.HasTempGoogleId && !outlookGoogleIds.Contains(gTask.id) && outlookRoot.FindTask(gTask.id) == null)
					{
						// The id is in the sync history, so the task was synced before and has
						// since gone from Outlook. It is deleted at Google.
						if(syncHist.GoogleIds.Contains(gTask.id))
						{
							// This item once existed in outlook and was sunc-ed - and is now missing
							// This means that it was probably deleted at outlook since previous sync.
							cascadeDelete.Add(gTask);
						}
						else if(gTask.name.Trim() == string.Empty)
						{
							// We have a Google task without name that is not in outlook, so we treat this
							// as spurious task and will quietly delete it
							orphanedDelete.Add(gTask);
						}
						else
						{
							// This item is in Gmail, but not Outlook = create in Outlook
							SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.CreateTask, gTask, new SyncReason("Exists at Google, not in Outlook"), gTask.GetShortIdentifier());

							string listName = gList.name;
							Task oTask = gTask.Clone();
							// The clone leaves out the ordinal; the new item takes its place at Google.
							oTask.Ordinal = gTask.Ordinal;
							_transHandler.QueueAction(delegate
							                          	{
							                          		_outlook.InsertTask(oTask, listName);
							                          	}, sa);
							// Add it to the in-memory Outlook tree as well, so later steps in this
							// run see the task.
							outlookRoot.AddTaskInList(oTask, listName);
						}
					}
				}
			}
			// Reorder all tasks to be deleted:
			// Move children to lists so they are not deleted with it.
			// For children that have also been deleted in outlook, keep list and parent:
			// Again this is to not delete the childrens children.
			List<Task> movedTasks;
			// Children that are not deleted are moved up before their parent goes; deleting a task
			// at Google would otherwise remove its subtasks too.
			foreach (Task delTask in cascadeDelete)
			{
				movedTasks = new List<Task>();
				ElevateChildren(delTask, delTask, cascadeDelete, movedTasks);
				// Each elevated child is placed after the deleted task's prior task, the slot the
				// parent leaves.
				Task prior = delTask.GetPriorTask();
				foreach (Task movedTask in movedTasks)
				{
					SyncAction moveAct = LogAction(SyncDirection.OutlookToGoogle, SyncType.ReorderTaskHierarchy, movedTask, new SyncReason("Restructuring to avoid cascading delete"), delTask.GetShortIdentifier());
					Task clone = movedTask.Clone();
					_transHandler.QueueAction(delegate
					                          	{
					                          		_google.MoveTaskInternally(clone, prior);
					                          	}, moveAct);
				}
			}
			// Delete all tasks that have been deleted from outlook
			foreach (Task delTask in cascadeDelete)
			{
				SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.DeleteTask, delTask, new SyncReason("Existed in Outlook when previously synchronized"), delTask.GetShortIdentifier());
				Task gClone = delTask.Clone();
				_transHandler.QueueAction(delegate
				                          	{
				                          		_google.DeleteTask(gClone);
				                          	}, sa);
			}
			// Remove them internally so they are not work-upon at Google
			foreach (Task delTask in cascadeDelete)
			{
				delTask.ParentList.Remove(delTask);
			}
			// Remove empty/orphaned tasks internally.
			foreach (Task delTask in orphanedDelete)
			{
				delTask.ParentList.Remove(delTask);
			}
		}

		/// <summary>
		/// Only direct children of the task are checked. Children that are also being deleted keep
		/// their parent and list, so their own children go along with them.
		/// </summary>
		private void ElevateChildren(Task root, Task task, List<Task> tasksToDelete, List<Task> movedTasks)
		{
			foreach (Task child in task.Children)
			{
				if(!tasksToDelete.Contains(child))
				{
					child.SetSameParentAs(root);
					movedTasks.Add(child);
				}
			}
		}

		/// <summary>
		/// Sync change of any Outlook item thats newer than google counterpart - as well as NEW OL2007 items
		/// </summary>
		internal void SyncOutlookChanges(TasksRoot outlookRoot, TasksRoot googleRoot, SyncHistory syncHist)
		{
			// Tasks by name are hardly unique enough, but at least Account1 syncs earlier and will steal the ID first. 
			// A 'known' problem is if the TODO-list has the same task name as another list in a secondary account.
			foreach (TaskList soList in outlookRoot.lists)
			{
				// Walk the tasks in descending ordinal order; each new clone is inserted at index
				// 0 of the Google list, so the last one inserted ends up first.
				List<Task> soItems = soList.SortedByOrdinalDesc().child_entity;
				List<Task> removeFromTodo = new List<Task>();
				foreach (Task oTask in soItems)
				{
					// Skip tasks that did not exist at startup because they are already fully synchronized
					if (oTask.IsDirtyInOutlook)
						continue;

					TaskList gCorrespondingList = googleRoot.GetListByName(soList.name);
					TaskList gListContainingTask;
					Task gTask = googleRoot.FindTask(oTask.id, out gListContainingTask);
					if (gTask != null)
					{
						// Tasks that mirror flagged mails are left to SyncMails.
						if (syncHist.IsItemWithIdAsMail(gTask.GoogleId))
							continue;
						SyncTask(oTask, gTask, soList, gCorrespondingList, gListContainingTask, googleRoot);
					}
					else if(oTask.HasGoogleId)
					{
						if(!_config.SkipDeleteOutlookTask)
						{
							// Goobye OL task - you where deleted at Google 
							SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.DeleteTask, oTask, new SyncReason("Missing at Google, but has been synced with Google previously."), oTask.GetShortIdentifier());
							Task oTaskCopy = oTask;
							_transHandler.QueueAction(delegate
							                          	{
							                          		_outlook.DeleteTask(oTaskCopy);
							                          	}, sa);
							// Removal is collected and done after the loop because the list cannot
							// change while it is being enumerated.
							removeFromTodo.Add(oTask);
						}
					}
					else
					{
						// List does not exist at google, create it.
						if (gCorrespondingList == null)
						{
							SyncAction csa = LogAction(SyncDirection.OutlookToGoogle, SyncType.CreateList, soList, new SyncReason("No list with that name at Google"));
							gCorrespondingList = new TaskList(soList.name);
							googleRoot.lists.Add(gCorrespondingList);
							string tempListId = soList.id;
							_transHandler.QueueAction(delegate
							                          	{
							                          		CreateList(outlookRoot, tempListId, gCorrespondingList);
							                          	}, csa);
							
							// A commit is required before we can determine the new id of the List
							// This affects sync of the next list, but that is not enough to justify a new thread
							CommitCurrent();

						}
						// Outlook-task that does not exist at Google: Copy it (so we get real parent id)
						// Add New OL item that does not have google id

						SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.CreateTask, oTask, new SyncReason("Exists in Outlook, not at Google"), oTask.GetShortIdentifier());
						// Work on a clone: the clone gets a fresh id and goes to Google, while the
						// Outlook task is pointed at that same id. The pair is recorded so the id
						// Google assigns can be stored back after commit.
						Task clone = oTask.Clone();
						clone.Ordinal = oTask.Ordinal;
						// Clearing the parent link lets the insert into the Google list set the
						// parent task.
						clone.child_id = null; // We want the task-merge to set the parent task set via parent list
						clone.SetNewId(); //So that it is not registered with same id as outlook task
						oTask.SetNewId(clone.id); // We want two tasks - in lack of MailID i use the ID instead; the parent's child ids follow
						gCorrespondingList.Insert(0, clone); //Parent task set here
						// Only adopt the clone's list id when the Outlook list has no Google id
						// yet and the clone's list id is not a temporary one.
						if (!soList.HasGoogleId && !clone.HasTempListId)
						{
							//None of the lists have google id - propagate
							soList.SetNewId(clone.ListId);
						}
						_transHandler.QueueAction(delegate
						                          	{
						                          		_google.CreateTask(gCorrespondingList, clone);
						                          	}, sa);
						// The add throws if this Outlook task is already a key, so a task may be
						// registered only once per commit batch.
						_tasksWithChangedIds.Add(oTask, clone);

					}

				}
				foreach (Task removeTask in removeFromTodo)
				{
					soList.Remove(removeTask);
				}
			}
			
		}

		public void ClearOutlookTaskIdsInNonSyncedFolders(SyncHistory syncHistory, TasksRoot outlookTasks)
		{
			TraceStopWatch sw = new TraceStopWatch();
			sw.Start();
			sw.Lap("Initiating ClearOutlookTaskIdsInNonSyncedFolders()");
			foreach (SyncHistory.GoogleOutlookPair entry in syncHistory.GoogleIdTaskTypeMap)
			{
				if (entry.IsMail)
					continue;
				Task oTask = outlookTasks.FindTask(entry.GoogleId);
				if(oTask == null)
				{
					// Check non-synced outlook tasks...
					Task zombieTask = _outlook.GetTask(entry.OutlookId);
					if(zombieTask != null && zombieTask.id == entry.GoogleId)
					{
						Trace.WriteLine("Attempting field wipe on task ID " + entry.OutlookId);
						_outlook.WipeCustomFields(entry.OutlookId);
					}
				}
			}
			sw.Lap("End ClearOutlookTaskIdsInNonSyncedFolders()");
		}

		/// <summary>
		/// Commits all previously queued synchronization action, and sets the Outlook Google Ids of any new Tasks added
		/// </summary>
		private void CommitCurrent()
		{
			//This is needed (copy and then clear, instead of just -clear()) because the delegates are run after the new dictionary has been created
			//if you do -clear() outlook tasks will not get new google ids, plus they keep treated as new tasks and thus get doubles by next sync
			Dictionary<Task, Task> dicCopy = _tasksWithChangedIds;
			// Swap in a fresh map before committing: the delegate below runs later and must see
			// the pairs gathered so far, while actions queued from now on go into the new map.
			// Clearing the same map instead would leave new Outlook tasks without their Google
			// ids.
			_tasksWithChangedIds = new Dictionary<Task, Task>();
			// The delegate is handed to the transaction handler along with the queued actions, so
			// Google ids are written back into Outlook after the creates have been sent.
			_transHandler.CommitCurrent(delegate
			{
				StoreNewlyCreatedGoogleIdsToOutlook(dicCopy);
			});
		}

		protected void StoreNewlyCreatedGoogleIdsToOutlook(Dictionary<Task, Task> tasksWithChangedIds)
		{
			foreach (KeyValuePair<Task, Task> taskPair in tasksWithChangedIds)
			{
				Task outlookTask = taskPair.Key;
				Task googleTask = taskPair.Value;
				string oldId = googleTask.id;
				outlookTask.SetNewId(googleTask.id);
				if (!googleTask.HasTempListId)
				{
					if (outlookTask.ParentList != null)
					{
						outlookTask.ParentList.id = googleTask.ListId;
					}
					if (googleTask.ParentList != null && !googleTask.ParentList.HasGoogleId)
					{
						googleTask.ParentList.id = googleTask.ListId;
					}
				}
				outlookTask.ListId = googleTask.ListId;
                if (outlookTask.HasGoogleId)
                {
                    Trace.WriteLine("  O: Storing new ID: " + oldId);
                    if (outlookTask.ParentTask != null)
                    {
                        _outlook.UpdateTask(outlookTask.ParentTask, null);
                    }
                    _outlook.SetGoogleId(outlookTask, true);
                }
			}
			// Google creates every new task at the top of the list: it now goes under its parent, after the task
			// before it by ordinal, so Google holds the order that the order sync counts on.
			foreach (KeyValuePair<Task, Task> taskPair in tasksWithChangedIds.OrderBy(p => p.Key.Ordinal))
			{
				TaskList gList = taskPair.Value.ParentList;
				Task parent = taskPair.Key.ParentTask == null || gList == null ? null : gList.GetTask(taskPair.Key.ParentTask.id);
				bool toParent = parent != null && parent.HasGoogleId && taskPair.Value.ParentTask != parent;
				if (toParent)
					taskPair.Value.SetNewParent(parent);
				Task prior = gList == null ? null : taskPair.Value.GetPriorTask();
				if (toParent || (parent == null && prior != null))
				{
					_google.MoveTaskInternally(taskPair.Value, prior);
				}
			}
			tasksWithChangedIds.Clear();
		}

		private void CreateList(TasksRoot outlookRoot, string tempId, TaskList gCorrespondingList)
		{
			_google.CreateList(gCorrespondingList);
			string newId = gCorrespondingList.id;
			// use GetList here to get OutlookList.id - not byName to be case-insensitive
			TaskList outlookList = outlookRoot.GetList(tempId);
			if (outlookList != null)
			{
				outlookList.SetNewId(newId);
			}
		}

		private void SyncOrder(TasksRoot outlookRoot, TasksRoot googleRoot, DateTime oLastMod, DateTime gLastMod)
		{
			_stopWatch.Lap("3- Refetch all outlook tasks done");

			SyncAction sa;
			SyncReason reason = new SyncReason(gLastMod, oLastMod);
			// The side changed later decides the order. On a tie Outlook is the master.
			if (gLastMod > oLastMod)
			{
				Trace.WriteLine("Reordering lists. Last changed acting as master: Google");
				sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.TaskReordering, "All tasks", reason);
				_transHandler.QueueAction(delegate
				                          	{
				                          		OrderOutlookTasksFromGoogle(outlookRoot, googleRoot);
				                          	}, sa);
			}
			else
			{
				Trace.WriteLine("Reordering lists. Last changed acting as master: Outlook");
				OrderGoogleTasksFromOutlook(googleRoot, outlookRoot, reason);
			}
			_stopWatch.Lap("3- Reorder done");
			if (ProgressIndicator != null && _google.Transaction != null && _google.Transaction.action_list.Count > 0)
				ProgressIndicator.NextMinorStep();
			CommitCurrent();
			_stopWatch.Lap("3- Google Commit done");
		}



		private void SyncTask(Task oTask, Task gTask, TaskList oList, TaskList gCorrespondingList, TaskList gList, TasksRoot googleRoot)
		{
			SyncAction sa;
			//To prevent unecessary sync, check if tasks are equal and last change does not count within our internal earlier last-modified-margin
			// Since we have at least two entries for last-modified-dates we should always update the older one
			bool taskIsEqual = oTask.DataEquals(gTask); 
			
			// Compare against the later of the task's and its list's modification time, so a list
			// change made after the task counts as a Google-side change.
			DateTime bestMatchingLastModified = gTask.LastModified;
			if(gList.LastModified > bestMatchingLastModified)
			{
				// The list that the task lives in has been modified after the task
				bestMatchingLastModified = gList.LastModified;
			}

			// Outlook wins only when strictly newer; on a tie the Google branch below runs if
			// content or list differ.
			if (oTask.LastModified > bestMatchingLastModified)
			{
				bool moveIt = false;
				// We have a task at outlook that is newer than google - update it.
				if (!gList.Equals(gCorrespondingList))
				{
					moveIt = true;
					// List does not exist at google, create it.
					if(gCorrespondingList == null)
					{
						sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.CreateList, oList, new SyncReason("Category does not exist as list at Google"));
						gCorrespondingList = new TaskList(oList.NameSafe);
						googleRoot.Add(gCorrespondingList);
						_transHandler.QueueAction(delegate
						                          	{
						                          		_google.CreateList(gCorrespondingList);
						                          	}, sa);
						CommitCurrent();
					}
				
					SyncReason moveReason = new SyncReason(bestMatchingLastModified, oTask.LastModified);
					MoveTask(googleRoot, gTask, gList, gCorrespondingList, moveReason);
					// Recorded so the list id Google gives after the move is written back to the
					// Outlook task at the next commit.
					_tasksWithChangedIds.Add(oTask, gTask);
					oTask.ListId = gCorrespondingList.id;
					
					//Set new listId in Outlook to don't get another "change" later on - but i doubt that will happen anyway, due to a bug in google api
					_outlook.UpdateTask(oTask, null);
				}
				if(!taskIsEqual)
				{
					// The move has to be committed before the update is queued, so the update is
					// sent to a task that is already in its new list.
					if(moveIt)
						CommitCurrent();
					// If we will move the task, we must first make sure it exists at Google
					sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.UpdateTask, oTask, new SyncReason(bestMatchingLastModified, oTask.LastModified), oTask.GetShortIdentifier());
				
					gTask.CopyProperties(oTask, false);
					_transHandler.QueueAction(delegate
					                          	{
					                          		_google.UpdateTask(gTask);
					                          	}, sa);
				}
			}
			else if (!taskIsEqual || !gList.Equals(gCorrespondingList))
			{
				sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.UpdateTask, gTask, new SyncReason(bestMatchingLastModified, oTask.LastModified), gTask.GetShortIdentifier());
				// Google task is newer - then gid sure, update it here,
				// take lastModifed from google (less some margin) to avoid resyncing
				oTask.CopyProperties(gTask, false);
				// One second less than Google's time keeps the Outlook copy from looking newer on
				// the next run. Example: Google at 10:00:05 gives Outlook 10:00:04.
				oTask.LastModified = gTask.LastModified.AddSeconds(-1);

				// inform executer method that it should change list as well
				string listNameOrNull = gList.Equals(gCorrespondingList) ? null : gList.name;
				_transHandler.QueueAction(delegate
				                          	{
				                          		_outlook.UpdateTask(oTask, listNameOrNull);
				                          	}, sa);
			}
		}

		private void MoveTask(TasksRoot googleRoot, Task task, TaskList source, TaskList dest, SyncReason syncReason)
		{
			string description = string.Format("'{0}' from '{1}' to '{2}'", task.name, source.NameSafe, dest.NameSafe);
			SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.MoveTask, description, syncReason, task.GetShortIdentifier());
			_transHandler.QueueAction(delegate
			                          	{
			                          		_google.MoveTask(task, source, dest);
			                          	}, sa);
			googleRoot.MoveTask(task, source, dest);
		}

		private void DeleteIfEmptyAndConfigured(TasksRoot root)
		{
			if (!_config.DeleteEmptyListsFromGoogle)
				return;
			// Iterate over a copy because empty lists are removed from root.lists inside the loop.
			TaskList[] lists = new TaskList[root.lists.Count];
			root.lists.CopyTo(lists);
			foreach (TaskList gList in lists)
			{
				if (gList.child_entity.Count == 0)
				{
					SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.DeleteList, gList, new SyncReason("Last task with this category deleted from Outlook"));
					TaskList gListClone = gList.Clone();
					_transHandler.QueueAction(delegate
					                          	{
					                          		_google.DeleteList(gListClone);
					                          	}, sa);
					root.lists.Remove(gList);
				}
			}
			_stopWatch.Lap("2- Deletion of empty lists done");
		}

		internal void OrderGoogleTasksFromOutlook_Old(TasksRoot googleRoot, TasksRoot outlookRoot, SyncReason reason)
		{
			//OL2007 always wins in sorting
			foreach (TaskList gList in googleRoot.lists)
			{
				if (gList.child_entity.Count == 0)
					continue;
				TaskList oList = outlookRoot.GetListByName(gList.name);
				if (oList == null)
					continue;
				TaskList sgList = gList.SortedByOrdinal();
				TaskList soList = oList.SortedByOrdinal();

				bool hasMovedOne = false;
				do
				{
					hasMovedOne = MoveUnorderedElement(sgList, soList, reason);
				} while (hasMovedOne);
			}
			CommitCurrent();
		}

		internal void OrderGoogleTasksFromOutlook(TasksRoot googleRoot, TasksRoot outlookRoot, SyncReason reason)
		{
			//OL2007 always wins in sorting
			foreach (TaskList gList in googleRoot.lists)
			{
				if (gList.child_entity.Count == 0)
					continue;
				TaskList oList = outlookRoot.GetListByName(gList.name);
				if (oList == null)
					continue;
				TaskList sgList = gList.SortedByOrdinal();
				TaskList soList = oList.SortedByOrdinal();

				_moveAtGoogleReason = reason;
				TaskSorter sorter = new TaskSorter();
				sorter.Sort(soList, sgList, MoveGoogleTask);
			}
			CommitCurrent();
		}

		public virtual void MoveGoogleTask(Task task, Task priorTask)
		{
			string description = string.Format("'{0}', prior id {1} ", task.GetShortIdentifier(), priorTask == null ? "null" : priorTask.GetShortIdentifier());
			SyncAction moveFixAction = LogAction(SyncDirection.OutlookToGoogle, SyncType.ReorderTask, task, _moveAtGoogleReason, description); 
			_transHandler.QueueAction(delegate
			                          	{
			                          		_google.MoveTaskInternally(task, priorTask);
			                          	}, moveFixAction);
		}

		internal void OrderOutlookTasksFromGoogle(TasksRoot outlookRoot, TasksRoot googleRoot)
		{
			List<Task> outlookTasks = outlookRoot.GetAllTasks();
			foreach (Task oTask in outlookTasks)
			{
				if (oTask.IsDirtyInOutlook)
					continue;
				Task gTask = googleRoot.FindTask(oTask.GoogleId);
				if (gTask != null)
				{
					oTask.Ordinal = gTask.Ordinal;
					//Cannot do with logaction here because we dont want to log all of them. So they are just performed. Set config to OOFF to turn this of completely.
					_outlook.UpdateTask(oTask, null);
				}
			}
		}

		/// <summary>
		/// Fixes the first position where the two sorted lists differ and returns true so the
		/// caller loops again. Lists of different length are logged and left unchanged.
		/// </summary>
		private bool MoveUnorderedElement(TaskList sgList, TaskList soList, SyncReason reason)
		{

			if (sgList.child_entity.Count != soList.child_entity.Count)
			{
				if (EventLogger != null)
				{
					EventLogger.LogEventBegin("LISTLENGTH", "MoveUnorderedElement: Lists not of equal length", null);
				}
				return false;
			}
			Task priorTask = null;
			for (int i = 0; i < sgList.child_entity.Count; i++)
			{
				Task gTask = sgList.child_entity[i];
				Task oTask = soList.child_entity[i];
				if (gTask.id != oTask.id)
				{
					//Move element at google.sgList[i] to after [i-1] by List.Remove and then List.Insert(i)
					Task correctElemHere = sgList.GetTask(soList.child_entity[i].id);
					priorTask = oTask.GetPriorTask();
                    string description = string.Format("'{0}', prior id {1} ", correctElemHere.GetShortIdentifier(), priorTask == null ? "null" : priorTask.GetShortIdentifier());
					SyncAction syncAction = LogAction(SyncDirection.OutlookToGoogle, SyncType.ReorderTask, oTask, reason, description);
					_transHandler.QueueAction(delegate
					                          	{
					                          		_google.MoveTaskInternally(correctElemHere, priorTask);
					                          	}, syncAction);
					sgList.child_entity.Remove(correctElemHere);
					sgList.child_entity.Insert(i, correctElemHere);
					// The loop repeats until no position differs, in case this task was placed
					// after a task that is itself moved later.
					return true; //repeat until we have no more incorrect, in case we placed it after a task that we will ourselves be moved
				}
			}
			return false;
		}

		private void DeleteTasksAtGoogleInNonSyncedLists()
		{
			// This clean-up applies only when multiple lists are disabled; otherwise every list is
			// synced.
			if(!_config.DisableMultipleLists)
			{
				return;
			}
			TasksRoot oTasks = _outlook.GetOutlookTasks(true);
			TasksRoot gTasks = null;
			foreach (TaskList oList in oTasks.lists)
			{
				if (TaskList.ListNameEquals(oList.name, _config.SingleListName))
					continue;
				foreach(Task oTask in oList.child_entity)
				{
					if(!oTask.HasGoogleId)
					{
						continue;
					}
					// The Google tasks are fetched only once, and only if some task in a
					// non-synced list has a Google id.
					if(gTasks == null)
					{
						gTasks = _google.GetAllLists(true);
					}
					TaskList shouldNotExist;
					Task gTask = gTasks.FindTask(oTask.GoogleId, out shouldNotExist);
					if(gTask != null)
					{
						SyncAction logAction = LogAction(SyncDirection.OutlookToGoogle, SyncType.DeleteTask, gTask, new SyncReason("Task is no longer in a list that TorsaRio synchronizes in trial mode"));
						_transHandler.QueueAction(delegate
						                          	{
						                          		_google.DeleteTask(gTask);
						                          	}, logAction);
					}
				}
			}
			CommitCurrent();
			_stopWatch.Lap("3b- DeleteTasksAtGoogleInNonSyncedLists done");
		}

		protected SyncAction LogAction(SyncDirection direction, SyncType type, object entity, SyncReason reason)
		{
			return LogAction(direction, type, entity, reason, null);
		}

		protected SyncAction LogAction(SyncDirection direction, SyncType type, object entity, SyncReason reason, string traceText)
		{
			SyncAction ret = new SyncAction(direction, type, entity, reason, traceText);
			SyncActionLog.Add(ret);
			ret.WriteToTrace();
			if (SyncActionQueued != null)
				SyncActionQueued(ret);
			return ret;
		}

		/// <summary>
		/// Updates all outlook tasks with new GoogleTaskIds, on basis of the task content being exactly like only one Google task
		/// </summary>
		/// This code will be needed again if Google will change their Task Id's again
		public void UpdateGoogleTaskIdsInOutlook(TasksRoot googleRoot, TasksRoot outlookRoot)
		{
			Trace.WriteLine("Updateing google task ids in outlook due to API change");
			SyncAction syncAction = new SyncAction(SyncDirection.GoogleToOutlook, SyncType.FetchNewIds, "All", new SyncReason("API changed sinced last sync"));
			if (SyncActionQueued != null)
				SyncActionQueued(syncAction);

			List<Task> outlookTasks = outlookRoot.GetAllTasks();
			List<Task> googleTasks = googleRoot.GetAllTasks();
			List<string> googleIdsUsed = new List<string>();
			foreach (Task oTask in outlookTasks)
			{
				bool foundIt = false;
				foreach (Task gTask in googleTasks)
				{
					if (oTask.DataEquals(gTask, true, true))
					{
						foundIt = true;
						// Each Google id is given to one Outlook task at most, and each Outlook task
						// takes the first free one, so a Google task whose id is taken is only traced.
						if (!googleIdsUsed.Contains(gTask.id))
						{
							oTask.id = gTask.id;
							if (oTask.ParentList != null && gTask.ParentList != null)
							{
								oTask.ListId = gTask.ListId;
								oTask.ParentList.id = gTask.ParentList.id;
							}
							_outlook.UpdateTask(oTask, null);
							Trace.WriteLine(string.Format("Updating GoogleId on task with title [{0}]: {1}", oTask.name, oTask.id));
							googleIdsUsed.Add(gTask.id);
							break;
						}
						else
						{
							Trace.WriteLine(string.Format("ID used before for task {0}: {1}", gTask.name, gTask.id));
						}
					}
				}
				// Tasks with no matching Google task get a new id and no list id, so they are sent
				// as new tasks.
				if (!foundIt)
				{
					oTask.SetNewId();
					oTask.ListId = null;
					_outlook.UpdateTask(oTask, null);
				}
			}
		}

		internal void TreatIdDuplicates(TasksRoot oRoot)
		{
			List<Task> allTasks = oRoot.GetAllTasks();

			// Split defective copies apart in separate items
			Dictionary<string, Task> foundTasks = new Dictionary<string, Task>();
			foreach (Task t in allTasks)
			{
				if(string.IsNullOrEmpty(t.id) || t.IsRecurring)
					continue;
				// Tasks with an empty id and recurring tasks are skipped; TreatRecurring deals
				// with recurring ones.
				if(foundTasks.ContainsKey(t.id))
				{
					Task other = foundTasks[t.id];
					// Same id and same name: one copy is deleted. Same id with a different name:
					// the later task keeps its content and gets a new id.
					if (other.name == t.name)
					{
						//Copy => Remove
						SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.DeleteDuplicate, other, new SyncReason("Task duplicate in outlook - deleting one of the copies"), other.GetShortIdentifier());
						Task taskCopy = t.CloneBinary();
						_transHandler.QueueAction(delegate
						                          	{
						                          		_outlook.DeleteTask(taskCopy);
						                          	}, sa);
						// Remove the copy from the in-memory tree too, so it is not synced later
						// in this run.
						oRoot.GetList(t.ListId).Remove(t);
					}
					else
					{
						//Changed name => change id
						SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.UniqifyDuplicate, other, new SyncReason("Task with duplicate ID in outlook - changing ID"), other.GetShortIdentifier());
						t.SetNewId();
						Task taskCopy = t;
						
						_transHandler.QueueAction(delegate
						                          	{
						                          		_outlook.UpdateTask(taskCopy, null);
						                          	}, sa);
					}
				}
				else
				{
					foundTasks.Add(t.id, t);
				}
			}
		}

		internal void TreatContentDuplicates(TasksRoot oRoot, List<string> outlookGoogleIds)
		{
			List<Task> allTasks = oRoot.GetAllTasks();
			List<Task> bindeliner = new List<Task>();

			// Pairwise comparison, so the cost grows with the square of the task count. The later
			// task of each equal pair is deleted and the earlier one is kept.
			for(int i=0; i<allTasks.Count; i++)
			{
				for(int k=i+1; k<allTasks.Count; k++)
				{
					Task t1 = allTasks[i];
					Task t2 = allTasks[k];
					if(t2.DataEquals(t1, true, true))
					{
						if(!bindeliner.Contains(t2))
							bindeliner.Add(t2);
					}
				}
			}
			foreach (Task t in bindeliner)
			{
				//Copy => Remove
				SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.DeleteDuplicate, t, new SyncReason("Task content duplicate in outlook - deleting one of the copies"));
				Task taskCopy = t.CloneBinary();
				_transHandler.QueueAction(delegate
				                          	{
				                          		_outlook.DeleteTask(taskCopy);
				                          	}, sa);
				oRoot.GetList(t.ListId).Remove(t);
				if (t.HasGoogleId)
				{
					// Drop the deleted copy's Google id so SyncGoogleChanges treats that Google
					// task as not in Outlook.
					outlookGoogleIds.Remove(t.id);
				}
			}
		}

		internal void TreatRecurring(SyncHistory syncHist, TasksRoot outlookRoot)
		{
			// I assume the original is always the oldest one so sort by date ascending and only update the date of duplicates
			List<Task> allTasks = outlookRoot.GetAllTasks();
			// Sorted by creation date, so the oldest task in each recurrence group keeps its
			// Google id. Later tasks with the same id lose it and are dropped from the sync
			// history.
			IOrderedEnumerable<Task> recurriers = allTasks.Where(p => p.IsRecurring).OrderBy(p => p.CreatedAt);
			IEnumerable<IGrouping<string, Task>> rGroups = recurriers.GroupBy(p => p.RecurranceId);
			foreach(IGrouping<string, Task> ig in rGroups)
			{
				List<string> registry = new List<string>();
				foreach(Task t in ig)
				{
					if(registry.Contains(t.id))
					{
						t.id = null;
						_outlook.SetGoogleId(t);
						syncHist.RemoveOutlookId(t.OutlookId);
					}
					else
					{
						registry.Add(t.id);
					}
				}
			}
		}

		public virtual void SaveSyncHistory()
		{
			Trace.WriteLine("Saving sync history");
			TasksRoot outlookTasks = _outlook.GetOutlookTasks();
			SyncHistory hist = SyncHistory.GetInstance();
			hist.SetData(outlookTasks);
			if (_config.SyncTodoList)
			{
				List<Task> todo = _outlook.GetTodoList(false);
				if(todo != null)
				{
					hist.AddIdsFromList(todo);
				}
			}
			hist.Save();
		}

		internal void SyncMails(TasksRoot googleRoot)
		{
			SyncMails(googleRoot, null);
		}
		
		internal void SyncMails(TasksRoot googleRoot, TaskList oList)
		{
			SyncHistory hist = SyncHistory.GetInstance();
			_syncHist = hist;
			// Create mail-tasks
			Trace.WriteLine("Synchronizing mails...");
			TaskList gList = GetOrCreateTodoList(googleRoot);

			if (oList == null)
				oList = GetOutlookTodoList();

			oList = FilterSimilarMails(oList);

			HandleListChange(googleRoot, oList, gList);
			
			Trace.WriteLine("MailSync: Iterating Outlook tasks...");
			IterateOutlookTasks(oList, gList);

			Trace.WriteLine("MailSync: Iterating Google tasks...");
			IterateGoogleTasks(oList, gList);
			CommitCurrent();
		}

		private void HandleListChange(TasksRoot googleRoot, TaskList oList, TaskList gList)
		{
			Trace.WriteLine("MailSync: Checking for astray mail tasks at Google...");
			// This is a very fringe case, but I want to handle it if someone changed "Follow-up" folder
			IEnumerable<SyncHistory.GoogleOutlookPair> storedMails = _syncHist.GoogleIdTaskTypeMap.Where(p => p.IsMail);
			foreach(SyncHistory.GoogleOutlookPair map in storedMails)
			{
				Task gTask = googleRoot.FindTask(map.GoogleId);
				Task oTask = oList.GetTask(map.GoogleId);
				// A mail task found in another Google list is moved into the to-do list, and its
				// new list id is stored back to Outlook at commit.
				if(gTask != null && oTask != null && gTask.ListId != gList.id)
				{
					SyncReason moveReason = new SyncReason("Mail task at Google resides in wrong folder");
					MoveTask(googleRoot, gTask, gTask.ParentList, gList, moveReason);
					_tasksWithChangedIds.Add(oTask, gTask);
					gList.AddTask(gTask);
				}
			}
		}

		/// <summary>
		/// Keeps one task per mail id, choosing the last one that has a Google id, or else the
		/// first one found.
		/// </summary>
		public TaskList FilterSimilarMails(TaskList oList)
		{
			TaskList ret = new TaskList();
			List<string> mailIds = new List<string>();
			foreach(Task t in oList.child_entity)
			{
				if(!mailIds.Contains(t.MailId))
				{
					mailIds.Add(t.MailId);
				}
			}
			foreach(string strId in mailIds)
			{
				Task remainingOne = null;
				foreach(Task t in oList.child_entity)
				{
					if(t.MailId == strId)
					{
						if(remainingOne == null || t.HasGoogleId)
						{
							remainingOne = t;
						}
					}
				}
				if(remainingOne != null)
				{
					ret.child_entity.Add(remainingOne);
				}
			}
			return ret;
		}

		private void IterateGoogleTasks(TaskList oList, TaskList gList)
		{
			// find google items not present at outlook => DeleteItem but set flag on task that deletion has been handled. GhostTasks not needed as outlook items are immutable (just flagged gone)
			foreach (Task gTask in gList.Tasks)
			{
				Task oTask = oList.GetTask(gTask.id);
				if (oTask == null)
				{
					bool isMail = _syncHist.IsItemWithIdAsMail(gTask.GoogleId);
					if (isMail)
					{
						DeleteGoogleMailTask(gTask);
						// Also clears the Google id on the Outlook item, found through the sync
						// history, so the mail is treated as unsynced.
						ClearGoogleIdOfTask(gTask);
					}
				}
			}
		}

		private void ClearGoogleIdOfTask(Task gTask)
		{
			OutlookId outlookId = _syncHist.GetOutlookIdFor(gTask.GoogleId);
			if (outlookId == null)
			{
				return;
			}
			Task clone = gTask.Clone();
			clone.OutlookId = outlookId;
			clone.id = null;
			clone.IsMail = true;
			_outlook.SetGoogleId(clone);
		}

		private void IterateOutlookTasks(TaskList oList, TaskList gList)
		{
			// find ol items not present at google => CreateItem + Save googleId-outlookId 
			foreach (Task oTask in oList.child_entity)
			{
				if (oTask.HasGoogleId)
				{
					CheckForChanges(oTask, gList);
				}
				else
				{
					Task gClone = CreateMailTaskAtGoogle(oTask, gList);
					// Recorded so the id Google gives the new task is written back to the mail at
					// commit.
					_tasksWithChangedIds.Add(oTask, gClone);
				}
			}
		}

		private void CheckForChanges(Task oTask, TaskList gList)
		{
			// find items at google not at outlook
			Task gTask = gList.GetTask(oTask.id);
			// A mail task that is missing or completed at Google has its Outlook flag removed, and
			// the completed Google task is deleted.
			if(gTask == null || gTask.completed)
			{
				RemoveFlag(oTask);
				if (gTask != null)
				{
					DeleteGoogleMailTask(gTask);
				}
			}
			else
			{
				// Due dates are resolved by the newer side. The name always follows Outlook.
				if(gTask.TaskDate != oTask.TaskDate)
				{
					SyncReason reason = new SyncReason("Mail due date mismatch", gTask.LastModified, oTask.LastModified);
					if (gTask.LastModified > oTask.LastModified)
					{
						oTask.TaskDate = gTask.TaskDate;
						oTask.OutlookId = _syncHist.GetOutlookIdFor(oTask.GoogleId);
						UpdateOutlookMail(oTask, reason);
					}
					else
					{
						gTask.name = oTask.name;
						gTask.TaskDate = oTask.TaskDate;
						UpdateGoogleMailTask(gTask, reason);
					}
				}
				if (gTask.name != oTask.name)
				{
					gTask.name = oTask.name;
					UpdateGoogleMailTask(gTask, new SyncReason("Mail subject mismatch"));
				}
			}

		}

		protected virtual Task CreateMailTaskAtGoogle(Task oTask, TaskList list)
		{
			SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.CreateTask, oTask, new SyncReason("Exists in Outlook, not at Google"));
			Task clone = oTask.Clone();
			_transHandler.QueueAction(delegate
			                          	{
			                          		_google.CreateTask(list, clone);
			                          	}, sa);
			list.Tasks.Add(clone);
			return clone;
		}

		private TaskList GetOutlookTodoList()
		{
			List<Task> oList = _outlook.GetTodoList(true);
			TaskList ret = new TaskList("TODO-list");
			if (oList != null)
			{
				ret.child_entity.AddRange(oList);
			}
			return ret;
		}

		private void DeleteGoogleMailTask(Task gTask)
		{
			SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.DeleteTask, gTask, new SyncReason("Mail unflagged at Outlook"));
			Task gClone = gTask.Clone();
			_transHandler.QueueAction(delegate
			                          	{
			                          		_google.DeleteTask(gClone);
			                          	}, sa);
		}

		private void UpdateGoogleMailTask(Task gTask, SyncReason reason)
		{
			SyncAction sa = LogAction(SyncDirection.OutlookToGoogle, SyncType.UpdateTask, gTask, reason);
			Task gClone = gTask.Clone();
			_transHandler.QueueAction(delegate
			                          	{
			                          		_google.UpdateTask(gClone);
			                          	}, sa);
		}

		private void UpdateOutlookMail(Task oTask, SyncReason reason)
		{
			SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.UpdateTask, oTask, reason);
			_transHandler.QueueAction(delegate
			                          	{
			                          		_outlook.UpdateMail(oTask);
			                          	}, sa);
		}

		private void RemoveFlag(Task oTask)
		{
			SyncAction sa = LogAction(SyncDirection.GoogleToOutlook, SyncType.UpdateTask, oTask, new SyncReason("Task completed at Google"));
			_transHandler.QueueAction(delegate
			                          	{
			                          		_outlook.RemoveMailFlag(oTask);
			                          	}, sa);
		}


		protected virtual TaskList GetOrCreateTodoList(TasksRoot googleRoot)
		{
			TaskList gList = googleRoot.GetListByName(_config.TodoListGoogleName);
			if (gList == null)
			{
				// List does not exist at google, create it.
				gList = new TaskList(_config.TodoListGoogleName);
				SyncAction csa = LogAction(SyncDirection.OutlookToGoogle, SyncType.CreateList, gList, new SyncReason("No list with that name at Google"));
				googleRoot.lists.Add(gList);
				_transHandler.QueueAction(delegate
				                          	{
				                          		_google.CreateList(gList);
				                          	}, csa);
				// The list must exist at Google before tasks are moved or created in it, so it is
				// committed right away.
				CommitCurrent(); //cannot work unless any new list is added prior to the move operation
			}
			return gList;
		}
	}
}
