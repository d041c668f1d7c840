/*
 * Holds one task list with its tasks in child_entity and turns the flat, id-linked form that is
 * loaded into a tree of Task objects. After loading, PostProcess rebuilds Children and ParentTask
 * from child_id and numbers the tasks, while PostProcessNew does the same from Google parent ids
 * and Position. Sibling queries order tasks by Ordinal. Id changes are propagated: SetNewId pushes
 * a list id to all tasks, and ReplaceChildIds rewrites child references. A new list gets a
 * 36-character GUID id, which HasGoogleId treats as temporary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Business.Logic;
using Newtonsoft.Json;

namespace Business.Entities
{
    [Serializable]
    public class TaskList : WelsaviaBusinessBase<TaskList>
    {
        /// <summary>
        /// Name used for a list that has none; ListNameEquals treats it as matching null and empty.
        /// </summary>
        [JsonIgnore]
        public static string DefaultListName = "Default";

        /// <summary>
        /// All tasks of the list in one flat sequence; nesting comes from each task's child_id,
        /// Children and ParentTask.
        /// </summary>
        public List<Task> child_entity;
        public long last_modified;
        public string type;          
        public string id;           
        public string name;

        [XmlIgnore]
        [JsonIgnore]
        public List<Task> Tasks
        {
            get { return child_entity; }
        }

        [XmlIgnore]
        [JsonIgnore]
        public string NameSafe
        {
            get
            {
                if (String.IsNullOrEmpty(name))
                {
                    return DefaultListName;
                }
                return name;
            }
        }

        [XmlIgnore]
        public Dictionary<string, long> list_metadata;

        [XmlIgnore]
        [JsonIgnore]
        public DateTime LastModified
        {
            get { return last_modified.GooglTimeToDateTime(); }
            set { last_modified = value.DateTimeToGoogleTime(); }
        }

        [XmlIgnore]
        [JsonIgnore]
        public TasksRoot Root; //The parent TasksRoot - should be set by the TasksRoot itself when it it opened

        public TaskList()
        {
            child_entity = new List<Task>();
            id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Adds the given tasks directly, without SetParentList, so their ParentList and list ids
        /// are not touched.
        /// </summary>
        public TaskList(params Task[] tasks) : this()
        {
            foreach (Task task in tasks)
            {
                Tasks.Add(task);
            }
        }

        public TaskList(string name) : this()
        {
            this.name = name;
        }

        /// <summary>
        /// Copies identity and metadata but starts with an empty task list; the sorted copies fill
        /// it afterwards.
        /// </summary>
        public TaskList(TaskList taskList) : this()
        {
            name = taskList.name;
            id = taskList.id;
            last_modified = taskList.last_modified;
            Root = taskList.Root;
        }

        [XmlIgnore]
        [JsonIgnore]
        public bool HasGoogleId
        {
            // Any id whose length is not 36, the length of a GUID string, counts as a Google id.
            get { return id != null && id.Length != 36; }
        }

        [JsonIgnore]
        [XmlIgnore]
        public string GoogleId
        {
            get { return HasGoogleId ? id : null; }
        }

        /// <summary>
        /// SetParentList runs first, so either the task's list id or the list's own id is settled
        /// before the task is stored.
        /// </summary>
        public void AddTask(Task task)
        {
            task.SetParentList(this);
            child_entity.Add(task);
        }

        internal void Insert(int index, Task task)
        {
            task.SetParentList(this);
            child_entity.Insert(index, task);
        }

        /// <summary>
        /// Returns a new list object with the same id and the same Task instances in ascending
        /// Ordinal order, and the tasks keep ParentList pointing at this list. OrderBy is stable,
        /// so tasks with equal ordinals keep their original order.
        /// </summary>
        public TaskList SortedByOrdinal()
        {
            var enumerable = child_entity.OrderBy(p => p.Ordinal);
            var taskList = new TaskList(this);
            foreach (Task task in enumerable)
            {
                taskList.child_entity.Add(task);
            }
            return taskList;
        }

        /// <summary>
        /// Same as SortedByOrdinal but descending; tasks with equal ordinals still keep their
        /// original order.
        /// </summary>
        public TaskList SortedByOrdinalDesc()
        {
            var enumerable = child_entity.OrderByDescending(p => p.Ordinal);
            var taskList = new TaskList(this);
            foreach (Task task in enumerable)
            {
                taskList.child_entity.Add(task);
            }
            return taskList;
        }

        public override string ToString()
        {
            int count = child_entity == null ? 0 : child_entity.Count;
            return name + " (" + count + ")";
        }

        /// <summary>
        /// Puts the task in place of the first task with the same id, keeping that position, or
        /// appends it when none matches. The task is then linked to this list, and its list id is
        /// set only when the list has a non-empty id.
        /// </summary>
        internal void Replace(Task task)
        {
            bool replaced = false;
            for (int i = 0; i < child_entity.Count; i++)
            {
                Task current = child_entity[i];
                if (current.id == task.id)
                {
                    child_entity[i] = task;
                    replaced = true;
                    break;
                }
            }
            if (!replaced)
            {
                child_entity.Add(task);
            }
            task.ParentList = this;
            if (!String.IsNullOrEmpty(id))
            {
                task.list_id = new string[1];
                task.list_id[0] = id;
            }
        }

        public int GetMaxIndex()
        {
            // The index of the last task, so an empty list gives -1 and a single task gives 0.
            return child_entity.Count - 1;
        }

        /// <summary>
        /// Linear search by id that returns the first match or null.
        /// </summary>
        public Task GetTask(string id)
        {
            foreach (Task task in child_entity)
            {
                if (task.id == id)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists compare by id only; a non-TaskList argument falls back to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherList = obj as TaskList;
            if (otherList == null)
            {
                return base.Equals(obj);
            }
            return otherList.id.Equals(id);
        }

        /// <summary>
        /// Also clears the task's list id, leaving an array that holds null.
        /// </summary>
        internal void Remove(Task gTask)
        {
            child_entity.Remove(gTask);
            gTask.ListId = 		 null;
        }

        /// <summary>
        /// Returns 0 for an empty list; otherwise returns the highest Ordinal, which may be
        /// negative.
        /// </summary>
        public int GetMaxOrdinal()
        {
            int max = Int32.MinValue;
            foreach (Task task in child_entity)
            {
                if (task.Ordinal > max)
                {
                    max = task.Ordinal;
                }
            }
            if (max == Int32.MinValue)
            {
                return 0;
            }
            return max;
        }

        /// <summary>
        /// Runs after loading. First, each child_id entry found in this list becomes a Children
        /// link with a ParentTask back link, and ids not in the list are skipped. Then the tasks
        /// are numbered and indent levels are set from the roots.
        /// </summary>
        public void PostProcess()
        {
            foreach (Task task in child_entity)
            {
                if (task.child_id != null)
                {
                    foreach (var childId in task.child_id)
                    {
                        Task child = GetTask(childId);
                        if (child != null)
                        {
                            task.Children.Add(child);
                            child.ParentTask = task;
                        }
                    }
                }
            }

            int ordinal = 1;
            // Numbering starts at 1 and changes only tasks still at 0, visiting each task and then
            // its children before moving on. Example: root A with child B, then C, all at 0, gives
            // A 1, B 2 and C 3; B is met again in the top-level loop but already has a number.
            SetOrdinal(child_entity, ordinal);
            foreach (Task task in child_entity)
            {
                if (task.ParentTask == null)
                {
                    SetIndentRec(task, 0);
                }
            }
        }

        /// <summary>
        /// Children sit one level deeper than their parent, so a root is at level 0 and its
        /// grandchild at level 2.
        /// </summary>
        private void SetIndentRec(Task task, int ind)
        {
            task.IndentLevel = ind;
            foreach (Task child in task.Children)
            {
                SetIndentRec(child, ind + 1);
            }
        }

        private int SetOrdinal(List<Task> list, int ordinal)
        {
            foreach (Task task in list)
            {
                if (task.Ordinal == 0)
                {
                    task.Ordinal = ordinal++;
                }
                ordinal = SetOrdinal(task.Children, ordinal);
            }
            return ordinal;
        }

        /// <summary>
        /// Siblings are the tasks with the same ParentTask object, null meaning top level, in
        /// ascending Ordinal; the result includes the task itself.
        /// </summary>
        public List<Task> GetSiblingsSorted(Task task)
        {
            List<Task> siblings = new List<Task>();
            List<Task> list = SortedByOrdinal().child_entity;
            foreach (Task t in list)
            {
                if (t.ParentTask == task.ParentTask)
                {
                    siblings.Add(t);
                }
            }
            return siblings;
        }

        /// <summary>
        /// Returns the sibling just before the task, or null when the task is first or not among
        /// the siblings.
        /// </summary>
        public Task GetPriorSibling(Task task)
        {
            Task priorSibling = null;
            List<Task> list = GetSiblingsSorted(task);
            foreach (Task t in list)
            {
                if (t == task)
                {
                    return priorSibling;
                }
                priorSibling = t;
            }
            return null;
        }

        /// <summary>
        /// Returns the sibling just after the task, or null when the task is last or not found.
        /// </summary>
        public Task GetNextSibling(Task task)
        {
            bool foundOurTask = false;
            List<Task> list = GetSiblingsSorted(task);
            foreach (Task t in list)
            {
                if (foundOurTask)
                {
                    return t;
                }
                if (t == task)
                {
                    foundOurTask = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Detaches the task from its old parent, then links it under the task with newParentId in
        /// this list. An id that matches no task here leaves the task top-level, with ParentTask
        /// null.
        /// </summary>
        public void SetTaskParent(Task task, string newParentId)
        {
            if (task.ParentTask != null)
            {
                task.ParentTask.RemoveChild(task);
            }
            if (newParentId != null)
            {
                var newParent = GetTask(newParentId);
                if (newParent != null)
                {
                    newParent.AddChild(task);
                }
                task.ParentTask = newParent;
            }
            else
            {
                task.ParentTask = null;
            }
        }

        /// <summary>
        /// Children move up to the deleted task's parent. For a top-level task ParentElementId is
        /// the list id, so unless some task in the list has that id, its children become top-level.
        /// The array copy is needed because SetTaskParent removes each child from task.Children
        /// during the loop.
        /// </summary>
        public void DeleteTask(Task task)
        {
            Task[] array = new Task[task.Children.Count];
            task.Children.CopyTo(array);
            foreach (Task child in array)
            {
                SetTaskParent(child, task.ParentElementId);
                child.IndentLevel--;
            }
            child_entity.Remove(task);
        }

        /// <summary>
        /// Rewrites every child_id entry equal to prevId across all tasks; Children is left alone
        /// because it holds objects, not ids.
        /// </summary>
        public void ReplaceChildIds(string prevId, string newId)
        {
            foreach (Task task in child_entity)
            {
                if (task.child_id != null)
                {
                    for (int j = 0; j < task.child_id.Length; j++)
                    {
                        if (task.child_id[j] == prevId)
                        {
                            task.child_id[j] = newId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Also sets each task's list id, keeping every task consistent with the list.
        /// </summary>
        public void SetNewId(string newId)
        {
            id = newId;
            foreach (Task task in child_entity)
            {
                task.ListId = newId;
            }
        }

        /// <summary>
        /// Null, empty and the exact DefaultListName all count as the same name, and the
        /// DefaultListName match here is case-sensitive. Other pairs compare ignoring case, so two
        /// nulls are equal and null never equals a real name.
        /// </summary>
        public static bool ListNameEquals(string one, string two)
        {
            if (one == string.Empty && two == null)
            {
                return true;
            }
            if (one == null && two == string.Empty)
            {
                return true;
            }
            if (one == DefaultListName && two == null)
            {
                return true;
            }
            if (one == DefaultListName && two == string.Empty)
            {
                return true;
            }
            if (one == null && two == DefaultListName)
            {
                return true;
            }
            if (one == string.Empty && two == DefaultListName)
            {
                return true;
            }
           
            return string.Compare(one, two, true) == 0;
        }

        /// <summary>
        /// Links tasks loaded from Google. A parent id that is neither a list known to root nor
        /// this list's id is looked up as a task here, and a parent that is found gets the task
        /// added to its Children, though child_id is not rebuilt. Tasks whose parent cannot be
        /// found are removed afterwards, because removing from the list inside the foreach would
        /// break the enumeration.
        /// </summary>
        internal void PostProcessNew(TasksRoot root, ref int ordinalCounter)
        {
            List<Task> move = new List<Task>();
            foreach (Task task in this.Tasks)
            {
                bool exists = root.GetList(task.ParentElementIdFromGoogle) != null;
                if (!exists && task.ParentElementIdFromGoogle != null && task.ParentElementIdFromGoogle != id)
                {
                    task.ParentTask = GetTask(task.ParentElementIdFromGoogle);
                    if (task.ParentTask == null)
                    {
                        move.Add(task);
                    }
                    else
                    {
                        task.ParentTask.Children.Add(task);
                    }
                }
            }
            foreach(Task moveTask in move)
            {
                Remove(moveTask);
            }

            // Positions are ordered as strings with the default string comparer. Ordinals continue
            // from the caller's counter, so numbering runs on across lists.
            IOrderedEnumerable<Task> sorted = Tasks.OrderBy(p => p.Position);
            foreach (Task task in sorted)
            {
                task.Ordinal = ordinalCounter++;
            }
        }
    }
}
