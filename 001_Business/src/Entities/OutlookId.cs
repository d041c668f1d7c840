/*
 * Pairs an entry id with a store id and gives the pair equality and hashing, so ids can be
 * compared and used as keys by value. A null part counts as a value of its own: two ids are equal
 * only when each part is equal or both sides lack it.
 */
using System;

namespace Business.Entities
{
    [Serializable]
    public class OutlookId
    {
        public OutlookId()
        {
        }

        public OutlookId(string entryId, string storeId)
            : this()
        {
            EntryId = entryId;
            StoreId = storeId;
        }

        public string EntryId { get; set; }

        public string StoreId { get; set; }

        public override string ToString()
        {
            return "EntryId: " + EntryId + ", StoreId: " + StoreId;
        }

        /// <summary>
        /// Ids with both parts null, which Equals calls equal, all hash to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (StoreId == null && EntryId == null)
            {
                return 0;
            }
            if (StoreId == null)
            {
                return EntryId.GetHashCode();
            }
            if (EntryId == null)
            {
                return StoreId.GetHashCode();
            }
            // Summing the two part hashes keeps equal ids on equal hashes, since Equals requires
            // both parts to match.
            return EntryId.GetHashCode() + StoreId.GetHashCode();
        }

        /// <summary>
        /// A part that is null here matches only a null part on the other side. For example, an id
        /// with only a StoreId equals another only if the other's EntryId is also null and the
        /// stores match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherId = (OutlookId) obj;
            if (otherId == null)
            {
                return false;
            }
            if (EntryId == null && StoreId == null)
            {
                return (otherId.EntryId == null && otherId.StoreId == null);
            }
            if (EntryId == null)
            {
                return StoreId.Equals(otherId.StoreId) && otherId.EntryId == null;
            }
            if (StoreId == null)
            {
                return EntryId.Equals(otherId.EntryId) && otherId.StoreId == null;
            }
            return EntryId.Equals(otherId.EntryId) && StoreId.Equals(otherId.StoreId);
        }
    }
}
