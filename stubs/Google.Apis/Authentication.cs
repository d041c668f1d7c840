// Stand-in for Google.Apis.Authentication / OAuth2 (outside library, not served): authenticators and the native OAuth2 client, posting to the token endpoint over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using DotNetOpenAuth.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Newtonsoft.Json.Linq;

namespace Google
{
    public class GoogleApiRequestException : Exception
    {
        public int StatusCode { get; private set; }

        public GoogleApiRequestException(string message, Exception inner, int statusCode = 0)
            : base(message, inner)
        {
            StatusCode = statusCode;
        }
    }

    internal static class Http
    {
        /// <summary>
        /// Sends the request with the body (if any) and returns the reply text; an HTTP error becomes a
        /// GoogleApiRequestException whose message holds the status code and the server's error text.
        /// </summary>
        internal static string Send(HttpWebRequest request, string body, string contentType)
        {
            try
            {
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentType = contentType;
                    request.ContentLength = bytes.Length;
                    using (Stream s = request.GetRequestStream())
                        s.Write(bytes, 0, bytes.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException e)
            {
                HttpWebResponse r = e.Response as HttpWebResponse;
                if (r == null)
                    throw new GoogleApiRequestException(e.Message, e);
                string text;
                using (StreamReader reader = new StreamReader(r.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                int code = (int)r.StatusCode;
                throw new GoogleApiRequestException(code + " " + r.StatusDescription + ": " + ErrorText(text), e, code);
            }
        }

        /// <summary>
        /// The error text of a reply such as {"error":"invalid_grant"} or {"error":{"code":400,"message":"..."}}.
        /// </summary>
        internal static string ErrorText(string json)
        {
            try
            {
                JToken error = JObject.Parse(json)["error"];
                if (error is JObject)
                    return (string)error["message"];
                return (string)error;
            }
            catch (Exception)
            {
                return json;
            }
        }
    }
}

namespace Google.Apis.Authentication
{
    public interface IAuthenticator
    {
        void ApplyAuthenticationToRequest(HttpWebRequest request);
    }

    /// <summary>
    /// Applies PreviousAuthenticator first, then the delegate.
    /// </summary>
    public class DelegateAuthenticator : IAuthenticator
    {
        private readonly Action<HttpWebRequest> _action;

        public IAuthenticator PreviousAuthenticator { get; set; }

        public DelegateAuthenticator(Action<HttpWebRequest> action)
        {
            _action = action;
        }

        public void ApplyAuthenticationToRequest(HttpWebRequest request)
        {
            if (PreviousAuthenticator != null)
                PreviousAuthenticator.ApplyAuthenticationToRequest(request);
            _action(request);
        }
    }
}

namespace Google.Apis.Authentication.OAuth2
{
    public class OAuth2Authenticator<T> : IAuthenticator where T : NativeApplicationClient
    {
        private readonly T _client;
        private readonly Func<T, IAuthorizationState> _stateProvider;

        public OAuth2Authenticator(T client, Func<T, IAuthorizationState> stateProvider)
        {
            _client = client;
            _stateProvider = stateProvider;
        }

        public void ApplyAuthenticationToRequest(HttpWebRequest request)
        {
            // Here the state provider runs on every request, and a missing or expired token is
            // never refreshed; the library's authenticator loads the state once and refreshes the
            // access token when it is absent or expired.
            IAuthorizationState state = _stateProvider(_client);
            if (state != null && state.AccessToken != null)
                _client.AuthorizeRequest(request, state);
        }
    }

    public static class GoogleAuthenticationServer
    {
        /// <summary>
        /// Google's OAuth2 endpoints; set to another server's endpoints to use a stand-in.
        /// </summary>
        public static AuthorizationServerDescription Description { get; set; } = DescriptionFor("https://accounts.google.com");

        public static AuthorizationServerDescription DescriptionFor(string baseUrl)
        {
            baseUrl = baseUrl.TrimEnd('/');
            return new AuthorizationServerDescription
            {
                AuthorizationEndpoint = new Uri(baseUrl + "/o/oauth2/auth"),
                TokenEndpoint = new Uri(baseUrl + "/o/oauth2/token")
            };
        }
    }
}

namespace Google.Apis.Authentication.OAuth2.DotNetOpenAuth
{
    public class NativeApplicationClient
    {
        public AuthorizationServerDescription AuthorizationServer { get; private set; }
        public string ClientIdentifier { get; set; }
        public string ClientSecret { get; set; }

        public NativeApplicationClient(AuthorizationServerDescription authorizationServer)
        {
            AuthorizationServer = authorizationServer;
        }

        public Uri RequestUserAuthorization(IAuthorizationState state)
        {
            // A null Callback gives an empty redirect_uri here, while the library's native client
            // fills in the out-of-band callback address instead.
            return new Uri(AuthorizationServer.AuthorizationEndpoint + "?response_type=code&client_id=" + Uri.EscapeDataString(ClientIdentifier ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(state.Callback == null ? "" : state.Callback.ToString())
                + "&scope=" + Uri.EscapeDataString(string.Join(" ", state.Scope)));
        }

        /// <summary>
        /// Exchanges the authorization code for tokens; a refused code throws GoogleApiRequestException.
        /// </summary>
        public IAuthorizationState ProcessUserAuthorization(string code)
        {
            AuthorizationState state = new AuthorizationState();
            // The redirect_uri sent is always the out-of-band address, whatever callback was used
            // to obtain the code; DotNetOpenAuth reports a refused code with ProtocolException
            // rather than GoogleApiRequestException.
            PostToken(state, "grant_type=authorization_code&code=" + Uri.EscapeDataString(code) + "&redirect_uri=" + Uri.EscapeDataString("urn:ietf:wg:oauth:2.0:oob"));
            return state;
        }

        /// <summary>
        /// Gets a new access token for state.RefreshToken; false when the server refuses the token.
        /// </summary>
        public bool RefreshToken(IAuthorizationState state)
        {
            try
            {
                PostToken(state, "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(state.RefreshToken ?? ""));
                return true;
            }
            catch (GoogleApiRequestException e)
            {
                if (e.StatusCode >= 400 && e.StatusCode < 500)
                    return false;
                throw;
            }
        }

        public void AuthorizeRequest(HttpWebRequest request, IAuthorizationState state)
        {
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + state.AccessToken;
        }

        private void PostToken(IAuthorizationState state, string grant)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(AuthorizationServer.TokenEndpoint);
            request.Method = "POST";
            string body = grant + "&client_id=" + Uri.EscapeDataString(ClientIdentifier ?? "") + "&client_secret=" + Uri.EscapeDataString(ClientSecret ?? "");
            JObject reply = JObject.Parse(Google.Http.Send(request, body, "application/x-www-form-urlencoded"));
            state.AccessToken = (string)reply["access_token"];
            if (reply["refresh_token"] != null)
                state.RefreshToken = (string)reply["refresh_token"];
            // The reply's expires_in is ignored, so no expiry time is stored; DotNetOpenAuth also
            // records when the access token expires.
            state.AccessTokenIssueDateUtc = DateTime.UtcNow;
        }
    }
}
