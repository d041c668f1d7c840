using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.IO;
using Business.Entities.Actions;

namespace Business.Entities
{
    /// <summary>
    /// Error report sent to the maker (XML through ObjectStreamer). ErrorPackage14 is its older
    /// copy, kept to read old reports.
    /// </summary>
    [Serializable]
    public class ErrorPackage
    {
        public string OutputLog;
        public string Version;
        public List<HttpLog> HttpLogs;
        public string ExceptionStackTrace;
        public string ExceptionMessage;
        public string TraceOutput;
        public string Email;
        public bool ContactMe;
        public string OutlookVersion;

        public void SetException(Exception ex)
        {
            this.ExceptionStackTrace = ex.StackTrace;
            this.ExceptionMessage = ex.Message;
        }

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

        /// <summary>
        /// -1 means no checkpoint has been recorded yet.
        /// </summary>
        public int LastCheckPoint = -1;

        public ErrorPackage()
        {
            Reset();
            try
            {
                Version = "N/A (100)";
                Version = Context.GetAssemblyVersion();
            }
            catch (Exception)
            {
            }
        }

        public string SerializeToString()
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter s = new System.IO.StringWriter(sb))
            {
                XmlSerializer ser = new XmlSerializer(GetType());
                ser.Serialize(s, this);
            }
            return sb.ToString();
        }

        internal void Reset()
        {
            this.LastCheckPoint = -1;
            this.HttpLogs = new List<HttpLog>();
        }

        public void AddHttpLog(HttpLog log)
        {
            HttpLogs.Add(log);
        }

        public HttpLog AddNewHttpLog(string url, int checkPoint)
        {
            HttpLog old = new HttpLog(url, checkPoint);
            HttpLogs.Add(old);
            return old;
        }

        public HttpLog AddNewHttpLog(string url, CookieCollection cookiesIn, int checkPoint)
        {
            HttpLog old = new HttpLog(url, checkPoint);
            old.CookiesIn = cookiesIn.CloneShallow();
            HttpLogs.Add(old);
            return old;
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
