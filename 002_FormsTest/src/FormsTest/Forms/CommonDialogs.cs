/*
 * Static helpers that turn business-layer results into user dialogs: errors, login failures,
 * credential and config checks, license results, version notices, and account or folder change
 * prompts. ShowError tests the exception type, its message and the error package in a fixed order,
 * and the first match decides the dialog. Several methods read and update the shared
 * Context.Config and call Save, so the user's answers persist. The account and folder change
 * checks use a command-link task dialog when the platform supports it and fall back to a message
 * box otherwise. They then act on the answer and record the new state.
 */
using System;
using System.Windows.Forms;
using FormsTest.Logic;
using Business;
using System.Diagnostics;
using Business.Entities;
using Business.Logic;
using FormsTest.Entities;
using Google;
using System.Net;
using FormsTest.ViewModels;
using Microsoft.WindowsAPICodePack.Dialogs;
using EvvoMex.Web;
using LoginResult = Business.Logic.GoogleLogin.LoginResult;

namespace FormsTest.Forms
{
    /// <summary>
    /// Common dialogs used by the applications Forms only to eliminate UI dependency in the "business" layer.
    /// </summary>
    public class CommonDialogs
    {
        /// <summary>
        /// Displays the standard error dialog. If the exception is a TorsaRioException, a minimal close dialog will be shown.
        /// Only Forms assembly knows about this, so the business must invoke this method to display error.
        /// </summary>
        /// <param name="ex"></param>
        public static void ShowError(Exception ex)
        {
            // Passes no package and no caption, so the two package-based branches in the full
            // overload cannot match.
            ShowError(ex, null, null);
        }

        /// <summary>
        /// Displays the standard error dialog. If the exception is a TorsaRioException, a minimal close dialog will be shown.
        /// Known error conditions such as connection and login failures get a minimal dialog with a user friendly message.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="package"></param>
        /// <param name="caption"></param>
        public static void ShowError(Exception ex, ErrorPackage package, string caption)
        {
            // The branches are tested from top to bottom and only the first match runs. For
            // example, a GoogleApiRequestException whose message is "<null>" and whose inner
            // message contains 503 gets the service-unavailable text, not the inner exception's
            // dialog. Most minimal dialogs use this fixed caption. The invalid_grant branch and
            // the generic package branch use the caller's caption instead.
            const string CAPTION = "TorsaRio error";

            // Minimal error form for known user errors (like login)
            if (ex is TorsaRioException && ((TorsaRioException)ex).MinimalErrorDialog)
            {
                // Only exceptions with MinimalErrorDialog set take this path. Other exceptions of
                // the same type fall through to the later tests.
                ErrorForm.ShowMinimal(CAPTION, ex.Message, ex, package);
            }
            else if (ex is GoogleApiRequestException && ex.InnerException != null && ex.InnerException.Message.Contains("503"))
            {
                // Minimal error for Google returning Service Unavailable
                ErrorForm.ShowMinimal(CAPTION, "Google returned a service error. Please try again shortly.", ex, package);
            }
            else if (ex is GoogleApiRequestException && ex.InnerException != null && ex.Message.Equals("<null>"))
            {
                // Display the inner exception instead, as this is just garbage
                ErrorForm.Show(ex.InnerException);
            }
            else if (ex is HttpQueryException && ex.Message == "invalid_grant")
            {
                // Uses the caller's caption, which is null when this is reached through the
                // one-argument overload.
                ErrorForm.ShowMinimal(caption, "Invalid code entered", ex, package);
            }
            else if (ex is WebException)
            {
                // If it is a web exception like timeout, try to produce a user friendly message
                string text = "Unable to connect to Google. Please check your Internet connection";
                // The proxy hint is added only when a proxy is configured; without one, the
                // message stops after the connection advice.
                if (Business.Context.Proxy != null)
                {
                    text += " and proxy settings in the connections tab.";
                }

                ErrorForm.ShowMinimal(CAPTION, text, ex, package);
            }
            else if (ex is LoginException)
            {
                // Show errors for login when using the new API
                ShowLoginFailReason(((LoginException)ex).Result);
            }
            else if (package is LoginErrorPackage &&
                ((LoginErrorPackage)package).LastCheckPoint == 201)
            {
                // This checkpoint test runs only for login packages, and only after every
                // exception test above has failed. It shows a fixed credentials message and
                // ignores the exception.
                ErrorForm.ShowMinimal(CAPTION, "You must enter a username and password before synchronizing");
            }
            else if (ex is AccountsRecoveryPromptException)
            {
                // Reached only when none of the earlier conditions match.
                ShowAccountsRecoveryMessage();
            }
            else if (package != null)
            {
                // Error form with the error package attached
                ErrorForm.Show(ex, package, caption);
            }
            else
            {
                // Standard error dialog for unknown errors
                ErrorForm.Show(ex);
            }
        }

