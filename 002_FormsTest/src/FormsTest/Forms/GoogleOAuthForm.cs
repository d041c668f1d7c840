/*
 * Hosts Google OAuth sign-in in an embedded browser and closes with DialogResult.OK once an
 * authorization state has been obtained. The constructor asks the OAuthLogin for the
 * authentication URI and navigates to it. Each page that finishes loading has its title passed to
 * ProcessPossibleAuthToken, and a non-null state ends the flow. The user can instead open the same
 * URI in the default browser and type the code into EnterAuthCodeForm. Both successful paths store
 * the refresh token in the config before closing, and Cancel closes with DialogResult.Cancel.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Business;
using Business.Entities;
using Business.Logic;
using DotNetOpenAuth.OAuth2;
using EvvoMex.Web;

namespace FormsTest.Forms
{
    public class GoogleOAuthForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button EnterCodeButton;
        private System.Windows.Forms.LinkLabel DefaultBrowserLinkButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Panel panel1;

        OAuthLogin _login;
        /// <summary>
        /// Holds the URI so the link label opens the same address the embedded browser was sent to.
        /// </summary>
        String _uri;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.label1 = new System.Windows.Forms.Label();
            this.EnterCodeButton = new System.Windows.Forms.Button();
            this.DefaultBrowserLinkButton = new System.Windows.Forms.LinkLabel();
            this.CancelButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(438, 470);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 496);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(249, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Trouble authenticating? Try in your default browser:";
            // 
            // EnterCodeButton
            // 
            this.EnterCodeButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.EnterCodeButton.Location = new System.Drawing.Point(297, 491);
            this.EnterCodeButton.Name = "EnterCodeButton";
            this.EnterCodeButton.Size = new System.Drawing.Size(75, 23);
            this.EnterCodeButton.TabIndex = 3;
            this.EnterCodeButton.Text = "Enter code";
            this.EnterCodeButton.UseVisualStyleBackColor = true;
            this.EnterCodeButton.Click += new System.EventHandler(this.EnterCodeButton_Click);
            // 
            // DefaultBrowserLinkButton
            // 
            this.DefaultBrowserLinkButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DefaultBrowserLinkButton.AutoSize = true;
            this.DefaultBrowserLinkButton.Location = new System.Drawing.Point(268, 496);
            this.DefaultBrowserLinkButton.Name = "DefaultBrowserLinkButton";
            this.DefaultBrowserLinkButton.Size = new System.Drawing.Size(21, 13);
            this.DefaultBrowserLinkButton.TabIndex = 4;
            this.DefaultBrowserLinkButton.TabStop = true;
            this.DefaultBrowserLinkButton.Text = "Go";
            this.DefaultBrowserLinkButton.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.DefaultBrowserLinkButton_LinkClicked);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(378, 490);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 5;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 472);
            this.panel1.TabIndex = 7;
            // 
            // GoogleOAuthForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 520);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.DefaultBrowserLinkButton);
            this.Controls.Add(this.EnterCodeButton);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(480, 220);
            this.Name = "GoogleOAuthForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TorsaRio Google Authentication";
            this.Load += new System.EventHandler(this.GoogleOAuthForm_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public GoogleOAuthForm(OAuthLogin login)
        {
            InitializeComponent();
            this._login=login;
            // The URI is built once, so the embedded browser and the default-browser link use the
            // same value.
            _uri=_login.GetAuthenticationUri().ToString();
            webBrowser1.Navigate(_uri);
        }

        private void GoogleOAuthForm_Load(object sender, EventArgs e)
        {

        }

        void EnterCodeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The code dialog shares this form's OAuthLogin, so a code it accepts leaves the
                // state that SaveState reads; the using block disposes it whichever way it closes.
                using (EnterAuthCodeForm form=new EnterAuthCodeForm(_login))
                {
                    DialogResult result=form.ShowDialog();
                    if (result==DialogResult.OK)
                    {
                        // The token is saved before Close, so the caller finds it in the config
                        // once the dialog returns OK.
                        SaveState();
                        DialogResult=DialogResult.OK;
                        Close();
                    }
                }
            }
            catch (HttpQueryException ex)
            {
                CommonDialogs.ShowVerfiyLoginCodeError(ex);
            }
            catch(Exception)
            {
                // Any failure other than an HttpQueryException is reported as a bad code, and the
                // form stays open for another try.
                MessageBox.Show(this, "Invalid authorization code entered", "Google Authentication", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void SaveState()
        {
            // Only the refresh token is persisted from the authorization state.
            Context.Config.OAuthRefreshToken=_login.State.RefreshToken;
            Context.Config.Save();
        }

        void CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult=DialogResult.Cancel;
            Close();
        }

        void DefaultBrowserLinkButton_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passing a URL to Process.Start opens it with the system's default handler for that
            // scheme.
            Process.Start(this._uri);
        }

        void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.Cursor=Cursors.Default;

            // An HttpQueryException is reported; any other exception is swallowed and the form
            // stays open for the next page or a manually entered code.
            try
            {
                // Null means the page has no document or body yet, and then the title is not
                // inspected.
                String title=GetHtmlTitleSafe();
                if (title!=null)
                {
                    // A null state means this title carried no usable token, so the form stays
                    // open.
                    IAuthorizationState state=_login.ProcessPossibleAuthToken(title);
                    if (state!=null)
                    {
                        SaveState();
                        DialogResult=DialogResult.OK;
                        Close();
                    }
                }
            }
            catch (HttpQueryException ex)
            {
                CommonDialogs.ShowVerfiyLoginCodeError(ex);
            }
            catch (Exception)
            {
            }
        }

        String GetHtmlTitleSafe()
        {
            if (webBrowser1.Document!=null && webBrowser1.Document.Body!=null)
            {return webBrowser1.Document.Title;}
            return null;

        }

    }

}
