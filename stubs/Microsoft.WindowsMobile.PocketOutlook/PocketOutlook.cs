// Stand-in for Microsoft.WindowsMobile.PocketOutlook (the Windows Mobile device's task store): tasks live in one XML file, path from POCKETOUTLOOK_STORE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    /// <summary>A session on the device store; every read goes to the store file.</summary>
    public class OutlookSession : IDisposable
    {
        public TaskFolder Tasks { get; } = new TaskFolder();
        /// <summary>
        /// Dispose does nothing in this stub, whereas the real session releases its connection to
        /// the device store.
        /// </summary>
        public void Dispose() { }
    }

    public class TaskFolder
    {
        public TaskCollection Items { get { return new TaskCollection(Store.Load()); } }
    }

    public class TaskCollection : IEnumerable<Task>
    {
        readonly List<Task> _tasks;
        internal TaskCollection(List<Task> tasks) { _tasks = tasks; }
        public int Count { get { return _tasks.Count; } }

        /// <summary>Creates a task in the store; Update writes the fields set afterwards.</summary>
        public Task AddNew()
        {
            var t = new Task { ItemId = new ItemId(Store.NextId()) };
            t.Update();
            _tasks.Add(t);
            return t;
        }
        public IEnumerator<Task> GetEnumerator() { return _tasks.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ItemId
    {
        readonly int _id;
        public ItemId(int id) { _id = id; }
        public override string ToString() { return _id.ToString(CultureInfo.InvariantCulture); }
        public override bool Equals(object obj) { return obj is ItemId && ((ItemId)obj)._id == _id; }
        public override int GetHashCode() { return _id; }
    }

    /// <summary>Named custom properties of an item; values are kept as strings.</summary>
    public class PimPropertySet
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public bool Contains(string name) { return Values.ContainsKey(name); }
        public void Add(string name) { if (!Values.ContainsKey(name)) Values[name] = null; }
        public object this[string name]
        {
            get { return Values[name]; }
            set { Values[name] = value; }
        }
    }

    public class Task
    {
        public ItemId ItemId { get; internal set; }
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public string Categories { get; set; } = "";
        public DateTime DueDate { get; set; } = new DateTime(4501, 1, 1);
        public bool Complete { get; set; }
        public PimPropertySet Properties { get; } = new PimPropertySet();

        /// <summary>Writes this item to the store, adding it when it is not there.</summary>
        public void Update() { Store.Save(this, false); }
        public void Delete() { Store.Save(this, true); }
    }

    static class Store
    {
        static readonly object Lock = new object();

        static string Path
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("POCKETOUTLOOK_STORE");
                return string.IsNullOrEmpty(p)
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorsaRio", "device-tasks.xml")
                    : p;
            }
        }

        static XDocument Read()
        {
            return File.Exists(Path) ? XDocument.Load(Path) : new XDocument(new XElement("tasks", new XAttribute("next", 1)));
        }

        internal static List<Task> Load()
        {
            lock (Lock)
            {
                return Read().Root.Elements("task").Select(e =>
                {
                    var t = new Task
                    {
                        ItemId = new ItemId((int)e.Attribute("id")),
                        Subject = (string)e.Attribute("subject") ?? "",
                        Body = (string)e.Attribute("body") ?? "",
                        Categories = (string)e.Attribute("categories") ?? "",
                        DueDate = (DateTime?)e.Attribute("due") ?? new DateTime(4501, 1, 1),
                        Complete = (bool?)e.Attribute("complete") ?? false
                    };
                    foreach (var p in e.Elements("p")) t.Properties[(string)p.Attribute("n")] = p.Value;
                    return t;
                }).ToList();
            }
        }

        internal static int NextId()
        {
            lock (Lock)
            {
                var doc = Read();
                int next = (int?)doc.Root.Attribute("next") ?? 1;
                doc.Root.SetAttributeValue("next", next + 1);
                Write(doc);
                return next;
            }
        }

        internal static void Save(Task t, bool delete)
        {
            lock (Lock)
            {
                var doc = Read();
                var id = t.ItemId.ToString();
                var old = doc.Root.Elements("task").FirstOrDefault(e => (string)e.Attribute("id") == id);
                if (delete)
                {
                    old?.Remove();
                }
                else
                {
                    var e = new XElement("task", new XAttribute("id", id), new XAttribute("subject", t.Subject ?? ""),
                        new XAttribute("body", t.Body ?? ""), new XAttribute("categories", t.Categories ?? ""),
                        new XAttribute("due", t.DueDate), new XAttribute("complete", t.Complete),
                        t.Properties.Values.Select(kv => new XElement("p", new XAttribute("n", kv.Key), kv.Value ?? "")));
                    if (old != null) old.ReplaceWith(e); else doc.Root.Add(e);
                }
                Write(doc);
            }
        }

        static void Write(XDocument doc)
        {
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            Directory.CreateDirectory(dir);
            doc.Save(Path);
        }
    }
}
