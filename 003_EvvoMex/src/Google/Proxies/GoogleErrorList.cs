/*
 * Proxy for the error object of a Google response: numeric code, message and detailed error items.
 */
using System.Collections.Generic;
using EvvoMex.Core;

namespace EvvoMex.Google.Proxies
{
    [DataContract]
    public class GoogleErrorList
    {
        [DataMember]
        public long code { get; set; }

        [DataMember]
        public string message { get; set; }

        [DataMember]
        public List<GoogleDetailedError> errors { get; set; }

        /// <summary>
        /// A newly built instance holds an empty errors list rather than null.
        /// </summary>
        public GoogleErrorList()
        {
            errors = new List<GoogleDetailedError>();
        }
    }
}
