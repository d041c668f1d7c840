/*
 * Manages an OAuth 2.0 login for the Google Tasks scope around one NativeApplicationClient and the
 * current authorization state. A session starts either from a stored refresh token through
 * RefreshToken, or from a code the user got through GetAuthenticationUri. That code is handed in
 * through ProcessManualToken or read from a page title, and the injected ITokenProcessor exchanges
 * it. Requests are signed with whatever state is current, and LoggedIn or LoggedOut fire when that
 * state is set or cleared.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Google.Apis.Tasks.v1;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using DotNetOpenAuth.OAuth2;
using OAuth_November.Entities;
using EvvoMex.Web;
using Business.Logic;
using Business.Entities;

namespace Business.Logic
{
    public class OAuthLogin
    {
        public const string TasksAuthScope = "https://www.googleapis.com/auth/tasks";

        private NativeApplicationClient _client;
        private IAuthorizationState _state;

        public event EventHandler LoggedIn;
        public event EventHandler LoggedOut;

        public IAuthorizationState State { get { return _state; } }
        /// <summary>
        /// Logged in means a state exists and carries an access token.
        /// </summary>
        public bool IsLoggedIn { get { return _state != null && _state.AccessToken != null; } }

        private ITokenProcessor _tokenProcessor;

        public OAuthLogin(ITokenProcessor tokenProcessor, string clientId, string clientSecret) 
        {
            _tokenProcessor = tokenProcessor;
            InitAuthClient(clientId, clientSecret);
        }

        public void AuthorizeRequest(System.Net.HttpWebRequest request)
        {
            _client.AuthorizeRequest(request, _state);
        }

        private void InitAuthClient(string clientId, string clientSecret)
        {
            _client = new NativeApplicationClient(GoogleAuthenticationServer.Description);
            _client.ClientIdentifier = clientId;
            _client.ClientSecret = clientSecret;

            // The authenticator reads the state through GetAuthenticationState each time, so later
            // changes to _state take effect without registering it again.
            OAuth2Authenticator<NativeApplicationClient> authenticator = new OAuth2Authenticator<NativeApplicationClient>(_client, GetAuthenticationState);

            Context.SetOauthAuthenticator(authenticator);    
        }

        /// <summary>
        /// Out-of-band redirect for installed apps: the code is shown to the user instead of being
        /// sent to a server.
        /// </summary>
        public static string RedirUri = "urn:ietf:wg:oauth:2.0:oob";

        /// <summary>
        /// On failure _state is left as it was and no event fires. The result is IsLoggedIn, which
        /// reflects whatever state is held afterwards.
        /// </summary>
        public bool RefreshToken(string refreshToken)
        {
            AuthorizationState state = new AuthorizationState(new[] { TasksAuthScope });            
            state.RefreshToken = refreshToken;
            state.Callback = new Uri(RedirUri);
            
            bool a = _client.RefreshToken(state);

            if (a)
            {
                _state = state;
                OnLoggedIn();
            }
            return IsLoggedIn;
        }

        /// <summary>
        /// Runs RefreshToken on a BackgroundWorker and calls callback with null when it finishes,
        /// whether or not the refresh worked; check IsLoggedIn for the outcome.
        /// </summary>
        public void RefreshTokenAsync(string refreshToken, AsyncCallback callback)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (sender, e) => RefreshToken(refreshToken);
            bw.RunWorkerCompleted += (o, args) => callback(null);
            bw.RunWorkerAsync();            
        }

        public IAuthorizationState GetAuthenticationState(NativeApplicationClient arg)
        {
            return _state;
        }

        public Uri GetAuthenticationUri()
        {
            IAuthorizationState state = new AuthorizationState(new[] { TasksAuthScope });
            state.Callback = new Uri(RedirUri);

            Uri uri = _client.RequestUserAuthorization(state);
            return uri;
        }

        public IAuthorizationState ProcessPossibleAuthToken(string htmlTitle)
        {
            string token = FetchTokenFromHtml(htmlTitle);
            return ProcessManualToken(token);
        }
        
        /// <summary>
        /// Returns an empty string when the page markup contains 'Email', and null otherwise.
        /// </summary>
        public string ProcessPossibleUsername(HtmlElement htmlRoot)
        {
            if (htmlRoot.InnerHtml.Contains("Email"))
            {                
                return "";
            }

            return null;
        }

        /// <summary>
        /// A null token returns null and changes nothing. Otherwise the exchanged state is stored,
        /// and the client and its authenticator are rebuilt with the same id and secret before
        /// LoggedIn fires.
        /// </summary>
        public IAuthorizationState ProcessManualToken(string token)
        {
            IAuthorizationState authState = null;

            if (token != null)
            {
                authState = _tokenProcessor.ProcessUserAuthorization(_client, token);
                _state = authState;
                if (_client != null)
                {
                    InitAuthClient(_client.ClientIdentifier, _client.ClientSecret);
                }
                OnLoggedIn();
            }

            return authState;
        }

        private void OnLoggedIn()
        {
            if (LoggedIn != null)
            {
                LoggedIn(this, new EventArgs());
            }
        }

        /// <summary>
        /// Takes everything after the first '=' in the title: for example, 'Success code=abc' gives
        /// 'abc'. Titles without 'Success code=' give null.
        /// </summary>
        private string FetchTokenFromHtml(string htmlTitle)
        {
            if (htmlTitle == null)
            {
                return null;
            }

            if (htmlTitle.Contains("Success code="))
            {
                int ix = htmlTitle.IndexOf("=");
                string token = htmlTitle.Substring(ix + 1);
                return token;
            }

            return null;
        }

        /// <summary>
        /// Clearing the state makes IsLoggedIn false and leaves later requests without a token.
        /// </summary>
        public void LogOff()
        {
            _state = null;
            if (LoggedOut != null)
            {
                LoggedOut(this, new EventArgs());
            }
        }
    }
}