        /// <summary>
        /// Shows a fixed explanation with three parts: caption, heading and instructions. It takes
        /// no details from any exception.
        /// </summary>
        private static void ShowAccountsRecoveryMessage()
        {
            ErrorForm.ShowAccountsRecoveryError(
                 "Login blocked",
                 "Login attempt was blocked by Google Account Recovery Prompt.",
                "Click the link above to enter Google Account Recovery information in a web browser. " +
                "Fill out at least an email address or a phone number then save the settings and retry " +
                "TorsaRio synchronization.");
        }

        /// <summary>
        /// Maps each listed login result to a fixed message and shows it in a minimal dialog with
        /// one caption. Results not listed, Success and Unknown among them, get "Unknown reason".
        /// LoginAndShowFailReason therefore calls this only for results other than Success.
        /// </summary>
        internal static void ShowLoginFailReason(LoginResult result)
        {
            string text = string.Empty;

            switch (result)
            {
                case LoginResult.AccountNotFound:
                    text = "Wrong username or password";
                    break;
                case LoginResult.TuringVerificationRequired:
                    text = "Turing test / captcha detected. Please login manually at http://mail.google.com (standard Google "
                        + "Account) or http://mail.google.com/a/yourdomain.com/ (Google Apps) before attempting another login from TorsaRio";
                    break;
                case LoginResult.DomainNotFound:
                    text = "The domain you have entered is non-existant";
                    break;
                case LoginResult.TokenInvalid:
                    text = "Your authentication token is invalid. Please perform authentication from the settings form";
                    break;
                case LoginResult.NoRefreshToken:
                    text = "No OAuth authentication token stored. Please login from the settings form";
                    break;
                default:
                    text = "Unknown reason";
                    break;
            }

            ErrorForm.ShowMinimal("TorsaRio login failed", text);
        }

        /// <summary>
        /// Attempts to log in to Google, and shows an error dialog if it failed as a minimal errorform.
        /// If the login succeeds, this method returns true
        /// </summary>
        /// <returns></returns>
        public static bool LoginAndShowFailReason(Form form)
        {
            LoginResult status = LoginResult.Unknown;

            try
            {
                // The wait cursor is set before the login call, which may block. The finally block
                // restores the default cursor whether Login returns or throws. If Login throws, no
                // dialog is shown here and the exception goes to the caller.
                form.Cursor = Cursors.WaitCursor;

                status = Context.Session.Login();

                if (status != LoginResult.Success)
                {
                    ShowLoginFailReason(status);
                }
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }

            // True only for Success. Any other result has already had its message shown above.
            return status == LoginResult.Success;
        }



