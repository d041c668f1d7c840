using System.Collections.Generic;

namespace Business.Entities
{
    /// <summary>
    /// The background sync intervals offered by the settings form: minutes and their label.
    /// </summary>
    public class SyncIntervalList : Dictionary<int, string>
    {
        public static SyncIntervalList GetSyncIntervalList()
        {
            return new SyncIntervalList { { 15, "15 min" }, { 30, "30 min" }, { 60, "1 hour" }, { 120, "2 hours" }, { 240, "4 hours" } };
        }
    }

    /// <summary>
    /// A key with its display text, for combo boxes.
    /// </summary>
    public class WelsaviaKvp
    {
        public int Key { get; private set; }
        public string Value { get; private set; }

        public WelsaviaKvp(int key, string value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
