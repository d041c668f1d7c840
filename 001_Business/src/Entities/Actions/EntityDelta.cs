/*
 * A serializable set of changed task or list fields. The two metadata dictionaries are excluded
 * from both binary and XML serialization, so they never travel with a serialized delta.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Business.Entities.Actions
{
    [System.Serializable]
    public class EntityDelta
    {
        public bool completed;
        public string notes;
        public string task_date;
        public string name;
        public string creator_id;
        public string entity_type;
        public bool? deleted;

        [System.NonSerialized]
        [XmlIgnore]
        public Dictionary<string, long> list_metadata;

        [System.NonSerialized]
        [XmlIgnore]
        public Dictionary<string, object> metadata;
    }
}
