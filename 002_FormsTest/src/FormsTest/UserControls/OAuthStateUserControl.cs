/*
 * A control that shows whether the current session holds a valid OAuth login and offers Login or
 * Log off. On load, a stored refresh token triggers an asynchronous refresh, and the display
 * updates when it completes. The button stays disabled until the first SetState call. Login opens
 * a modal authorization form, while Log off clears the stored token and saves the config.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Diagnostics;
using FormsTest.Forms;
using Business.Logic;
using Business.Entities;

#endregion

#region Namespace

namespace FormsTest.UserControls
{
    public partial class OAuthStateUserControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Read through Context.Session on each access, so it always reflects the session's current
        /// login object.
        /// </summary>
        private OAuthLogin LoginLogic
        {
            get { return Context.Session.OAuthLogin; }
        }

        #endregion

        #region Constructors

        public OAuthStateUserControl()
        {
            InitializeComponent();

            this.AuthStateTextBox.Text = StateUnknown;

            Trace.WriteLine("OAuthStateUserControl - Design mode: " + this.DesignMode);
        }

        #endregion

        #region State

        private const string StateInvalid = "Requires authorization";
        private const string StateUnknown = "Checking...";
        private const string StateOk      = "Authorized";

        #endregion

        #region Event handlers

        private void OAuthStateUserControl_Load(object sender, EventArgs e)
        {
            // The designer creates the control without a running session, so the Context calls
            // below are skipped.
            if (this.DesignMode)
                return;
            
            // A refresh is attempted only when not already logged in and a token was saved;
            // otherwise the state is shown as it stands.
            if (!LoginLogic.IsLoggedIn && Context.Config.OAuthRefreshToken != null)
            {
                LoginLogic.RefreshTokenAsync(Context.Config.OAuthRefreshToken, LoginAttemptCompleted);
            }
            else
            {
                SetState();
            }
        }

        /// <summary>
        /// Called by the refresh when it finishes, whether or not it succeeded; SetState reads the
        /// outcome from IsLoggedIn.
        /// </summary>
        private void LoginAttemptCompleted(IAsyncResult res)
        {
            SetState();
        }

        private void SetState()
        {
            if (LoginLogic.IsLoggedIn)
            {
                this.AuthStateTextBox.Text = StateOk;
                this.LoginButton.Text      = "Log off";
            }
            else
            {
                this.AuthStateTextBox.Text = StateInvalid;
                this.LoginButton.Text      = "Login";
            }
            // Enabled only here, so the button cannot be pressed while the state is still
            // "Checking...".
            this.LoginButton.Enabled = true;
        }

        private void LoginButton_Click(object sender, EventArgs e)
        {
            if (LoginLogic.IsLoggedIn)
                LogOff();
            else
                Login();
        }

        private void Login()
        {
            DialogResult dr;
            using (GoogleOAuthForm form = new GoogleOAuthForm(LoginLogic))
            {
                dr = form.ShowDialog(this);
            }

            // On Cancel or any other result, the displayed state is left unchanged.
            if (dr == DialogResult.OK)
            {
                SetState();
            }
        }

        private void LogOff()
        {
            LoginLogic.LogOff();
            // Clearing and saving the token keeps the next load from logging in again
            // automatically.
            Context.Config.OAuthRefreshToken = null;
            Context.Config.Save();

            SetState();
        }

        #endregion

        /// <summary>
        /// Handles the designer's hidden button; it fetches all lists and opens them in an editor,
        /// and any exception is shown in the error form.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                GoogleOfficialApi api = new GoogleOfficialApi(true, 20, false);
                TasksRoot root = ((GoogleApi)api).GetAllLists();

                TaskEditor ed = new TaskEditor(root);
                ed.Show();
            }
            catch (Exception ex)
            {
                ErrorForm.Show(ex);
            }
        }
    }
}

#endregion
