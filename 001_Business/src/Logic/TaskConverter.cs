/*
 * Converts tasks and lists between this program's entities and the Google Tasks API data types, as
 * extension methods. Going out, temporary GUID ids are not sent and dates become midnight strings.
 * Coming in, Google's status, dates, parent and position are copied onto a new Task, and its tree
 * links are resolved later from ParentElementIdFromGoogle.
 */
using System;
using Business.Entities;

namespace Business.Logic
{
    public static class TaskConverter
    {
        private const string StatusCompleted = "completed";
        private const string StatusIncomplete = "needsAction";

        // Conversions to Google API object C# types

        public static global::Google.Apis.Tasks.v1.Data.Task ToApiTask(this Task task)
        {
            // Id is set only for a Google id, so a new task goes out without one; Parent carries
            // the parent task id or the list id.
            var apiTask = new global::Google.Apis.Tasks.v1.Data.Task();
            apiTask.Title = task.name;
            apiTask.Notes = task.notes;
            if (task.HasGoogleId)
            {
                apiTask.Id = task.id;
            }
            apiTask.Status = task.completed ? StatusCompleted : StatusIncomplete;
            apiTask.Due = DateToString(task.TaskDate);
            apiTask.Parent = task.ParentElementId;
            return apiTask;
        }

        private static string DateToString(DateTime dateTime)
        {
            // Dates before the start of 1971, including the MinValue used for no date, become null
            // so no due date is sent. Otherwise only the day is kept, followed by a fixed midnight
            // time with zero offset.
            if (dateTime < new DateTime(1971, 1, 1))
            {
                return null;
            }
            string str = dateTime.ToString("yyyy-MM-dd'T'") + "00:00:00.000-00:00";
            return str;
        }

        // Conversions from Google API object C# types

        public static Task ToMyTask(this global::Google.Apis.Tasks.v1.Data.Task inTask, string parentListId)
        {
            Task task = new Task();
            task.name = inTask.Title;
            task.notes = inTask.Notes;
            task.ListId = parentListId;

            // Replaces the GUID that the constructor assigned; a null Id from the API leaves the
            // task with a null id.
            task.id = inTask.Id;

            task.LastModified = StringToDate(inTask.Updated);
            task.completed = inTask.Status == StatusCompleted;
            // A missing or unparsable due string becomes MinValue before the conversion to UTC.
            task.TaskDate = StringToDate(inTask.Due).ToUniversalTime();

            task.ParentElementIdFromGoogle = inTask.Parent;
            task.Position = inTask.Position;
            task.notes = ConvertToWindowsNewLine(task.notes);
            return task;
        }

        /// <summary>
        /// Removes every carriage return, then turns each line feed into a CR LF pair. Unix and
        /// Windows line ends therefore both come out as CR LF, and a lone CR is dropped.
        /// </summary>
        private static string ConvertToWindowsNewLine(string str)
        {
            if (str == null)
                return str;
            str = str.Replace("\r", "");
            str = str.Replace("\n", "\r\n");
            return str;
        }

        public static global::Google.Apis.Tasks.v1.Data.TaskList ToApiList(this Business.Entities.TaskList list)
        {
            global::Google.Apis.Tasks.v1.Data.TaskList apiList = new global::Google.Apis.Tasks.v1.Data.TaskList();
            // NameSafe gives the default name for an empty one, so the list title sent is never
            // empty.
            apiList.Title = list.NameSafe;
            if (list.HasGoogleId)
            {
                apiList.Id = list.id;
            }
            return apiList;
        }

        // STATIC STUFF

        private static DateTime StringToDate(string date)
        {
            // A null string and text that DateTime.Parse rejects both give MinValue, the value
            // used here for no date.
            try
            {
                if (date != null)
                {
                    var parse = DateTime.Parse(date);
                    return parse;
                }
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }
    }
}
