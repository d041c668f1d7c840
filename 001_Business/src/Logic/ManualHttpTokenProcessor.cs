/*
 * Exchanges an authorization code for tokens by posting the finalize form directly, then turns the
 * JSON reply into an authorization state for the Tasks scope. The client's id and secret and the
 * out-of-band redirect URI go into the request.
 */
using System;
using System.Collections.Generic;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using DotNetOpenAuth.OAuth2;
using OAuth_November;
using EvvoMex.Web;
using Business.Logic;
using Business.Entities;
using OAuth_November.Entities;
using Google.Apis.Authentication.OAuth2;

namespace Business.Logic
{
    public class ManualHttpTokenProcessor : ITokenProcessor
    {
        #region ITokenProcessor Members

        public IAuthorizationState ProcessUserAuthorization(NativeApplicationClient client, string token)
        {
            GoogleOAuthInstalledApp auth = new GoogleOAuthInstalledApp(client.ClientIdentifier, client.ClientSecret, OAuthLogin.RedirUri, OAuthLogin.TasksAuthScope);

            AdvancedUri a = auth.GetFinalizeUri(token);

            WebHelper wh = new WebHelper(Context.JsonApi);
            string postString = a.GetPostString();
            AuthResponse resp = wh.JsonHttpPost<AuthResponse>(a.BaseUri, postString, null);

                        
            List<string> scopes = new List<string>();
            scopes.Add(OAuthLogin.TasksAuthScope);
            
            AuthorizationState state = new AuthorizationState(scopes);
            state.AccessToken = resp.access_token;
            // The issue time is the local clock at the moment the reply arrives.
            state.AccessTokenIssueDateUtc = DateTime.UtcNow;
            state.RefreshToken = resp.refresh_token;

            return state;            
        }

        #endregion
    }
}
