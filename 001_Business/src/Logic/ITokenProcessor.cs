/*
 * Declares a step that turns a native OAuth2 client and a token into an authorization state.
 */
using DotNetOpenAuth.OAuth2;

namespace Business.Logic
{
    public interface ITokenProcessor
    {
        IAuthorizationState ProcessUserAuthorization(Google.Apis.Authentication.OAuth2.DotNetOpenAuth.NativeApplicationClient client, string token);
    }
}
