using System;
using System.Collections.Generic;
using Business.Entities.Actions;

namespace Business.Entities
{
    /// <summary>
    /// One post of the old Tasks protocol: the actions, the client version and the last sync
    /// point. The field names are the JSON keys.
    /// </summary>
    [Serializable]
    public class GoogleRequest
    {
        public List<GoogleAction> action_list = new List<GoogleAction>();
        public long client_version;
        public long latest_sync_point;

        public GoogleRequest()
        {
        }

        public GoogleRequest(long clientVersion, long latestSyncPoint)
        {
            client_version = clientVersion;
            latest_sync_point = latestSyncPoint;
        }

        /// <summary>
        /// Adds the action and numbers it by its place in the list, so its result can be found.
        /// </summary>
        public void AddAction(GoogleAction action)
        {
            action_list.Add(action);
            action.action_id = action_list.Count.ToString();
        }

        public GoogleAction GetAction(string actionId)
        {
            return action_list.Find(a => a.action_id == actionId);
        }
    }
}
