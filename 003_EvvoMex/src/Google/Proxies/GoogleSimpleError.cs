/*
 * Proxy for an error response whose "error" value is a plain string.
 */
using System;
using EvvoMex.Core;

namespace EvvoMex.Google.Proxies
{
    [DataContract]
    public class GoogleSimpleError
    {
        [DataMember]
        public String error { get; set; }
    }
}
