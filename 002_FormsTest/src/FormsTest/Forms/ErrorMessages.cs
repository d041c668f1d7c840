/*
 * Turns a failure from login or synchronization into one user-facing dialog. Show tests the
 * exception and the error package in a fixed order and acts on the first match: a network failure,
 * a rejected login, a login package that stopped at checkpoint 201, the recovery-prompt exception,
 * any other package, and finally a message-only dialog. ShowLoginFailReason turns a login result
 * into text, and other classes in the assembly can call it directly.
 */
namespace FormsTest.Forms
{
    public class ErrorMessages
    {

        /// <summary>
        /// Order matters here. A WebException wins even when a package is supplied, so a connection
        /// failure never reaches the detailed package form. ex is only dereferenced in the last
        /// branch, so a null ex together with a null package throws there, while a null package
        /// with a real exception ends in the message-only dialog.
        /// </summary>
        public static void Show(System.Exception ex, Business.Entities.ErrorPackage package, string caption)
        {
            if (ex is System.Net.WebException)
            {
                ErrorForm.ShowMinimal("TorsaRio error", "Unable to connect to Google. Please check your Internet connection");
            }
            else if (ex is Business.Entities.LoginException)
            {
                // The is check above guarantees that this cast succeeds. Its Result picks the
                // message.
                var e = (Business.Entities.LoginException)ex;
                ShowLoginFailReason(e.Result);
            }
            else if (package is Business.Entities.LoginErrorPackage &&
                     ((Business.Entities.LoginErrorPackage)package).LastCheckPoint == 201)
            {
                // Username and or password not entered, validation pre login
                ErrorForm.ShowMinimal("TorsaRio error", "You must enter a username and password before synchronizing");
            }
            else if (ex is Business.Entities.AccountsRecoveryPromptException)
            {
                ShowAccountsRecoveryMessage();
            }
            else if (package != null)
            {
                // Reached by any package that matched none of the earlier cases, including a login
                // package at another checkpoint.
                ErrorForm.Show(ex, package, caption);
            }
            else
            {
                ErrorForm.Show("TorsaRio error", caption, ex.Message);
            }

        }

        private static void ShowAccountsRecoveryMessage()
        {
            ErrorForm.ShowAccountsRecoveryError("Login blocked",
                                                 "Login attempt was blocked by Google Account Recovery Prompt.",
"Click the link above to enter Google Account Recovery information in a web browser. Fill out at least an email address or a phone number then save the settings and retry TorsaRio synchronization.");

        }

        internal static void ShowLoginFailReason(Business.Logic.GoogleLogin.LoginResult result)
        {
            string msg = string.Empty;
            // Any result not listed, Success included, falls to the default text. Every case
            // shares the same dialog title.
            switch (result)
            {
                case Business.Logic.GoogleLogin.LoginResult.BadAuthentication:
                    msg = "Wrong username or password";
                    break;
                case Business.Logic.GoogleLogin.LoginResult.CaptchaDetected:
                    msg = "Turing test / captcha detected. Please login manually at http://mail.google.com (standard Google Account) or " + 
                        "http://mail.google.com/a/yourdomain.com/ (Google Apps) before attempting another login from TorsaRio";
                    break;
                case Business.Logic.GoogleLogin.LoginResult.DomainCheckFailed:
                    msg = "The domain you have entered is non-existant";
                    break;
                default:
                    msg = "Unknown reason";
                    break;

            }
            ErrorForm.ShowMinimal("TorsaRio login failed", msg);
        }


    }
}
