/*
 * Root of an in-memory task model: task lists that each hold their tasks, plus a sync point, a
 * response time, results and a flat task list. Lookups search the lists in order and return the
 * first match or null. After a load, PostProcessLoad runs each list's own post-processing. For a
 * newly built model, PostProcessNew passes a shared counter through every list. Both then rename
 * lists named TaskList.DefaultListName to the empty string, which GetListByName treats as the same
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Business.Entities.Actions;

namespace Business.Entities
{

    [Serializable]
    public class TasksRoot : WelsaviaBusinessBase<TasksRoot>
    {
        public long latest_sync_point;
        public long response_time;
        public List<Task> tasks;
        public List<TaskList> lists;
        public List<Result> results;

        public TasksRoot()
        {
            lists = new List<TaskList>();
            tasks = new List<Task>();
        }

        internal void AddTasksToList()
        {
            TaskList list;
            foreach (Task item in tasks)
            {
                // Only the first entry of each task's list_id is used, and that list must already
                // be in lists, since GetList returns null for an unknown id.
                list = GetList(item.list_id[0]);
                list.Replace(item);
            }
        }

        public TaskList GetList(string id)
        {
            foreach (TaskList item in lists)
            {
                if (item != null && item.id == id)
                    return item;
            }

            return null;
        }

        public TaskList GetListByName(string name)
        {
            string itemName;
            // The default list name, an empty name and null are all normalized to the empty string
            // on both sides, and the comparison ignores case. So a search for DefaultListName
            // finds a list that RenameDefaultLists has already emptied.
            if (name == TaskList.DefaultListName)
                name = string.Empty;
            if (name == null)
                name = string.Empty;

            foreach (TaskList item in lists)
            {
                if (item == null)
                    continue;
                itemName = item.name;
                if (itemName == null || itemName == TaskList.DefaultListName)
                    itemName = string.Empty;

                if (string.Compare(name, itemName, true) == 0)
                    return item;
            }

            return null;
        }

        public Task FindTask(string taskId)
        {
            TaskList foundInList = null;
            return FindTask(taskId, out foundInList);
        }

        public Task FindTaskByName(string name)
        {
            List<Task> allTasks = GetAllTasks();
            // Matching is exact and case-sensitive, and the first task in list order is returned.
            return allTasks.Where(p => p.name == name).FirstOrDefault();
        }

        public Task FindTask(string taskId, out TaskList foundInList)
        {
            foundInList = null;
            if (taskId == null)
                return null; // happens when row is not yet synced

            Task foundTask;
            foreach (TaskList item in lists)
            {
                if (item != null)
                {
                    // Lists are searched in order, and the first list whose GetTask finds the id
                    // wins; foundInList reports that list.
                    foundTask = item.GetTask(taskId);
                    if (foundTask != null)
                    {
                        foundInList = item;
                        return foundTask;
                    }
                }
            }

            return null;
        }

        public void PostProcess()
        {
            foreach (TaskList item in lists)
            {
                item.PostProcess();
            }
        }

        public DateTime GetLastModified()
        {
            // Starts at DateTime.MinValue, which is what comes back when there are no tasks at
            // all.
            DateTime date = DateTime.MinValue;
            foreach (TaskList item in lists)
            {
                foreach (Task task in item.child_entity)
                {
                    if (task.LastModified > date)
                        date = task.LastModified;
                }
            }
            return date;
        }

        internal void Add(TaskList newList)
        {
            lists.Add(newList);
            // Sets the back-reference from the list to this model.
            newList.Root = this;
        }

        internal void Replace(TaskList newList)
        {
            // NOTE in order to preserve the ordering of the lists,
            // we need to explicitly search the lists for an existing list
            // to replace
            bool replaced = false;
            for (int i = 0; i < lists.Count; i++)
            {
                if (lists[i].id == newList.id)
                {
                    // For example, with lists A, B and C, a new B replaces the old one in the
                    // middle, while a list with an unknown id is appended after C.
                    lists[i] = newList;
                    replaced = true;
                    break;
                }
            }
            if (!replaced)
                lists.Add(newList);
            newList.Root = this;
        }

        public void MoveTask(Task gTask, TaskList sourceList, TaskList destList)
        {
            // Both membership checks run before any change, so an invalid move throws and leaves
            // both lists as they were.
            if (!sourceList.child_entity.Contains(gTask))
                throw new ArgumentException("Move: source list does not contain task " + gTask);
            if (destList.child_entity.Contains(gTask))
                throw new ArgumentException("Move: destination list already contains task " + gTask);

            sourceList.Remove(gTask);
            destList.AddTask(gTask);
        }

        internal void PostProcessLoad()
        {
            PostProcess();
            RenameDefaultLists();
        }

        internal void PostProcessNew()
        {
            int index = 1;
            foreach (TaskList tl in lists)
            {
                // The same counter, starting at 1, is passed by reference to each list in order,
                // so whatever one list advances it by carries over to the next.
                tl.PostProcessNew(this, ref index);
            }
            RenameDefaultLists();
        }

        private void RenameDefaultLists()
        {
            foreach (TaskList tl in lists)
            {
                if (tl.name == TaskList.DefaultListName)
                    tl.name = string.Empty;
            }
        }

        public List<Task> GetAllTasks()
        {
            List<Task> allTasks = new List<Task>();
            foreach (TaskList tl in lists)
            {
                foreach (Task task in tl.child_entity)
                {
                    allTasks.Add(task);
                }
            }
            return allTasks;
        }

        public string RenderAsString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TaskList li in lists)
            {
                sb.Append("---LIST--- [" + li.name + "]" + Environment.NewLine);
                foreach (Task task in li.child_entity)
                    sb.Append(task.ToString() + " GID=" + task.GoogleId + ", LastMod=" + task.LastModified + Environment.NewLine);
            }
            return sb.ToString();
        }

        public string GetDuplicateListName()
        {
            List<string> names = new List<string>();
            foreach (TaskList li in lists)
            {
                // Names are compared upper-cased, so "Work" followed by "work" returns "work", the
                // later of the two.
                if (names.Contains(li.name.ToUpper()))
                    return li.name;
                names.Add(li.name.ToUpper());
            }
            return null;
        }

        public string GetSummaryString()
        {
            string s = lists.Count + " lists with ";
            foreach (TaskList li in lists)
            {
                // For two lists holding 3 and 5 tasks this builds "2 lists with 3, 5,  tasks in
                // each respectively".
                s += li.child_entity.Count + ", ";
            }
            s += " tasks in each respectively";
            return s;
        }

        public void AddTaskInList(Task task, string listName)
        {
            TaskList li = GetListByName(listName);
            if (li == null)
            {
                li = new TaskList(listName);
                // A new list takes the task's ListId only when that id is not a temporary one;
                // otherwise the id from the TaskList constructor is kept.
                if (!task.HasTempListId)
                    li.id = task.ListId;
                
                lists.Add(li);
            }
            li.AddTask(task);
        }
    }
}
