using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Business.Logic;
using EvvoMex.Json;
using EvvoMex.Web;
using FormsTest;
using Xunit;
using LoginResult = Business.Logic.GoogleLogin.LoginResult;

namespace Tests
{
    /// <summary>
    /// The desktop's OAuth sign-in as Context and Session join it, against the stand-in server.
    /// </summary>
    public class OAuthDesktopTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "oauth-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GoogleServer.Server _server;

        public OAuthDesktopTests()
        {
            _server = new GoogleServer.Server(0, _dir);
            _server.Start();
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", Path.Combine(_dir, "outlook.xml"));
            GoogleLogin.GoogleBaseUrl = _server.BaseUrl;
            Business.Context.JsonApi = new JsonApi();
            Context.Config = Config.NewConfig();
        }

        public void Dispose()
        {
            _server.Stop();
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The code the authorization page shows in its title, as the user reads it in the browser.
        /// </summary>
        private static string Code(OAuthLogin login)
        {
            string html = new WebClient().DownloadString(login.GetAuthenticationUri());
            return Regex.Match(html, "<title>Success code=(.*)</title>").Groups[1].Value;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ChosenTokenProcessorSignsInAndRefusesWrongCode(bool manual)
        {
            Context.Config.UseManualHttpTokeProcessor = manual;
            Context.SetOauthTokenProcessorFromConfig();
            Context.Session.InitOauthLogin();
            OAuthLogin login = Context.Session.OAuthLogin;

            // The manual processor's refusal is the one CommonDialogs shows as "Invalid code entered".
            Exception e = Record.Exception(() => login.ProcessManualToken("wrong"));
            Assert.IsType(manual ? typeof(HttpQueryException) : typeof(Google.GoogleApiRequestException), e);
            Assert.Contains("invalid_grant", e.Message);
            Assert.False(login.IsLoggedIn);

            login.ProcessManualToken(Code(login));
            Assert.True(Context.Session.IsLoggedIn);
            Assert.NotNull(login.State.RefreshToken);
        }

        [Fact]
        public void SavedTokenRefreshesUnknownIsRefusedLogOffClears()
        {
            Context.SetOauthTokenProcessorFromConfig();
            Context.Session.InitOauthLogin();
            Assert.Equal(LoginResult.NoTokenStored, Context.Session.Login());

            OAuthLogin first = Context.Session.OAuthLogin;
            first.ProcessManualToken(Code(first));
            Context.Config.OAuthRefreshToken = first.State.RefreshToken;

            Context.Session.InitOauthLogin();
            Assert.Equal(LoginResult.Ok, Context.Session.Login());
            Assert.True(Context.Session.OAuthLogin.IsLoggedIn);

            Context.Session.OAuthLogin.LogOff();
            Assert.False(Context.Session.IsLoggedIn);

            _server.Data.RefreshTokens.Clear();
            Context.Session.InitOauthLogin();
            Assert.Equal(LoginResult.RefreshTokenInvalid, Context.Session.Login());
            Assert.False(Context.Session.OAuthLogin.IsLoggedIn);
        }
    }
}
