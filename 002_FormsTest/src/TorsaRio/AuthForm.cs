/*
 * A login dialog that collects a username, password and optional domain, runs the login on a
 * worker thread and hands the result back to the UI thread. The Authenticate button or menu calls
 * AuthenticateAsync, which checks the input, disables the controls, copies the control values into
 * fields and starts a thread running Authenticate. That thread passes its outcome to
 * AuthenticateDone through Invoke. AuthenticateDone either shows a message or saves the account to
 * MobileContext.Config. EnableButtonsAndClose then re-enables the controls and closes the form
 * only after a successful login.
 */
namespace TorsaRio
{
  using System;
  using System.Drawing;
  using System.Security;
  using System.Windows.Forms;
  using Business.Entities;
  using Business.Logic;
  using Microsoft.WindowsCE.Forms;

  public partial class AuthForm : Form
  {
    /// <summary>
    /// These fields are snapshots taken on the UI thread, so the worker thread reads them instead
    /// of touching controls.
    /// </summary>
    private string _username;
    private string _password;
    private string _appsDomain;
    private bool _isAppsAccount;
    /// <summary>
    /// Set only on a Success result; EnableButtonsAndClose closes the form only when this is true.
    /// </summary>
    private bool _authSuccessful;

    public AuthForm(string username)
    {
      InitializeComponent();

      // With a null username the designer defaults stay: the checkbox is unchecked and the domain
      // box is disabled.
      if (username != null)
      {
        UsernameTextBox.Text = username;
        AppsCheckBox.Checked = MobileContext.Config.IsGoogleAppsAccount;
        AppsDomainTextBox.Text = MobileContext.Config.GoogleAppsDomain;
      }
      // Setting Checked to its current value raises no change event, so this call is needed to
      // grey out a disabled domain box at startup.
      SetColors();
    }

    private void AuthButton_Click(object sender, EventArgs e)
    {
      AuthenticateAsync();
    }

    private void AuthenticateAsync()
    {
      // Empty username or password returns with no message, and every control stays enabled.
      if (UsernameTextBox.Text.Length == 0)
      {
        return;
      }

      if (PasswordTextBox.Text.Length == 0)
      {
        return;
      }

      AuthButton.Enabled = false;
      AuthMenuButton.Enabled = false;
      CancelMenuButton.Enabled = false;
      keyboard.Enabled = false;

      _username = UsernameTextBox.Text;
      _password = PasswordTextBox.Text;
      _appsDomain = AppsDomainTextBox.Text;
      _isAppsAccount = AppsCheckBox.Checked;

      // The worker thread keeps the form responsive during the network login; it uses only the
      // snapshot fields above.
      System.Threading.Thread authThread = new System.Threading.Thread(Authenticate);
      authThread.Start();
    }

    private void Authenticate()
    {
      GoogleLogin googleLogin = null;
      // Stays Unknown if Login throws; AuthenticateDone checks the exception before the result.
      GoogleLogin.LoginResult loginResult = GoogleLogin.LoginResult.Unknown;
      Exception generalException = null;

      try
      {
        Cursor.Current = Cursors.WaitCursor;

        googleLogin = new GoogleLogin();
        googleLogin.IsGoogleAppsAccount = _isAppsAccount;
        googleLogin.GoogleAppsDomain = _appsDomain;
        loginResult = googleLogin.Login(_username, _password);

        // Skipped when an exception is thrown; EnableButtonsAndClose resets the cursor on every
        // path.
        Cursor.Current = Cursors.Default;
      }
      catch (Exception ex)
      {
        generalException = ex;
      }
      // Invoke runs AuthenticateDone on the UI thread and blocks this worker until it returns,
      // whether or not an exception was caught.
      Invoke(new AuthDoneDelegate(this.AuthenticateDone), new object[] { loginResult, googleLogin, generalException });
    }

    private void AuthenticateDone(GoogleLogin.LoginResult loginResult, GoogleLogin googleLogin, Exception ex)
    {
      if (ex != null)
      {
        if (ex is AccountsRecoveryPromptException)
        {
          MessageBox.Show("Google is prompting you to update your account recovery information. Please login " +
            "to your GMail account from a web browser and update this information before returning to TorsaRio.",
            "Unable to log in", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }
        else
        {
          ErrorForm errorForm = new ErrorForm(googleLogin.ErrorPackage);
          errorForm.ShowDialog(ex);
        }
      }
      else if (loginResult == GoogleLogin.LoginResult.WrongPassword)
      {
        MessageBox.Show("Wrong username or password", "Authentication failed");
      }
      else if (loginResult == GoogleLogin.LoginResult.TuringTestRequired)
      {
        MessageBox.Show("Login attempt hit turing test. Please go to calendar.google.com and log in manually before returning to this application for another attempt.", "Authentication failed");
      }
      else if (loginResult == GoogleLogin.LoginResult.Unknown)
      {
        MessageBox.Show("Login failed for unknown reason. Retry or restart application and/or phone and retry.", "Authentication failed");
      }
      else if (loginResult == GoogleLogin.LoginResult.Success)
      {
        // The saved settings come from the snapshot fields, so edits made while the login ran are
        // ignored.
        MobileContext.Config.Cookies = googleLogin.Cookies;
        MobileContext.Config.Username = _username;
        MobileContext.Config.IsGoogleAppsAccount = _isAppsAccount;
        MobileContext.Config.GoogleAppsDomain = _appsDomain;
        SyncHistory.Wipe();
        _authSuccessful = true;
      }
      else
      {
        MessageBox.Show("Unknown result code from Login()");
      }
      // Runs for every outcome, so the user can retry after a failure; the form closes only on
      // success.
      EnableButtonsAndClose();
    }

    private delegate void VoidEmptySignature();
    private delegate void AuthDoneDelegate(GoogleLogin.LoginResult loginResult, GoogleLogin googleLogin, Exception ex);

    private void EnableButtonsAndClose()
    {
      Cursor.Current = Cursors.Default;
      AuthButton.Enabled = true;
      AuthMenuButton.Enabled = true;
      CancelMenuButton.Enabled = true;

      if (_authSuccessful)
      {
        Close();
      }
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
      keyboard.Enabled = false;
      Close();
    }

    /// <summary>
    /// Draws a one-pixel blue border; Width - 1 and Height - 1 keep the right and bottom edges
    /// inside the form, e.g. a width of 480 draws x from 0 to 479.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (Pen pen = new Pen(Color.Blue))
        e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
    }

    /// <summary>
    /// Handles the Cancel menu item: it closes the form without authenticating, so _authSuccessful
    /// stays false.
    /// </summary>
    private void menuItem2_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Handles the Authenticate menu item.
    /// </summary>
    private void menuItem1_Click(object sender, EventArgs e)
    {
      keyboard.Enabled = false;
      AuthenticateAsync();
    }

    private void AppsCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
      AppsDomainTextBox.Enabled = AppsCheckBox.Checked;
      SetColors();
    }

    /// <summary>
    /// A disabled domain box gets a light grey background, and an enabled one matches the username
    /// box.
    /// </summary>
    private void SetColors()
    {
      if (AppsDomainTextBox.Enabled)
      {
        AppsDomainTextBox.BackColor = this.UsernameTextBox.BackColor;
      }
      else
      {
        AppsDomainTextBox.BackColor = Color.FromArgb(240, 240, 240);
      }
    }
  }
}
