/*
 * Models one task as exchanged with Google, in snake_case fields and id, plus local Outlook and
 * tree state that JSON output leaves out. A task starts with a random GUID id that counts as
 * temporary until a Google id replaces it, and HasGoogleId, HasTempGoogleId and GoogleId tell
 * these apart through StringUtil.IsGuid. The hierarchy is kept twice: as the Children list of live
 * objects and as the child_id array of ids, which AddChild and RemoveChild rebuild together.
 * ParentTask and ParentList link upward, and SetNewId keeps the list's child_id arrays in step.
 * Dates are stored as eight-digit strings and Google time stamps behind DateTime properties.
 */
using System;
using System.Xml.Serialization;
using Business.Entities.Actions;
using Business.Entities.Config;
using Business.Logic;
using Newtonsoft.Json;

namespace Business.Entities
{
    [Serializable]
    public class Task : WelsaviaBusinessBase<Task>
    {
        /// <summary>
        /// Length of a GUID in its default hyphenated string form, as Guid.ToString produces it.
        /// </summary>
        public const int LengthOfGuid = 36;
        public string name { get; set; }

        public string notes { get; set; }

        /// <summary>
        /// Ids of the direct children, kept in the order of Children by SetChildIdFromList;
        /// TaskList.PostProcess reads it to rebuild Children after loading.
        /// </summary>
        public string[] child_id;

        /// <summary>
        /// Only the first element is used, through ListId.
        /// </summary>
        public string[] list_id;

        public bool deleted;

        public long last_modified;

        public bool completed;
        
        /// <summary>
        /// Eight digits of year, month and day, or empty when there is no date; see TaskDate.
        /// </summary>
        public string task_date;

        private string _id;

        public string id
        {
            get { return _id; }
            set { this._id = value; }
        }

        public string Position { get; set; }

        /// <summary>
        /// Shared by all instances; each constructor call takes the next value for _objId.
        /// </summary>
        private static int _objCounter;
        private int _objId;

        [JsonIgnore]
        public OutlookId OutlookId;
        /// <summary>
        /// Live Outlook object, held only at run time and left out of XML, JSON and binary
        /// serialization.
        /// </summary>
        [XmlIgnore, JsonIgnore, NonSerialized] public object OutlookTask;

        [JsonIgnore]
        public bool IsDirtyInOutlook;

        /// <summary>
        /// Back reference set by TaskList when the task is added or replaced. It is not serialized,
        /// so it is null after loading until it is set again.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [NonSerialized]
        public TaskList ParentList;

        [JsonIgnore]
        public DateTime CreatedAt;


        [JsonIgnore]
        public int Ordinal;

        [JsonIgnore] public int IndentLevel;

        /// <summary>
        /// Null for a top-level task. Not serialized; TaskList.PostProcess rebuilds it from
        /// child_id.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [NonSerialized]
        public Task ParentTask;

        [XmlIgnore]
        [JsonIgnore]
        public bool IsRecurring;


        /// <summary>
        /// Parent id as read from Google, which may be a task id or the list id;
        /// TaskList.PostProcessNew resolves it into ParentTask.
        /// </summary>
        [JsonIgnore]
        public string ParentElementIdFromGoogle;

        /// <summary>
        /// The setter replaces the whole array with a one-element array, so a null value gives an
        /// array holding null rather than a null array; HasTempListId treats both as temporary.
        /// </summary>
        [JsonIgnore]
        public string ListId
        {
            get
            {
                if (list_id == null)
                {
                    return null;
                }
                return list_id[0];
            }
            set
            {
                list_id = new string[1];
                list_id[0] = value;
            }
        }

        public bool HasTempListIdInOutlook { get; set; }

        /// <summary>
        /// True for a non-null id that is not a GUID, meaning it did not come from the
        /// constructor's Guid.NewGuid.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool HasGoogleId
        {
            get { return id != null && !StringUtil.IsGuid(id); }
        }

        [XmlIgnore]
        [JsonIgnore]
        public bool HasTempGoogleId
        {
            get { return StringUtil.IsGuid(id); }
        }

        /// <summary>
        /// Temporary means no list id at all or a GUID; only a non-GUID first entry counts as a
        /// real list id.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool HasTempListId
        {
            get { return list_id == null || list_id.Length == 0 || list_id[0] == null || StringUtil.IsGuid(list_id[0]); }
        }

        [JsonIgnore]
        public string GoogleId
        {
            get { return HasGoogleId ? id : null; }
        }

        /// <summary>
        /// Every new task gets a fresh GUID id, so it counts as temporary until SetNewId or an
        /// assignment to id puts a Google id in place.
        /// </summary>
        public Task()
        {
            id = Guid.NewGuid().ToString();
             _objId = _objCounter++;
        }

        public Task(string name) : this()
        {
            this.name = name;
        }

        [XmlIgnore]
        [JsonIgnore]
        public DateTime LastModified
        {
            // Converts the Google time stamp with the GooglTimeToDateTime extension; the setter
            // uses the reverse conversion.
            get { return last_modified.GooglTimeToDateTime(); }
            set { last_modified = value.DateTimeToGoogleTime(); }
        }

