/*
 * Proxies for a Google error response that wraps a GoogleErrorList under the key "error", plus the
 * detail items held in that list.
 */
using EvvoMex.Core;

namespace EvvoMex.Google.Proxies
{
    [DataContract]
    public class GoogleDetailedError
    {
        [DataMember]
        public string domain { get; set; }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public string reason { get; set; }

        /// <summary>
        /// Formats as domain/name:reason; a null field becomes an empty segment.
        /// </summary>
        public override string ToString()
        {
            return domain + "/" + name + ":" + reason;
        }
    }

    [DataContract]
    public class GoogleErrorRoot
    {
        [DataMember]
        public GoogleErrorList error { get; set; }
    }
}
