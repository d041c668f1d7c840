/*
 * Implements ITokenProcessor by handing the authorization code straight to the OAuth client's own
 * ProcessUserAuthorization and returning the state it yields.
 */
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using DotNetOpenAuth.OAuth2;
using Business.Logic;

namespace Business.Logic
{
    public class GoogleLibaryTokenProcessor : ITokenProcessor
    {
        #region ITokenProcessor Members

        public IAuthorizationState ProcessUserAuthorization(NativeApplicationClient client, string token)
        {
            return client.ProcessUserAuthorization(token);
        }

        #endregion
    }
}