        [XmlIgnore]
        [JsonIgnore]
        public string ParentElementId
        {
            // Returns the parent task's id for a nested task and the list id otherwise;
            // TaskConverter sends this value as the Google parent.
            get { return ParentTask != null ? ParentTask.id : ListId; }
        }

        [XmlIgnore]
        [JsonIgnore]
        public DateTime TaskDate
        {
            // An empty or unparsable string yields DateTime.MinValue, which the code uses to mean
            // no date.
            get
            {
                if (string.IsNullOrEmpty(task_date))
                {
                    return DateTime.MinValue;
                }
                try
                {
                    // Only the exact eight-digit form parses; anything else falls through to the
                    // catch.
                    var parsedDate = DateTime.ParseExact(task_date, GoogleStringDateFormat, new System.Globalization.DateTimeFormatInfo());
                    return parsedDate;
                }
                catch (Exception)
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                // Years past 4000 count as no date, so such values clear the date instead of being
                // stored.
                if (value.Year > 4000)
                {
                    value = DateTime.MinValue;
                }
                if (value == DateTime.MinValue)
                {
                    // An empty string, not null, marks no date; the getter treats empty and null
                    // the same.
                    task_date = "";
                    return;
                }
                task_date = value.ToString(GoogleStringDateFormat);
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public OutlookFolder OutlookFolder { get; set; }

        private const string GoogleStringDateFormat = "yyyyMMdd";

        [XmlIgnore]
        [JsonIgnore]
        public bool HasTaskDate
        {
            get { return TaskDate != DateTime.MinValue; }
            // Setting true keeps an existing date or else sets today's date; setting false clears
            // the date.
            set { if (value) { if(TaskDate == DateTime.MinValue) TaskDate = DateTime.Today; } else TaskDate = DateTime.MinValue; }
        }

        [XmlIgnore]
        [JsonIgnore]
        public string DateStringShort
        {
            get { return HasTaskDate ? TaskDate.ToShortDateString() : "N/A"; }
        }

        public bool IsMail { get; set; }

        public bool IsMailMarkedAsTask { get; set; }

        public String FlagRequest { get; set; }

        public String RecurranceId { get; set; }

        /// <summary>
        /// Live child objects in order. Not serialized; TaskList.PostProcess rebuilds it from
        /// child_id.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        [JsonIgnore]
        public System.Collections.Generic.List<Task> Children = new System.Collections.Generic.List<Task>();

        public string MailId { get; set; }

        public string GetShortName()
        {
            return name.Chop(25);
        }

        public override string ToString()
        {
            string completedString = completed ? "[X]" : "[ ]";
            return Ordinal + ":" + completedString + " " + name;
        }

        /// <summary>
        /// Copies the data fields only; id, parent links, list and Outlook state stay as they were.
        /// TaskDate goes through its property, so the date string is rebuilt in the eight-digit
        /// form.
        /// </summary>
        public void CopyProperties(Task source, bool includeOrdinal)
        {
            name = source.name;
            notes = source.notes;
            deleted = source.deleted;
            completed = source.completed;
            TaskDate = source.TaskDate;
            if (includeOrdinal)
            {
                Ordinal = source.Ordinal;
            }
        }

        public bool DataEquals(Task other)
        {
            return DataEquals(other, false, false);
        }

        
        
        
        /// <summary>
        /// Fields are checked in the order id, completed, name, notes, date, and once one differs
        /// the result stays false. Only the first difference is traced, and suppressTrace starts
        /// the traced flag as true so nothing is written. Notes are traced by length, not content.
        /// Example: differing completed and name values give one Completed trace line and false.
        /// </summary>
        public bool DataEquals(Task other, bool ignoreId, bool suppressTrace)
        {
            bool equals = true;
            bool displayedDiffer = suppressTrace;
            if (!ignoreId)
            {
                equals &= other.id == id;
            }
            if (!equals && !displayedDiffer)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("ID Differ: [{0}] vs [{1}]", id, other.id));
                displayedDiffer = true;
            }
            equals &= other.completed == completed;
            if (!equals && !displayedDiffer)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("Completed Differ: [{0}] vs [{1}]", completed, other.completed));
                displayedDiffer = true;
            }
            equals &= other.name.EqualsOrNull(name);
            if (!equals && !displayedDiffer)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("Name Differs: [{0}] vs [{1}]", name, other.name));
                displayedDiffer = true;
            }
            equals &= other.notes.EqualsOrNull(notes);
            if (!equals && !displayedDiffer)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("Note Differs: Length [{0}] vs [{1}]", 
                    GetSafeNotesLength(), other.GetSafeNotesLength()));
                displayedDiffer = true;
            }
            equals &= other.TaskDate.Equals(TaskDate);
            if (!equals && !displayedDiffer)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("Task date Differs: [{0}] vs [{1}]", task_date, other.task_date));
                displayedDiffer = true;
            }
            return equals;
        }

        /// <summary>
        /// Rebuilds child_id after the change so the id array matches Children; the child's
        /// ParentTask is not touched here.
        /// </summary>
        public void AddChild(Task task)
        {
            Children.Add(task);
            SetChildIdFromList();
        }

        private string GetSafeNotesLength()
        {
            return notes == null ? "null" : notes.Length.ToString();
        }

        public void RemoveChild(Task task)
        {
            Children.Remove(task);
            SetChildIdFromList();
        }

        private void SetChildIdFromList()
        {
            child_id = new string[Children.Count];
            for (int i = 0; i < child_id.Length; i++)
            {
                child_id[i] = Children[i].id;
            }
        }

        /// <summary>
        /// Two null parents count as equal; otherwise parents match by id, not by reference. A null
        /// argument throws ArgumentException.
        /// </summary>
        internal static bool ParentTaskEquals(Task one, Task two)
        {
            if (one == null || two == null)
            {
                throw new ArgumentException("Null input in parentTaskEquals");
            }
            if (one.ParentTask == null && two.ParentTask == null)
            {
                return true;
            }
            if (one.ParentTask != null && two.ParentTask == null)
            {
                return false;
            }
            if (one.ParentTask == null && two.ParentTask != null)
            {
                return false;
            }
            return one.ParentTask.id == two.ParentTask.id;
        }

        /// <summary>
        /// Needs ParentList to be set; returns null for the first sibling.
        /// </summary>
        public Task GetPriorTask()
        {
            return ParentList.GetPriorSibling(this);
        }

        /// <summary>
        /// Child references in the list's child_id arrays are rewritten before id changes, because
        /// ReplaceChildIds finds them by the old id.
        /// </summary>
        public void SetNewId(string newId)
        {
            if (ParentList != null)
            {
                ParentList.ReplaceChildIds(id, newId);
            }
            id = newId;
        }

        /// <summary>
        /// Gives the task a fresh temporary GUID id, rewriting child references in the same way.
        /// </summary>
        public void SetNewId()
        {
            this.SetNewId(Guid.NewGuid().ToString());
        }
 
        public int GetChildCountDeep()
        {
            return GetChildCountDeepRec(0);
        }

        /// <summary>
        /// Counts all descendants but not the task itself. For example, a task with one child that
        /// has two children gives 3.
        /// </summary>
        private int GetChildCountDeepRec(int count)
        {
            count += Children.Count;
            foreach (Task child in Children)
            {
                count = child.GetChildCountDeepRec(count);
            }
            return count;
        }

        /// <summary>
        /// Shifts the ordinal of the task and of its whole subtree by n.
        /// </summary>
        public void AddOrdinalDeep(int n)
        {
            Ordinal += n;
            foreach (Task child in Children)
            {
                child.AddOrdinalDeep(n);
            }
        }

        public System.Collections.Generic.List<Task> GetThisAndChildren()
        {
            var list = new System.Collections.Generic.List<Task>();
            GetThisAndChildren(list);
            return list;
        }

        /// <summary>
        /// Pre-order: each task comes before its descendants, with children taken in Children
        /// order.
        /// </summary>
        private void GetThisAndChildren(System.Collections.Generic.List<Task> list)
        {
            list.Add(this);
            foreach (Task child in Children)
            {
                child.GetThisAndChildren(list);
            }
        }
        internal void ResetParentElementConstant()
        {
        }

        /// <summary>
        /// Names longer than five characters are cut to their first five characters plus two dots,
        /// so a nine-letter name becomes five letters followed by "..". Null and short names are
        /// returned as they are.
        /// </summary>
        public string GetShortIdentifier()
        {
            try
            {
                if (name != null && name.Length > 5)
                {
                    return name.Substring(0, 5) + "..";
                }
                return name;
            }
            catch (Exception)
            {
                return "[SOME_TASK]";
            }
        }

        /// <summary>
        /// Leaves the current parent first so the task is not listed under two parents. A null
        /// parent on the other task makes this one top-level.
        /// </summary>
        internal void SetSameParentAs(Task task)
        {
            if (ParentTask != null)
            {
                ParentTask.RemoveChild(this);
            }
            SetNewParent(task.ParentTask);
        }

        internal void SetNewParent(Task parent)
        {
            ParentTask = parent;
            if (ParentTask != null)
            {
                ParentTask.AddChild(this);
            }
        }

        /// <summary>
        /// If the list already has a Google id, or the task has no list id, the task takes the
        /// list's id. Otherwise, a task with a real list id under a list with a temporary id gives
        /// its id to the list, and TaskList.SetNewId spreads that id to every task in the list.
        /// </summary>
        internal void SetParentList(TaskList list)
        {
            ParentList = list;
            if (list.HasGoogleId || ListId == null)
            {
                ListId = list.id;
            }
            else
            {
                if (!HasTempListId)
                {
                    list.SetNewId(ListId);
                }

            }
        }

        /// <summary>
        /// Builds an identifying text from the date and time, sender and subject, joined by spaces.
        /// </summary>
        public void SetMailId(DateTime date, string fromAdr, string subject)
        {
            MailId = date.ToString("dd.MM.yyyy HH:mm:ss")+ " " + fromAdr + " " + subject;
        }
    }
}
