/*
 * Holds one action record in public snake_case fields that are serialized, and lets listeners
 * learn of the Result that answers it. The event's handler field is excluded from binary and XML
 * serialization, so only the action data travels. ResultRetrieved passes a Result straight to
 * whoever has subscribed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Business.Entities.Actions
{
    [Serializable]
    public class GoogleAction
    {
        /// <summary>
        /// Subscription changes are synchronized on the instance, so adds and removes from
        /// different threads do not lose handlers.
        /// </summary>
        public event ResultEventHandler ResultReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._resultReceived += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._resultReceived -= value;
            }
        }

        /// <summary>
        /// Handlers are not part of the serialized action, so after binary deserialization this
        /// field is null until someone subscribes.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private ResultEventHandler _resultReceived;
 
        public string action_type;
        public string action_id;
        public string id;
        public string source_list;

        public string dest_parent;
        public string dest_list;

        public string list_id;
        public string parent_id;

        public string dest_parent_type;
        public string prior_sibling_id;

        public string current_list_id;

        public int index;

        public bool get_deleted;

        public EntityDelta entity_delta;

        [JsonIgnore]
        public bool IsDeleteListAction;


        /// <summary>
        /// Calls the handlers directly on the caller's thread; with no subscribers the result is
        /// dropped.
        /// </summary>
        public void ResultRetrieved(Result result)
        {
            if (this._resultReceived != null)
            {
                this._resultReceived(result);
            }
        }
    }
}
