using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.IO;
using Business.Entities.Actions;

namespace Business.Entities
{
    /// <summary>
    /// Error report sent to the maker (XML through ObjectStreamer). It extends ErrorPackage14, the
    /// older report, which stays to read old reports.
    /// </summary>
    [Serializable]
    public class ErrorPackage : ErrorPackage14
    {
        public string TraceOutput;
        public string Email;
        public bool ContactMe;
        public string OutlookVersion;

        /// <summary>
        /// The message and stack trace of the exception and of each inner exception.
        /// </summary>
        public void SetInfoFromException(Exception ex)
        {
            SetException(ex);
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                ExceptionMessage += Environment.NewLine + "Inner: " + inner.Message;
                ExceptionStackTrace += Environment.NewLine + "Inner: " + inner.StackTrace;
            }
        }
    }

    /// <summary>
    /// Report of a failed sign-in: the HTTP exchanges and the last checkpoint reached.
    /// </summary>
    [Serializable]
    public class LoginErrorPackage : ErrorPackage
    {
        public void AddCheckPoint(int checkPoint)
        {
            LastCheckPoint = checkPoint;
        }
    }

    /// <summary>
    /// Report of a failed sync: a summary of both task trees, the Outlook tasks read and the
    /// pending Google request.
    /// </summary>
    [Serializable]
    public class SyncErrorPackage : ErrorPackage
    {
        public string GoogleTasksMetadata;
        public string OutlookTasksMetadata;
        public TasksRoot OutlookTasks;
        public GoogleRequest GoogleRequest;
        public string TasksInTransaction;

        public void SetGoogleTasksMetadata(TasksRoot root)
        {
            GoogleTasksMetadata = root == null ? null : root.GetSummaryString() + ", sync point " + root.latest_sync_point;
        }

        public void SetOutlookTasksMetadata(TasksRoot root)
        {
            OutlookTasksMetadata = root == null ? null : root.GetSummaryString();
        }

        public void AddTask(Task task)
        {
            if (OutlookTasks == null)
                OutlookTasks = new TasksRoot();
            OutlookTasks.tasks.Add(task);
        }
    }
}
