/*
 * Defines two exceptions: one holding a GoogleLogin.LoginResult given at construction, and one
 * holding no data.
 */
using Business.Logic;

namespace Business.Entities
{
    public class LoginException : System.Exception
    {
        public GoogleLogin.LoginResult Result { get; set; }

        public LoginException(GoogleLogin.LoginResult result)
        {
            Result = result;
        }
    }

    public class AccountsRecoveryPromptException : System.Exception
    {
    }
}
