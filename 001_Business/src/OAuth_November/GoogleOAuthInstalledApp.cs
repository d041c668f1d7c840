using EvvoMex.Web;
using Google.Apis.Authentication.OAuth2;

namespace OAuth_November
{
    /// <summary>
    /// OAuth2 for an installed application: builds the token request that exchanges an
    /// authorization code. The token endpoint is the one the client library is set to.
    /// </summary>
    public class GoogleOAuthInstalledApp
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _redirectUri;
        private readonly string _scope;

        public GoogleOAuthInstalledApp(string clientId, string clientSecret, string redirectUri, string scope)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _redirectUri = redirectUri;
            _scope = scope;
        }

        /// <summary>
        /// BaseUri is the token endpoint and GetPostString() the form body of the code exchange.
        /// </summary>
        public AdvancedUri GetFinalizeUri(string code)
        {
            AdvancedUri uri = new AdvancedUri(GoogleAuthenticationServer.Description.TokenEndpoint.ToString());
            uri.SetQueryParam("code", code);
            uri.SetQueryParam("client_id", _clientId);
            uri.SetQueryParam("client_secret", _clientSecret);
            uri.SetQueryParam("redirect_uri", _redirectUri);
            uri.SetQueryParam("grant_type", "authorization_code");
            return uri;
        }
    }
}
