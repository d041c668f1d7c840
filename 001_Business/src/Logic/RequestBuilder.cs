/*
 * Builds the GoogleAction objects that describe task and list changes, one action per call, and
 * wraps them in a GoogleRequest stamped with client_version and GoogleApi.LatestSyncPoint. Tasks
 * and lists are named by their GoogleId. The builder holds no state besides the version number, so
 * its methods can be called in any order.
 */
using System;
using Business.Entities.Actions;
using Business.Entities;

namespace Business.Logic
{
    class RequestBuilder
    {
        /// <summary>
        /// Sent with every request built by CreateRequest.
        /// </summary>
        private long client_version = 12653266;

        /// <summary>
        /// An empty list gets index 0 and no prior sibling. Otherwise a task already in the list goes
        /// after the task before it there (first: at the top), and one not in it after the last child.
        /// The index follows the largest: for example, with indices up to 4 the new task gets index 5.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction CreateTask(TaskList parentList, Task task)
        {
            // Throws before building anything when the list or its GoogleId is missing. The list
            // id fills both list_id and parent_id, so new tasks are placed directly under the
            // list.
            if (parentList == null || string.IsNullOrEmpty(parentList.GoogleId))
            {
                throw new ArgumentException("ParentList list not specified");
            }
            
            GoogleAction a = new GoogleAction();
            a.action_type = "create";
            a.index = 0;

            a.entity_delta = new EntityDelta();
            a.entity_delta.name = task.name;
            a.entity_delta.entity_type = "TASK";

            a.dest_parent_type = "GROUP";
            a.entity_delta.notes = task.notes;
            a.entity_delta.task_date = task.task_date;
            a.entity_delta.completed = task.completed;

            a.list_id = parentList.GoogleId;
            a.parent_id = parentList.GoogleId;

            // A null child list is treated like an empty one.
            if (parentList.child_entity != null && parentList.child_entity.Count > 0)
            {
                Task lastTask = parentList.child_entity[parentList.child_entity.Count - 1];
                // Example: with children [A, B, C], task B gets prior sibling A, task A gets none,
                // and a task not in the list gets C.
                int at = parentList.child_entity.IndexOf(task);
                if (at >= 0)
                    lastTask = at > 0 ? parentList.child_entity[at - 1] : null;
                a.prior_sibling_id = lastTask == null ? null : lastTask.GoogleId;
                a.index = parentList.GetMaxIndex() + 1;
            }

            return a;
        }

        /// <summary>
        /// Move between lists: carries only ids, and no prior sibling is set.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction MoveTask(Task task, string sourceListId, string targetListId, string targetParentId)
        {
            return new GoogleAction()
            {
                action_type = "move",
                id = task.GoogleId,
                source_list = sourceListId,
                dest_list = targetListId,
                dest_parent = targetParentId,
            };
        }

        /// <summary>
        /// Move within the task's own list. The source is the first entry of task.list_id, a null
        /// destParent means the list itself, and a null priorTask leaves prior_sibling_id unset.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction MoveTaskAfter(Task task, Task priorTask, string destParent)
        {
            GoogleAction a = new GoogleAction();

            // Indexes list_id directly, so a null or empty list_id throws before the null check
            // below.
            string sourceList = task.list_id[0];

            if (sourceList == null)
            {
                throw new ArgumentException("ListId null when attempting internal list move");
            }

            a.action_type = "move";
            a.id = task.GoogleId;

            if (priorTask != null)
            {
                a.prior_sibling_id = priorTask.GoogleId;
            }

            a.source_list = sourceList;

            if (destParent == null)
            {
                destParent = sourceList;
            }

            a.dest_parent = destParent;

            return a;
        }

        /// <summary>
        /// Sends name, notes, date and completion together, so every call fills all four fields of
        /// the delta.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction UpdateTask(Task task)
        {
            GoogleAction a = new GoogleAction();
            a.action_type = "update";
            a.id = task.GoogleId;

            a.entity_delta = new EntityDelta();
            a.entity_delta.name = task.name;
            a.entity_delta.notes = task.notes;
            a.entity_delta.task_date = task.task_date;
            a.entity_delta.completed = task.completed;

            return a;
        }

        /// <summary>
        /// Deletion is an update whose delta sets deleted; nothing else in the delta is filled.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction DeleteTask(string id)
        {
            GoogleAction a = new GoogleAction();
            a.action_type = "update";
            a.id = id;

            a.entity_delta = new EntityDelta();
            a.entity_delta.deleted = true;

            return a;
        }

        /// <summary>
        /// Same shape as DeleteTask; only IsDeleteListAction tells the two apart.
        /// </summary>
        internal Business.Entities.Actions.GoogleAction DeleteList(string id)
        {
            GoogleAction a = new GoogleAction();
            a.IsDeleteListAction = true;
            a.action_type = "update";
            a.id = id;
            a.entity_delta = new EntityDelta();
            a.entity_delta.deleted = true;
            return a;
        }

        /// <summary>
        /// current_list_id repeats the list's own id, as in UpdateList.
        /// </summary>
        internal GoogleAction RenameList(string id, string newName)
        {
            GoogleAction a = new GoogleAction();
            a.action_type = "update";
            a.id = id;
            a.current_list_id = id;

            a.entity_delta = new EntityDelta();
            a.entity_delta.name = newName;
            return a;
        }

        /// <summary>
        /// Unlike RenameList, this also sends list_metadata.
        /// </summary>
        internal GoogleAction UpdateList(TaskList list)
        {
            GoogleAction a = new GoogleAction();
            a.action_type = "update";
            a.id = list.GoogleId;
            a.current_list_id = list.GoogleId;

            a.entity_delta = new EntityDelta();
            a.entity_delta.name = list.name;
            a.entity_delta.list_metadata = list.list_metadata;
            return a;
        }

        /// <summary>
        /// No id is set; the entity type GROUP marks the new entity as a list, the same type
        /// CreateTask uses for a task's parent.
        /// </summary>
        internal GoogleAction CreateList(string name)
        {
            GoogleAction a = new GoogleAction();
            a.action_type = "create";

            a.entity_delta = new EntityDelta();
            a.entity_delta.name = name;
            a.entity_delta.entity_type = "GROUP";
            return a;
        }

        /// <summary>
        /// Fetches all entries of one list, leaving out deleted ones.
        /// </summary>
        internal GoogleAction GetList(string id)
        {
            return new GoogleAction()
            {
                action_type = "get_all",
                get_deleted = false,
                list_id = id,
            };
        }

        /// <summary>
        /// Each call takes the sync point that is current at that moment.
        /// </summary>
        internal GoogleRequest CreateRequest()
        {
            return new GoogleRequest(client_version, GoogleApi.LatestSyncPoint);
        }
    }
}
