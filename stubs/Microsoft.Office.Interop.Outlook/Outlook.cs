// Stand-in for Microsoft.Office.Interop.Outlook (the Outlook host program, no COM here): folders and items live in one XML store file, path from OUTLOOK_STORE (default in the user's data folder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderInbox = 6, olFolderTasks = 13, olFolderDrafts = 16 }
    public enum OlItemType { olMailItem = 0, olTaskItem = 3 }
    public enum OlUserPropertyType { olText = 1 }

    /// <summary>The store file: nested Folder elements holding Item elements, read and written whole under one lock.</summary>
    internal static class StoreFile
    {
        static readonly object Lock = new object();

        internal static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("OUTLOOK_STORE") ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Outlook", "outlook-store.xml");
            }
        }

        internal static string NewId() { return Guid.NewGuid().ToString("N").ToUpperInvariant(); }

        static XElement NewFolder(string name, OlItemType type, OlDefaultFolders? def)
        {
            var f = new XElement("Folder", new XAttribute("EntryID", NewId()), new XAttribute("Name", name), new XAttribute("Type", type));
            if (def != null) f.SetAttributeValue("Default", def);
            return f;
        }

        /// <summary>Runs f on the store's root and writes the store back; a missing store starts with the standard folders.</summary>
        internal static T Use<T>(bool write, Func<XElement, T> f)
        {
            lock (Lock)
            {
                XDocument doc;
                if (File.Exists(FilePath)) doc = XDocument.Load(FilePath);
                else
                {
                    var top = NewFolder("Personal Folders", OlItemType.olMailItem, null);
                    top.Add(NewFolder("Inbox", OlItemType.olMailItem, OlDefaultFolders.olFolderInbox),
                            NewFolder("Drafts", OlItemType.olMailItem, OlDefaultFolders.olFolderDrafts),
                            NewFolder("Deleted Items", OlItemType.olMailItem, OlDefaultFolders.olFolderDeletedItems),
                            NewFolder("Tasks", OlItemType.olTaskItem, OlDefaultFolders.olFolderTasks));
                    doc = new XDocument(new XElement("Store", new XAttribute("StoreID", NewId()), top));
                    write = true;
                }
                T ret = f(doc.Root);
                if (write)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                    doc.Save(FilePath);
                }
                return ret;
            }
        }

        internal static XElement Find(XElement root, string name, string entryId)
        {
            return root.Descendants(name).FirstOrDefault(e => (string)e.Attribute("EntryID") == entryId);
        }

        internal static MAPIFolder Folder(XElement root, XElement f) { return new MAPIFolder(f, (string)root.Attribute("StoreID")); }

        internal static object Item(XElement root, XElement e)
        {
            string folderId = (string)e.Parent.Attribute("EntryID");
            if ((string)e.Attribute("Class") == "Mail") return new MailItem(new XElement(e), folderId);
            return new TaskItem(new XElement(e), folderId);
        }

        internal static COMException NotFound() { return new COMException("The operation failed. An object could not be found."); }
    }

    public class Application
    {
        public string Version { get { return "14.0.0.0"; } }
        /// <summary>
        /// The namespace type argument is ignored in this stub, whereas Outlook accepts only
        /// "MAPI".
        /// </summary>
        public NameSpace GetNamespace(string type) { return new NameSpace(); }

        public object CreateItem(OlItemType type)
        {
            var ns = new NameSpace();
            if (type == OlItemType.olMailItem) return new MailItem(null, ns.GetDefaultFolder(OlDefaultFolders.olFolderDrafts).EntryID);
            return new TaskItem(null, ns.GetDefaultFolder(OlDefaultFolders.olFolderTasks).EntryID);
        }
    }

    public class ApplicationClass : Application { }

    public class NameSpace
    {
        /// <summary>The top folder of the store.</summary>
        public Folders Folders { get { return StoreFile.Use(false, r => new Folders(r.Elements("Folder").Select(f => StoreFile.Folder(r, f)).ToList())); } }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            return StoreFile.Use(false, r => StoreFile.Folder(r, r.Descendants("Folder").FirstOrDefault(f => (string)f.Attribute("Default") == folder.ToString()) ?? throw StoreFile.NotFound()));
        }

        public MAPIFolder GetFolderFromID(string entryIdFolder, object entryIdStore)
        {
            return StoreFile.Use(false, r => CheckStore(r, entryIdStore) ? StoreFile.Folder(r, StoreFile.Find(r, "Folder", entryIdFolder) ?? throw StoreFile.NotFound()) : throw StoreFile.NotFound());
        }

        public object GetItemFromID(string entryIdItem, object entryIdStore)
        {
            return StoreFile.Use(false, r => CheckStore(r, entryIdStore) ? StoreFile.Item(r, StoreFile.Find(r, "Item", entryIdItem) ?? throw StoreFile.NotFound()) : throw StoreFile.NotFound());
        }

        static bool CheckStore(XElement root, object storeId) { return storeId == null || (string)storeId == (string)root.Attribute("StoreID"); }
    }

    public class Store
    {
        internal Store(string storeId, string displayName) { StoreID = storeId; DisplayName = displayName; }
        public string StoreID { get; private set; }
        public string DisplayName { get; private set; }
    }

    public class MAPIFolder
    {
        readonly XElement _e;
        internal MAPIFolder(XElement e, string storeId) { _e = new XElement(e.Name, e.Attributes()); StoreID = storeId; }

        public string EntryID { get { return (string)_e.Attribute("EntryID"); } }
        public string Name { get { return (string)_e.Attribute("Name"); } }
        public string StoreID { get; private set; }
        public OlItemType DefaultItemType { get { return (OlItemType)Enum.Parse(typeof(OlItemType), (string)_e.Attribute("Type")); } }
        public Items Items { get { return new Items(EntryID); } }
        /// <summary>The store, named after its top folder.</summary>
        public Store Store { get { return StoreFile.Use(false, r => new Store(StoreID, (string)r.Element("Folder").Attribute("Name"))); } }

        public Folders Folders
        {
            get { return StoreFile.Use(false, r => new Folders(StoreFile.Find(r, "Folder", EntryID).Elements("Folder").Select(f => StoreFile.Folder(r, f)).ToList())); }
        }
    }

    /// <summary>Sub folders of a folder; the indexer starts at 1, as in COM collections.</summary>
    public class Folders
    {
        readonly List<MAPIFolder> _list;
        internal Folders(List<MAPIFolder> list) { _list = list; }
        public int Count { get { return _list.Count; } }
        /// <summary>
        /// This stub takes only a 1-based position, whereas Outlook's Folders also accepts a folder
        /// name.
        /// </summary>
        public MAPIFolder this[int index] { get { return _list[index - 1]; } }
    }

    /// <summary>The items of one folder, read from the store when enumerated.</summary>
    public class Items : IEnumerable
    {
        readonly string _folderId;
        internal Items(string folderId) { _folderId = folderId; }

        public int Count { get { return StoreFile.Use(false, r => StoreFile.Find(r, "Folder", _folderId).Elements("Item").Count()); } }

        /// <summary>A new unsaved item in this folder; it gets its EntryID when saved.</summary>
        public object Add(object type)
        {
            // In this stub, a message class string or any item type other than olMailItem gives a
            // TaskItem, whereas Outlook creates the kind of item asked for.
            if (OlItemType.olMailItem.Equals(type)) return new MailItem(null, _folderId);
            return new TaskItem(null, _folderId);
        }

        public IEnumerator GetEnumerator()
        {
            return StoreFile.Use(false, r => StoreFile.Find(r, "Folder", _folderId).Elements("Item").Select(e => StoreFile.Item(r, e)).ToList()).GetEnumerator();
        }
    }

    /// <summary>Fields shared by task and mail items. Setters mark the item unsaved until Save writes it to the store.</summary>
    public abstract class OutlookItem
    {
        internal XElement E;
        string _folderId;

        internal OutlookItem(XElement e, string folderId, string cls)
        {
            E = e ?? new XElement("Item", new XAttribute("Class", cls));
            _folderId = folderId;
            Saved = e != null;
        }

        protected T Get<T>(string name, T def)
        {
            var a = E.Attribute(name);
            return a == null ? def : (T)Convert.ChangeType(typeof(T) == typeof(DateTime) ? (object)(DateTime)a : a.Value, typeof(T));
        }

        protected void Set(string name, object value) { E.SetAttributeValue(name, value); Saved = false; }

        public bool Saved { get; internal set; }
        public string EntryID { get { return Get<string>("EntryID", null); } }
        public DateTime CreationTime { get { return Get("CreationTime", DateTime.Now); } }
        public DateTime LastModificationTime { get { return Get("LastModificationTime", DateTime.Now); } }
        public UserProperties UserProperties { get { return new UserProperties(this); } }

        public object Parent { get { return StoreFile.Use(false, r => StoreFile.Folder(r, StoreFile.Find(r, "Folder", _folderId))); } }

        public void Save()
        {
            if (EntryID == null)
            {
                E.SetAttributeValue("EntryID", StoreFile.NewId());
                E.SetAttributeValue("CreationTime", DateTime.Now);
            }
            E.SetAttributeValue("LastModificationTime", DateTime.Now);
            var copy = new XElement(E);
            StoreFile.Use(true, r =>
            {
                var old = StoreFile.Find(r, "Item", EntryID);
                if (old != null) old.ReplaceWith(copy);
                else (StoreFile.Find(r, "Folder", _folderId) ?? throw StoreFile.NotFound()).Add(copy);
                return 0;
            });
            Saved = true;
        }

        /// <summary>Moves the item to Deleted Items; an item already there is removed for good.</summary>
        public void Delete()
        {
            StoreFile.Use(true, r =>
            {
                var e = StoreFile.Find(r, "Item", EntryID) ?? throw StoreFile.NotFound();
                var deleted = r.Descendants("Folder").First(f => (string)f.Attribute("Default") == OlDefaultFolders.olFolderDeletedItems.ToString());
                bool wasDeleted = e.Parent == deleted;
                e.Remove();
                if (!wasDeleted) deleted.Add(e);
                return 0;
            });
        }

        public object Move(MAPIFolder destFolder)
        {
            return StoreFile.Use(true, r =>
            {
                var e = StoreFile.Find(r, "Item", EntryID) ?? throw StoreFile.NotFound();
                var dest = StoreFile.Find(r, "Folder", destFolder.EntryID) ?? throw StoreFile.NotFound();
                e.Remove();
                dest.Add(e);
                return StoreFile.Item(r, e);
            });
        }
    }

    public class TaskItem : OutlookItem
    {
        static readonly DateTime NoDate = new DateTime(4501, 1, 1);
        internal TaskItem(XElement e, string folderId) : base(e, folderId, "Task") { }

        public string Subject { get { return Get<string>("Subject", null); } set { Set("Subject", value); } }
        public string Body { get { return Get<string>("Body", null); } set { Set("Body", value); } }
        public string Categories { get { return Get<string>("Categories", null); } set { Set("Categories", value); } }
        public bool Complete { get { return Get("Complete", false); } set { Set("Complete", value); } }
        public DateTime StartDate { get { return Get("StartDate", NoDate); } set { Set("StartDate", value); } }
        public DateTime DueDate { get { return Get("DueDate", NoDate); } set { Set("DueDate", value); } }
        public int Ordinal { get { return Get("Ordinal", 0); } set { Set("Ordinal", value); } }
        public bool IsRecurring { get { return Get("IsRecurring", false); } }
    }

    public class MailItem : OutlookItem
    {
        internal MailItem(XElement e, string folderId) : base(e, folderId, "Mail") { }

        public string To { get { return Get<string>("To", null); } set { Set("To", value); } }
        public string Subject { get { return Get<string>("Subject", null); } set { Set("Subject", value); } }
        public string Body { get { return Get<string>("Body", null); } set { Set("Body", value); } }
        public string Categories { get { return Get<string>("Categories", null); } set { Set("Categories", value); } }
        /// <summary>A flagged mail has its reminder set.</summary>
        public bool ReminderSet { get { return Get("ReminderSet", false); } set { Set("ReminderSet", value); } }
        public DateTime TaskDueDate { get { return Get("TaskDueDate", new DateTime(4501, 1, 1)); } set { Set("TaskDueDate", value); } }
        public DateTime ReceivedTime { get { return Get("ReceivedTime", CreationTime); } }
        public string SenderEmailAddress { get { return Get<string>("SenderEmailAddress", null); } }

        /// <summary>No mail window here: the composed mail is kept in its folder (Drafts).</summary>
        public void Display(object modal) { Save(); }
    }

    /// <summary>Named text fields on an item, kept as Prop elements.</summary>
    public class UserProperties
    {
        readonly OutlookItem _item;
        internal UserProperties(OutlookItem item) { _item = item; }

        public UserProperty Add(string name, OlUserPropertyType type, object addToFolderFields, object displayFormat)
        {
            var p = Find(name, true);
            if (p != null) return p;
            _item.E.Add(new XElement("Prop", new XAttribute("Name", name), new XAttribute("Value", "")));
            _item.Saved = false;
            return Find(name, true);
        }

        public UserProperty this[object name] { get { return Find((string)name, true) ?? throw StoreFile.NotFound(); } }

        public UserProperty Find(string name, object custom)
        {
            var e = _item.E.Elements("Prop").FirstOrDefault(p => (string)p.Attribute("Name") == name);
            return e == null ? null : new UserProperty(_item, e);
        }
    }

    public class UserProperty
    {
        readonly OutlookItem _item;
        readonly XElement _e;
        internal UserProperty(OutlookItem item, XElement e) { _item = item; _e = e; }

        public string Name { get { return (string)_e.Attribute("Name"); } }
        public object Value
        {
            get { return (string)_e.Attribute("Value"); }
            set { _e.SetAttributeValue("Value", value == null ? "" : value.ToString()); _item.Saved = false; }
        }
    }
}
