using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Business.Entities
{
    /// <summary>
    /// What the last sync left behind: the Google ids of the synced tasks and mails with their
    /// Outlook items, and Outlook's last change time. Kept as synchistory.json in
    /// Business.Context.ConfigPath; one instance per process.
    /// </summary>
    public class SyncHistory
    {
        public const string FileName = "synchistory.json";

        private static SyncHistory _instance;

        /// <summary>
        /// One synced item: its Google id, its Outlook item and whether it is a flagged mail.
        /// </summary>
        public class GoogleOutlookPair
        {
            public string GoogleId { get; set; }
            public OutlookId OutlookId { get; set; }
            public bool IsMail { get; set; }
        }

        public DateTime OutlookLastModified { get; set; }

        public List<GoogleOutlookPair> Pairs = new List<GoogleOutlookPair>();

        private static string FilePath
        {
            get { return Path.Combine(Context.ConfigPath, FileName); }
        }

        public static SyncHistory GetInstance()
        {
            if (_instance == null)
            {
                _instance = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<SyncHistory>(File.ReadAllText(FilePath))
                    : new SyncHistory();
            }
            return _instance;
        }

        /// <summary>
        /// Forgets the history: the file is deleted and the next GetInstance starts empty.
        /// </summary>
        public static void Wipe()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
            _instance = null;
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
        }

        [JsonIgnore]
        public ICollection<string> GoogleIds
        {
            get { return new HashSet<string>(Pairs.Select(p => p.GoogleId)); }
        }

        [JsonIgnore]
        public IEnumerable<GoogleOutlookPair> GoogleIdTaskTypeMap
        {
            get { return Pairs; }
        }

        public bool IsItemWithIdAsMail(string googleId)
        {
            return googleId != null && Pairs.Any(p => p.IsMail && p.GoogleId == googleId);
        }

        public OutlookId GetOutlookIdFor(string googleId)
        {
            return Pairs.Where(p => p.GoogleId == googleId).Select(p => p.OutlookId).FirstOrDefault();
        }

        public void RemoveOutlookId(OutlookId outlookId)
        {
            Pairs.RemoveAll(p => outlookId != null && outlookId.Equals(p.OutlookId));
        }

        /// <summary>
        /// Replaces the history with the synced tasks of this Outlook snapshot.
        /// </summary>
        public void SetData(TasksRoot outlookTasks)
        {
            OutlookLastModified = outlookTasks.GetLastModified();
            Pairs = new List<GoogleOutlookPair>();
            AddIdsFromList(outlookTasks.GetAllTasks());
        }

        /// <summary>
        /// Adds the tasks (or mails) that have a Google id.
        /// </summary>
        public void AddIdsFromList(List<Task> tasks)
        {
            foreach (Task t in tasks.Where(t => t.HasGoogleId))
            {
                Pairs.RemoveAll(p => p.GoogleId == t.id);
                Pairs.Add(new GoogleOutlookPair { GoogleId = t.id, OutlookId = t.OutlookId, IsMail = t.IsMail });
            }
        }

        /// <summary>
        /// Forgets the synced tasks but keeps the mails, and saves.
        /// </summary>
        public void WipeTaskHistory()
        {
            Pairs.RemoveAll(p => !p.IsMail);
            Save();
        }
    }
}