        /// <summary>
        /// Attempts to check for valid username and password. Called before starting sync. Form implemented
        /// version of the business method.
        /// </summary>
        /// <returns></returns>
        public static bool CheckCredentialsSet()
        {
            // With the new API, only a stored refresh token counts as credentials, and username
            // and password are not checked. Without the new API, both username and password must
            // be non-empty.
            if (Context.Config.UseNewApi)
            {
                if (string.IsNullOrEmpty(Context.Config.OAuthRefreshToken))
                {
                    MessageBox.Show("Please click Login to connect TorsaRio to a Google Account before synchronizing",
                        "Credentials required", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            else if (string.IsNullOrEmpty(Context.Config.Username) || string.IsNullOrEmpty(Context.Config.Password))
            {
                MessageBox.Show("Please enter a username and password", "Credentials required", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Displays a dialog showing the results of license check. Used after the check has been commenced
        /// to inform the user of the success or failure.
        /// </summary>
        /// <param name="res"></param>
        /// <param name="fromUserAction"></param>
        internal static void ShowLicenseCheckResult(LicenseCheckEventArgs res, bool fromUserAction)
        {
            // Passes no parent form, so the message boxes below are shown without an owner window.
            ShowLicenseCheckResult(res, fromUserAction, null);
        }



        /// <summary>
        /// Displays a dialog showing the results of license check. Used after the check has been commenced
        /// to inform the user of the success or failure.
        /// </summary>
        /// <param name="res"></param>
        /// <param name="fromUserAction"></param>
        internal static void ShowLicenseCheckResult(LicenseCheckEventArgs res, bool fromUserAction, Form parentForm)
        {
            // This check runs first and returns on its own. It handles a FailedOutsideWindow
            // result for a key that was valid last time: it shows the trial-mode fallback message,
            // logs the fallback event with key and username, and writes the error to trace. This
            // path reads res.Error, so that result is expected to carry an error.
            if (res.Result == LicenseCheckResult.FailedOutsideWindow && res.WasValidLastTime)
            {
                ErrorForm.Show("TorsaRio is unable to revalidate your license key. Please make sure your internet connection is working. If the problem persists, " +
                    "please contact Example Software at support@example.com to resolve the issue.\r\n\nTorsaRio functionality is reverted to trial mode the license key can be revalidated.",
                    "Error communicating with license server.");
                
                // Log that license got revoked through error condition (unable to check)
                Context.EventLogger.LogEventBegin("LicenseFallbackByError", Context.Config.LicenseKey, Context.Config.Username);
                Trace.WriteLine(res.Error.Message + System.Environment.NewLine + res.Error.StackTrace);
                return;
            }

            // An error ends things here only for a user-started check. For a background check the
            // error is ignored, and the validity flags below decide what, if anything, is shown.
            if (res.Error != null)
            {
                if (fromUserAction)
                {
                    ErrorForm.Show("TorsaRio license verification", "Unable to verify license key. Check your internet connection.",
                        "Error message:\n\r" + res.Error.Message);
                    return;
                }
            }

            // A key that has just become valid is announced even when the check ran in the
            // background.
            if (!res.WasValidLastTime && res.IsValidNow)
            {
                MessageBox.Show(parentForm, "License key successfully validated. Thank you for purchasing TorsaRio!", "TorsaRio license verification",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // A key that stays valid is confirmed only when the user asked for the check. A
            // background recheck goes on to the remaining tests.
            if (res.WasValidLastTime && res.IsValidNow)
            {
                if (fromUserAction)
                {
                    MessageBox.Show(parentForm, "License key successfully validated", "TorsaRio license verification",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // Only a user-started check stops here. A background check with an invalid key
            // continues to the revocation test below.
            if (!res.IsValidNow)
            {
                if (fromUserAction)
                {
                    MessageBox.Show(parentForm, "License key invalid", "TorsaRio license verification",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Reached when no earlier branch returned. For example, a background check with
            // WasValidLastTime true, IsValidNow false and no error passes every test above without
            // returning. It lands here if full functionality is off, which shows the decline
            // message and logs the fallback.
            if (res.WasValidLastTime && !res.EnableFullFunctionality)
            {
                // Log that license got revoked through the license server
                ErrorForm.Show("TorsaRio license key validation", "License key has been declined from license server. Reverting to trial mode.",
                    "Please contact Example Software at support@example.com if you dispute this.");
                Context.EventLogger.LogEventBegin("LicenseFallbackByInvalid", Context.Config.LicenseKey, Context.Config.Username);
            }

        }

        /// <summary>
        /// Shows the purchase form modally. If the new form reports that InvokeRequired is true,
        /// the method runs itself again through Invoke and returns.
        /// </summary>
        internal static void ShowTrialExpiredForm()
        {
            PurchaseTorsaRio f = new PurchaseTorsaRio();
            if (f.InvokeRequired)
            {
                f.Invoke(new MethodInvoker(ShowTrialExpiredForm));
                return;
            }

            f.ShowDialog();
        }

        /// <summary>
        /// Main form implementation for minimum version check. Shows the upgrade notification at most
        /// once a day when this version is below the minimum version.
        /// </summary>
        /// <param name="result"></param>
        public static void ProcessMinimumVersionCheck(VersionCheckResult result)
        {
            // Without both versions there is nothing to compare, so nothing is shown.
            if (result.LatestVersion == null || result.MinimumVersion == null)
            {
                return;
            }

            if (!result.IsMinimumVersion(Business.Context.GetAssemblyVersion()))
            {
                // Limits the notice to once a day. For example, if the last notice was recorded at
                // 09:00, a check at 08:00 the next day is skipped and one at 10:00 shows the form.
                if (Context.Config.LastOldVersionNotification.AddDays(1) < DateTime.Now)
                {
                    // The timestamp is saved before the form opens, so the one-day limit holds
                    // however the form is closed.
                    Context.Config.LastOldVersionNotification = DateTime.Now;
                    Context.Config.Save();

                    UpgradeNotificationForm f = new UpgradeNotificationForm();
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Acts only when an account was synced before and the configured username is different.
        /// With LastAccountSynced null, nothing happens and nothing is recorded.
        /// </summary>
        internal static void CheckForAccountChange(IWin32Window ownerWindow)
        {
            if (Context.Config.LastAccountSynced != null && (Context.Config.Username != Context.Config.LastAccountSynced))
            {
                // Stays None if the task dialog is closed without choosing a link. In that case no
                // history is wiped, but the new account is still recorded below.
                DialogResult res = DialogResult.None;

                if (TaskDialog.IsPlatformSupported)
                {
                    TaskDialog diag = new TaskDialog();
                    // With no standard buttons, the two command links are the only answers besides
                    // closing the dialog.
                    diag.StandardButtons = TaskDialogStandardButtons.None;

                    string text = String.Format("This will merge currently registered Outlook tasks previously synchronized with {0}, with the tasks "
                        + "at Google account {1}.", Context.Config.LastAccountSynced, Context.Config.Username);
                    string text2 = String.Format("Tasks from Google will be fetched on the next sync. The two accounts will not have overlapping tasks");

                    var tcl1 = new TaskDialogCommandLink("KeepOutlook", "Keep and merge with new account", text);
                    var tcl2 = new TaskDialogCommandLink("DeleteOutlook", "Delete and start with clean sheets", text2);

                    // The handlers capture res and diag, so the choice made inside the dialog can
                    // be read after the dialog closes.
                    tcl1.Click += delegate(Object sender, EventArgs q)
                    {
                        res = DialogResult.Yes;
                        diag.Close();
                    };
                    tcl2.Click += delegate(Object sender, EventArgs q)
                    {
                        res = DialogResult.No;
                        diag.Close();
                    };
                    diag.Caption = "TorsaRio accounts changed";
                    diag.InstructionText = "What do you want to do with the existing tasks in Outlook?";
                    diag.Text = String.Format("You have previously synchronized with account {0} and is now trying to synchronize with {1}. This may cause unwanted effects.",
                        Context.Config.LastAccountSynced, Context.Config.Username);


                    diag.Controls.Add(tcl1);
                    diag.Controls.Add(tcl2);
                    diag.Icon = TaskDialogStandardIcon.Warning;
                    diag.Show();
                }
                else
                {
                    string text = String.Format("You have changed the account information since last synchronization. Do you want to synchronize "
                        + "current tasks in Outlook with Google Account '{0}'?\r\nAnswering NO to this question will wipe all tasks in Outlook before "
                        + "fetching the tasks at Google for account {0}", Context.Config.Username);
                    string title = "TorsaRio: Google account change detected.";

                    res = MessageBox.Show(ownerWindow, text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                // Only Yes calls WipeAllHistory. Yes comes from the first command link or from the
                // message box's Yes button; any other answer skips the wipe.
                if (res == DialogResult.Yes)
                {
                    Session.WipeAllHistory();
                }

                // The username is recorded after any answer, so this prompt does not return for
                // the same username.
                Context.Config.LastAccountSynced = Context.Config.Username;
                Context.Config.Save();
            }
        }

        /// <summary>
        /// Returns the user's answer. It returns None when the folder is unchanged, when either
        /// folder value is null, or when the old folder has no synced tasks. Cancel keeps the
        /// recorded folder as it was, so the prompt comes back on the next call.
        /// </summary>
        internal static DialogResult CheckForOutlookFolderChange(IWin32Window ownerWindow, bool testRun)
        {
            DialogResult res = DialogResult.None;

            if (Context.Config.LastFolderSynced != null && Context.Config.FolderToSync != null
                && !Context.Config.LastFolderSynced.Equals(Context.Config.FolderToSync))
            {
                int count = Context.Session.OutlookApi.GetSyncedTaskCount(Context.Config.LastFolderSynced);

                // With no synced tasks in the old folder there is nothing to move or detach. The
                // method returns without updating LastFolderSynced.
                if (count == 0)
                {
                    return DialogResult.None;
                }

                // Defaults to Cancel, so closing the task dialog without a choice counts as a
                // cancel and nothing is saved.
                res = DialogResult.Cancel;

                if (TaskDialog.IsPlatformSupported)
                {
                    TaskDialog diag = new TaskDialog();
                    diag.StandardButtons = TaskDialogStandardButtons.None;


                    string text = String.Format("The tasks will be moved from the Outlook Tasks folder named {0} to {1}", Context.Config.LastFolderSynced, Context.Config.FolderToSync);
                    string text2 = String.Format("The tasks will remain in folder {0}, but the reference to the Google tasks will be forgotten", Context.Config.LastFolderSynced);


                    var tcl1 = new TaskDialogCommandLink("MoveTasks", "Move the synchronized tasks to the new folder", text);
                    var tcl2 = new TaskDialogCommandLink("ForgetThem", "Remove synchronzation reference", text2);

                    tcl1.Click += delegate(Object sender, EventArgs q)
                    {
                        res = DialogResult.Yes;
                        diag.Close();
                    };
                    tcl2.Click += delegate(Object sender, EventArgs q)
                    {
                        res = DialogResult.No;
                        diag.Close();
                    };
                    diag.Caption = "";
                    diag.InstructionText = "Outlook task folder for synchronization is changed. What do you want to do with the tasks previously synced?";
                    diag.Text = String.Format("There are currently {0} synchronized tasks in folder {1}. You either have to detach the synchronziation link or " +
                        "move them to the new folder {2} to avoid unwanted effects.", count, Context.Config.LastFolderSynced, Context.Config.FolderToSync);


                    diag.Controls.Add(tcl1);
                    diag.Controls.Add(tcl2);
                    // The final button set is a Cancel standard button next to the two command
                    // links. This replaces the None set earlier.
                    diag.StandardButtons = TaskDialogStandardButtons.Cancel;
                    diag.Icon = TaskDialogStandardIcon.Warning;


                    diag.Show();
                }
                else
                {
                    string text = String.Format("You have changed the folder to synchronize since last synchronization. Do you want to move the {0} synchronized tasks "
                        + "from folder {1} to folder {2}?", count, Context.Config.LastFolderSynced, Context.Config.FolderToSync);

                    string title = "TorsaRio: Folder to sync has been changed.";

                    // Yes, No and Cancel match the three outcomes handled below.
                    res = MessageBox.Show(ownerWindow, text, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                if (res == DialogResult.Yes)
                {
                    Trace.WriteLine(String.Format("Moving tasks from folder {0} to folder {1}", Context.Config.LastFolderSynced,
                        Context.Config.FolderToSync));

                    // Yes moves the counted tasks from the old folder to the new one in a batch
                    // run through the sync form, with TestRun set to false.
                    OutlookMoveBatchAction action = new OutlookMoveBatchAction(Context.Config.LastFolderSynced, Context.Config.FolderToSync,
                        count);
                    action.TestRun = false;
                    SyncForm.ShowAndDoBatch(action);
                }

                if (res == DialogResult.No)
                {
                    // No leaves the tasks in the old folder and calls WipeHistoryForRealTasks.
                    Session.WipeHistoryForRealTasks();
                }

                // Update the flag and save settings.
                if (res != DialogResult.Cancel)
                {
                    // Both Yes and No record the new folder as the last synced one. The None case
                    // returned earlier and Cancel skips this.
                    Context.Config.LastFolderSynced = Context.Config.FolderToSync;
                    Context.Config.Save();
                }
            }

            return res;
        }

        /// <summary>
        /// Checks if there are invalid config options. Will display error message if so.
        /// </summary>
        internal static bool CheckForConfigValid(Config config, ConfigModel _configModel)
        {
            // The config is checked before the model, and only the first error of the first
            // invalid object is shown. For example, if both are invalid, only the config's first
            // error appears.
            string err = null;

            if (!config.IsValid)
            {
                err = StringUtil.GetFirstErrorFromCslaObj(config);
            }
            else if (!_configModel.IsValid)
            {
                err = StringUtil.GetFirstErrorFromCslaObj(_configModel);
            }

            if (err != null)
            {
                MessageBox.Show(err, "Invalild setting(s)", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        public static void ShowVerfiyLoginCodeError(HttpQueryException ex)
        {
            // Same as ShowHttpQueryException with a fixed caption.
            ShowHttpQueryException(ex, "Error verifying code");
        }

        public static void ShowHttpQueryException(HttpQueryException ex, string caption)
        {
            // Builds a login error package holding one HTTP log with the response HTML, the posted
            // data and the URL. The error dialog gets these request details through ShowError.
            LoginErrorPackage package = new LoginErrorPackage();
            HttpLog log = new HttpLog();
            package.AddHttpLog(log);
            log.SetHtml(ex.Result.Html);
            log.SetPostData(ex.PostData);
            log.Url = ex.Uri;

            // The message and stack trace are copied only when ex.Result.Exception is set. The
            // values copied are those of ex itself.
            if (ex.Result.Exception != null)
            {
                package.ExceptionMessage = ex.Message;
                package.ExceptionStackTrace = ex.StackTrace;
            }

            // In ShowError, an invalid_grant message takes the minimal "Invalid code entered"
            // branch. Other messages go to the error form with this package attached, unless an
            // earlier branch matches.
            ShowError(ex, package, caption);
        }
    }
}
