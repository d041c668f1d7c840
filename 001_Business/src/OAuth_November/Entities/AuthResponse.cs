/*
 * Holds the token fields of an OAuth token response as data contract members, with expires_in kept
 * as a string.
 */
using EvvoMex.Core;

namespace OAuth_November.Entities
{
    [DataContract]
    public class AuthResponse
    {
        [DataMember]
        public string token_type;

        [DataMember]
        public string refresh_token;

        [DataMember]
        public string expires_in;

        [DataMember]
        public string access_token;
    }
}
