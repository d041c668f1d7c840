// Stand-in for DotNetOpenAuth.OAuth2 (outside library, not served): the authorization state and server description the code uses.
using System;
using System.Collections.Generic;

namespace DotNetOpenAuth.OAuth2
{
    public interface IAuthorizationState
    {
        string AccessToken { get; set; }
        string RefreshToken { get; set; }
        Uri Callback { get; set; }
        DateTime? AccessTokenIssueDateUtc { get; set; }
        HashSet<string> Scope { get; }
    }

    [Serializable]
    public class AuthorizationState : IAuthorizationState
    {
        public AuthorizationState(IEnumerable<string> scopes = null)
        {
            Scope = new HashSet<string>(scopes ?? new string[0]);
        }

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public Uri Callback { get; set; }
        public DateTime? AccessTokenIssueDateUtc { get; set; }
        public HashSet<string> Scope { get; private set; }
    }

    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }
        public Uri TokenEndpoint { get; set; }
    }
}
