/*
 * Signs a user in through Google's web login pages by reading their HTML and following redirects
 * by hand, collecting cookies until an authentication cookie (GTL or GTLHS) is held. Login fetches
 * the login form, parses its inputs into KeyVal, adds the credentials and posts them, then walks a
 * chain of GET requests through LoginPhase2 and LoginPhase3. Each of those requests merges the
 * response's filtered cookies into the shared _cookies collection. Every step records a numeric
 * checkpoint and an HTTP log entry in _errorPackage, which Login clears at its start. A static
 * base URL can point every Google host at another server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Xml;
using Business.Entities;
using CookieCollection = Business.Entities.CookieCollection;
using Cookie = Business.Entities.Cookie;

namespace Business.Logic
{
    public class GoogleLogin
    {
        private const string GoogleLoginFormUrl = "https://www.google.com/accounts/ServiceLogin?service=goanna_mobile&passive=true&nui=1&continue=https%3A%2F%2Fmail.google.com%2Ftasks%2Fig%3Fpli%3D1&followup=https%3A%2F%2Fmail.google.com%2Ftasks%2Fig%3Fpli%3D1";
        private const string GoogleLoginPostUrl = "https://www.google.com/accounts/ServiceLoginAuth?service=goanna_mobile";
        /// <summary>
        /// The Apps variants take the Apps domain as {0} through string.Format.
        /// </summary>
        private const string AppsLoginFormUrl = "https://www.google.com/a/{0}/ServiceLogin?service=goanna_mobile&passive=true&nui=1&continue=https%3A%2F%2Fmail.google.com%3A443%2Ftasks%2Fa%2F{0}%2Fig";
        private const string AppsLoginPostUrl = "https://www.google.com/a/{0}/LoginAction2?service=goanna_mobile";

        /// <summary>
        /// Either cookie counts as signed in for HaveAuthCookie; WillBeUsingAppsUrl looks only for
        /// the Apps one.
        /// </summary>
        private const string GoogleAuthCookie = "GTL";
        private const string AppsAuthCookie = "GTLHS";
        
        /// <summary>
        /// Credentials posted by GetPostData, which needs both to be non-empty. KeyVal holds the
        /// login form's fields parsed by ParseLoginForm and stays null until LoadForm runs.
        /// </summary>
        public string Email;
        public string Passwd;
        public Dictionary<string, string> KeyVal;

        /// <summary>
        /// Shared cookie jar: each request sends the cookies matching its URL, and each response's
        /// filtered cookies are merged back in.
        /// </summary>
        private CookieCollection _cookies;
        public CookieCollection Cookies
        {
            get { return _cookies; }
        }

        /// <summary>
        /// Copied only onto the login form request in GetLoginForm.
        /// </summary>
        public bool AllowWriteStreamBuffering;
        /// <summary>
        /// When set, the form and post URLs use the Apps templates formatted with GoogleAppsDomain,
        /// and Login takes extra redirect hops.
        /// </summary>
        public bool IsGoogleAppsAccount;
        public string GoogleAppsDomain;

        public LoginErrorPackage ErrorPackage
        {
            get { return _errorPackage; }
        }

        /// <summary>
        /// Log entry for the request in flight; steps write headers, cookies and HTML into it, so
        /// it must be set before LoginPhase2, LoginPhase3 or ParseLoginResult run.
        /// </summary>
        private HttpLog _httpLog;
        private LoginErrorPackage _errorPackage;
        
        /// <summary>
        /// Runs once before first use: installs the certificate policy for every
        /// ServicePointManager connection and turns off Expect: 100-continue, so POST bodies go out
        /// without waiting for an interim response.
        /// </summary>
        static GoogleLogin()
        {
            System.Net.ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
            System.Net.ServicePointManager.Expect100Continue = false;
        }

        public GoogleLogin()
        {
            _cookies = new CookieCollection();
            _errorPackage = new LoginErrorPackage();
        }

        /// <summary>
        /// Same as the default constructor, plus the Apps-account flag.
        /// </summary>
        public GoogleLogin(bool isGoogleApps)
            : this()
        {
            IsGoogleAppsAccount = isGoogleApps;
        }

        /// <summary>
        /// Seven distinct outcomes; every further name is an alias sharing a value, so Success ==
        /// Ok and CaptchaDetected == TuringTest compare equal.
        /// </summary>
        public enum LoginResult { Ok, WrongUsernameOrPass, NonExistingDomain, TuringTest, RefreshTokenInvalid, NoTokenStored, Unknown,
            OK = Ok, Success = Ok, WrongPassword = WrongUsernameOrPass, AccountNotFound = WrongUsernameOrPass, BadAuthentication = WrongUsernameOrPass,
            DomainNotFound = NonExistingDomain, DomainCheckFailed = NonExistingDomain, TuringTestRequired = TuringTest, TuringVerificationRequired = TuringTest,
            CaptchaDetected = TuringTest, TokenInvalid = RefreshTokenInvalid, OAuthLoginError = RefreshTokenInvalid, NoRefreshToken = NoTokenStored, OAuthNoToken = NoTokenStored };

        private static string _googleBaseUrl;

        /// <summary>
        /// One address standing in for every Google host: the login pages, mail.google.com, the
        /// Tasks API and the OAuth endpoints. Null or empty keeps Google's own addresses. The
        /// programs set it at start from the GOOGLE_BASE_URL environment variable.
        /// </summary>
        public static string GoogleBaseUrl
        {
            get { return _googleBaseUrl; }
            // A null or empty value is ignored, so it also leaves an earlier override in place.
            // Trailing slashes are trimmed before the Tasks path is added, so a value ending in
            // '/' still gives a single slash before tasks/v1/.
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                _googleBaseUrl = value.TrimEnd('/');
                GoogleApi.MailGoogleComUrl = _googleBaseUrl;
                Google.Apis.Tasks.v1.TasksService.BaseUri = _googleBaseUrl + "/tasks/v1/";
                Google.Apis.Authentication.OAuth2.GoogleAuthenticationServer.Description = Google.Apis.Authentication.OAuth2.GoogleAuthenticationServer.DescriptionFor(_googleBaseUrl);
            }
        }

        private static string AtServer(string url)
        {
            return _googleBaseUrl == null ? url : url.Replace("https://www.google.com", _googleBaseUrl);
        }

        /// <summary>
        /// Overwrites Email and Passwd, so a later parameterless Login reuses them.
        /// </summary>
        public LoginResult Login(string username, string password)
        {
            Email = username;
            Passwd = password;
            return Login();
        }

        /// <summary>
        /// Returns a non-Ok result without an exception when the credential post is rejected. After
        /// a successful post, a missing redirect, a recovery prompt or no auth cookie after all
        /// retries ends in an exception instead. Failures from GetResponse propagate.
        /// </summary>
        public GoogleLogin.LoginResult Login()
        {
            // Test hook that fails before any request is made.
            if (Context.DebugThrowWebException)
            {
                throw new WebException("Debug test exception");
            }

            // Clears checkpoints and logs from an earlier attempt so the package describes only
            // this one.
            _errorPackage.Reset();
            WebHelper wh = new WebHelper(null);

            CHECK(200);
            // Must come before GetPostData, which throws unless KeyVal is filled.
            LoadForm();
            CHECK(201);
            Trace.WriteLine("Logging in...");            

            string postData = GetPostData();
            CHECK(202);
            string postGoogleLoginUrl = GoogleLoginPostUrl;
            if (IsGoogleAppsAccount)
            {
                postGoogleLoginUrl = string.Format(AppsLoginPostUrl, GoogleAppsDomain);
            }
            postGoogleLoginUrl = AtServer(postGoogleLoginUrl);
                        
            WebHeaderCollection headers = new WebHeaderCollection();
            // Cookies set by the form page go back with the post.
            if(_cookies.Count > 0)
            {
                headers.Add("Cookie", _cookies.ToStringFor(postGoogleLoginUrl));
            }

            CHECK(203);
            // The entry is tied to the last checkpoint (203 here). It must exist before
            // ParseLoginResult, which writes the error page's HTML into it.
            _httpLog = _errorPackage.AddNewHttpLog(postGoogleLoginUrl, _cookies, _errorPackage.LastCheckPoint);
            HttpWebRequest postRequest = wh.GetPostReqest(postGoogleLoginUrl, postData, headers);

            CHECK(204);
            LoginResult loginResult = LoginResult.Unknown;
            string redirectToString = "";

            // ParseLoginResult treats only a 302 as success, so the location header read next is
            // the first hop of the redirect chain.
            using (HttpWebResponse r = (HttpWebResponse)postRequest.GetResponse())
            {
                CHECK(205);

                loginResult = ParseLoginResult(r);
                CHECK(206);
                if (loginResult == LoginResult.Ok)
                {
                    redirectToString = r.Headers["location"];
                    CHECK(207);

                    CookieCollection cc = _cookies.SetCookiesFiltered(r);

                    _httpLog.SetHeadersOut(r);
                    _httpLog.CookiesOut = cc;

                    _httpLog = _errorPackage.AddNewHttpLog(redirectToString, _errorPackage.LastCheckPoint);

                    CHECK(208);
                }
            }

            if (loginResult == LoginResult.Ok)
            {
                CHECK(209);
                
                string phase3url = null;

                bool firstDone = false;
                // A TokenAuth redirect is fetched with cookies first, and its own redirect becomes
                // the input for LoginPhase2.
                if (redirectToString.Contains("TokenAuth"))
                {
                    redirectToString = LoginPhase3(redirectToString, true);
                }
                // firstDone is true when the phase-2 response itself carried a location header;
                // that address is then used as is and the hops below are skipped.
                phase3url = LoginPhase2(redirectToString, out firstDone);

                _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);
                
                if (!firstDone)
                {
                    CHECK(210);
                    // Sent without cookies; a second cookie-less hop is taken only when this one
                    // leads to a SetSID address.
                    phase3url = LoginPhase3(phase3url, false);

                    _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);

                    if (phase3url != null && phase3url.Contains("SetSID"))
                    {
                        CHECK(291);
                        phase3url = LoginPhase3(phase3url, false);

                        _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);
                    }

                    CHECK(211);

                    // The last hop of this branch carries cookies; its redirect may name
                    // mail.google.com and is rewritten for a proxy host.
                    phase3url = LoginPhase3(phase3url, true);

                    phase3url = ProxyTranslate(phase3url);

                    _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);
                }

                CHECK(212);

                // phase3url may be null here when the last hop answered without a 302; the null
                // test guards the Contains call.
                if (phase3url != null && phase3url.Contains("AccountRecoveryOptionsPrompt"))
                {
                    CHECK(292);

                    throw new AccountsRecoveryPromptException();
                }

                // Apps accounts take one extra hop with cookies, and a second one if no auth
                // cookie arrived.
                if(IsGoogleAppsAccount)
                {
                    CHECK(293);
                    phase3url = LoginPhase3(phase3url, true);

                    CHECK(294);
                    if (!HaveAuthCookie())
                    {
                        phase3url = LoginPhase3(phase3url, true);
                    }
                }

                CHECK(220);
                // Up to five more hops with cookies while no auth cookie is held; checkpoints 240
                // to 244 record which try was reached. LoginPhase3 throws on a null url, so a hop
                // that ends without a redirect stops the loop with an exception on the next try.
                int j = 240;
                for (int i = 0; i < 5 && !HaveAuthCookie(); i++)
                {
                    CHECK(j++);
                    phase3url = LoginPhase3(phase3url, true);

                    _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);
                }

                // Keeps only SID, HSID, NID, SSID and the two auth cookies before the last
                // attempt.
                RemoveTempCookies();

                if (!HaveAuthCookie())
                {
                    CHECK(221);
                    phase3url = LoginPhase3(phase3url, true);

                    _httpLog = _errorPackage.AddNewHttpLog(phase3url, _errorPackage.LastCheckPoint);
                }

                CHECK(213);
                
                // Ending with Ok but holding neither GTL nor GTLHS is treated as a failure.
                if (!HaveAuthCookie())
                {
                    throw new Exception("Did not receive Google authentication token after login procedure.");
                }

                EnsureCorrectApiUrl();                
            }

            Trace.WriteLine("Logging result: " + loginResult);
            
            CHECK(999);
            // Drops the reference so no later call writes into a finished log entry.
            _httpLog = null;

            return loginResult;
        }
        
        /// <summary>
        /// True only when the Apps cookie GTLHS is held; a standard GTL cookie alone gives false.
        /// </summary>
        public bool WillBeUsingAppsUrl()
        {
            foreach (Cookie c in _cookies)
            {
                if (c.Name == AppsAuthCookie)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Builds a form body from every parsed field, with Email and Passwd replaced by the
        /// current credentials. Keys are written raw and only values are URL-encoded. The counter
        /// puts '&amp;' only between entries: three fields give exactly two separators and none at
        /// the end.
        /// </summary>
        private string GetPostData()
        {
            if (KeyVal == null)
                throw new ArgumentException("LoadForm must be run first");
            if(string.IsNullOrEmpty(Passwd) || string.IsNullOrEmpty(Email))
                throw new ArgumentException("Username and password not set");
            // Remove comes before Add because Dictionary.Add throws on a key the form already
            // supplied.
            KeyVal.Remove("Email");
            KeyVal.Remove("Passwd");
            KeyVal.Add("Email", Email);
            KeyVal.Add("Passwd", Passwd);

            string result = "";
            int n = 0;
            foreach (KeyValuePair<string, string> kv in KeyVal)
            {
                result += kv.Key + "=" + StringUtil.UrlEncode(kv.Value);
                if (++n < KeyVal.Count)
                {
                    result += "&";
                }
            }

            return result;
        }

        private void EnsureCorrectApiUrl()
        {       
        }

        /// <summary>
        /// Matches either cookie name; the first match ends the scan.
        /// </summary>
        private bool HaveAuthCookie()
        {
            foreach (Cookie c in _cookies)
            {
                if (c.Name == AppsAuthCookie)
                {
                    return true;
                }

                if (c.Name == GoogleAuthCookie)
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Leaves the URL alone when it is null or when the configured mail host is still
        /// mail.google.com. Otherwise every occurrence of that host name is swapped, and with
        /// DoHttp every 'https:' becomes 'http:' as well.
        /// </summary>
        private string ProxyTranslate(string url)
        {
            if (url == null || GoogleApi.MailGoogleComHost.Equals("mail.google.com"))
            {
                return url;
            }

            string s = url.Replace("mail.google.com", GoogleApi.MailGoogleComHost);

            if (GoogleApi.DoHttp)
            {
                s = s.Replace("https:", "http:");
            }
            
            return s;
        }

        /// <summary>
        /// Appends a checkpoint number to the error package; Login reads LastCheckPoint when it
        /// opens each new log entry.
        /// </summary>
        private void  CHECK(int point)
        {
 	        _errorPackage.AddCheckPoint(point);
        }

        /// <summary>
        /// Always sends the matching cookies. A location header wins and sets locationRedirectSet.
        /// Otherwise ParseUrlFromPhase2 takes the next address from the page's HTML and throws if
        /// its markers are absent.
        /// </summary>
        private string LoginPhase2(string url, out bool locationRedirectSet)
        {
            WebHelper wh = new WebHelper(null);

            CHECK(400);

            locationRedirectSet = false;

            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Set("Cookie", _cookies.ToStringFor(url));

            _httpLog.CookiesIn = _cookies.CloneShallow();

            CHECK(401);
            HttpWebRequest request = wh.GetGetRequest(url, headers);

            _httpLog.SetHeadersIn(request);

            CHECK(402);

            using (WebResponse r = request.GetResponse())
            {
                CHECK(403);
                CookieCollection cc = _cookies.SetCookiesFiltered(r);

                _httpLog.CookiesOut = cc;
                _httpLog.SetHeadersOut(r);
                CHECK(404);
                // The body is read in full even when a redirect comes back, so the log always
                // holds the HTML.
                StreamReader sr = new StreamReader(r.GetResponseStream(), Encoding.UTF8);
                CHECK(405);
                string html = sr.ReadToEnd();
                CHECK(406);

                _httpLog.SetHtml(html);

                string redir = r.Headers["location"];
                if(redir != null)
                {
                    Trace.WriteLine("Redirect received. Skipping SetSid");
                    CHECK(499);
                    locationRedirectSet = true;
                    return redir;
                }

                string url2 = ParseUrlFromPhase2(html);

                CHECK(407);
                return url2;
            }
        }

        /// <summary>
        /// Throws on a null url, which is how a broken redirect chain shows up in Login. Returns
        /// the location header only for 302 Found; any other status, including other redirect
        /// codes, gives null.
        /// </summary>
        private string LoginPhase3(string url, bool withCookies)
        {
            WebHelper wh = new WebHelper(null);
            
            if (url == null)
            {
                throw new Exception("Did not receive redirect in login process when expected");
            }

            CHECK(600);
            WebHeaderCollection headers = new WebHeaderCollection();

            // The incoming cookie set is logged only when cookies are sent.
            if (withCookies)
            {
                headers.Set("Cookie", _cookies.ToStringFor(url));
                _httpLog.CookiesIn = _cookies.CloneShallow();
            }

            CHECK(601);
            HttpWebRequest request = wh.GetGetRequest(url, headers);

            _httpLog.SetHeadersIn(request);
            request.KeepAlive = true;
            CHECK(602);

            using (HttpWebResponse r = (HttpWebResponse)request.GetResponse())
            {
                CHECK(603);
                CookieCollection cc = _cookies.SetCookiesFiltered(r);

                _httpLog.CookiesOut = cc.CloneShallow();
                _httpLog.SetHeadersOut(r);

                CHECK(612);
                StreamReader sr = new StreamReader(r.GetResponseStream(), Encoding.UTF8);
                string html = sr.ReadToEnd();

                _httpLog.SetHtml(html);

                CHECK(604);
                if (r.StatusCode == HttpStatusCode.Found)
                {
                    CHECK(605);
                    string redirUrl = r.Headers["location"];
                    CHECK(606);
                    return redirUrl;
                }

                return null;
            }
        }

        /// <summary>
        /// Collects first and removes in a second pass, so _cookies isn't changed while it is being
        /// enumerated.
        /// </summary>
        private void RemoveTempCookies()
        {
            List<Cookie> removeLater = new List<Cookie>();
            foreach (Cookie c in _cookies)
            {
                if (c.Name != "SID" && c.Name != "HSID" && c.Name != AppsAuthCookie && c.Name != "NID" && c.Name != "SSID" && c.Name != GoogleAuthCookie)
                {
                    removeLater.Add(c);
                }
            }

            foreach (Cookie remove in removeLater)
            {
                _cookies.Remove(remove);
            }
        }

        /// <summary>
        /// Throws TorsaRioException unless a GTL cookie is held; the Apps cookie GTLHS doesn't
        /// count here.
        /// </summary>
        private void CheckGtlExists()
        {
            foreach (Cookie c in _cookies)
            {
                if (c.Name == GoogleAuthCookie)
                {
                    return;
                }
            }

            throw new TorsaRioException("GTL Cookie not set");
        }

        /// <summary>
        /// A 302 alone means success, and its body is left unread. Otherwise the HTML is logged and
        /// checked for markers in order: password error, captcha error, then the text about a
        /// non-Apps domain. If none matches, the result is Unknown.
        /// </summary>
        private LoginResult ParseLoginResult(HttpWebResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Found)
            {
                return LoginResult.Ok;
            }

            StreamReader sr = new StreamReader(response.GetResponseStream());

            string html = sr.ReadToEnd();

            _httpLog.SetHtml(html);

            if (html.Contains("errormsg_0_Passwd"))
            {
                return LoginResult.WrongUsernameOrPass;
            }

            if (html.Contains("errormsg_0_logincaptcha"))
            {
                return LoginResult.TuringTest;
            }

            if (html.Contains("domain that isn't using Google Apps"))
            {
                return LoginResult.NonExistingDomain;
            }

            return LoginResult.Unknown;
        }

        /// <summary>
        /// Takes the text between the first 'url=&amp;#39;' and the next '"&gt;&lt;/head&gt;', then
        /// turns '&amp;amp;' into '&amp;'. For example, if the start marker is at position 10, ix1
        /// becomes 19 because the marker is 9 characters long, and the substring runs from 19 up to
        /// the end marker.
        /// </summary>
        private string ParseUrlFromPhase2(string html)
        {
            CHECK(500);
            const string start = "url=&#39;";
            const string end = "\"></head>";

            int ix1 = html.IndexOf(start);
            int ix2 = html.IndexOf(end, ix1 + 1);

            CHECK(501);
            if (ix1 == -1)
            {
                throw new TorsaRioException("ix1 zero in ParseUrlFromPhase2");
            }

            if (ix2 == -1)
            {
                throw new TorsaRioException("ix2 zero in ParseUrlFromPhase2");
            }

            ix1 += start.Length;
            string url = html.Substring(ix1, ix2 - ix1);
            CHECK(502);

            return url.Replace("&amp;", "&");
        }

        /// <summary>
        /// Walks every '&lt;input' tag, ignoring case, cuts it at the next '&gt;' and forces it
        /// self-closing so XmlDocument can parse it alone; each tag must then be well-formed XML,
        /// or LoadXml throws. Only tags with a name are kept, a missing value becomes an empty
        /// string, and the first tag with a given name wins over later duplicates. Moving ix on by
        /// one lets the search continue past the current tag.
        /// </summary>
        private void ParseLoginForm(string html)
        {
            XmlDocument doc = new XmlDocument();

            KeyVal = new Dictionary<string, string>();
            int ix = 0, ix2 = 0;
            CHECK(111);

            while ((ix = html.IndexOf("<input", ix, StringComparison.InvariantCultureIgnoreCase)) != -1)
            {
                ix2 = html.IndexOf(">", ix);

                string inputString = html.Substring(ix, ix2 - ix + 1);

                if (!inputString.EndsWith("/>"))
                {
                    inputString = inputString.Substring(0, inputString.Length - 1) + "/>";
                }

                doc.LoadXml(inputString);
                XmlAttribute name = doc.DocumentElement.Attributes["name"];
                XmlAttribute value = doc.DocumentElement.Attributes["value"];

                if (name != null)
                {
                    string strName = name.Value;
                    string strValue = value == null ? "" : value.Value;

                    if (!KeyVal.ContainsKey(strName))
                    {
                        KeyVal.Add(strName, strValue);
                    }
                }

                ix++;
            }

            CHECK(112);
        }

        /// <summary>
        /// GetLoginForm opens the log entry that SetHtml writes into here; it is cleared afterwards
        /// so Login opens a fresh one for the post.
        /// </summary>
        private void LoadForm()
        {
            Trace.WriteLine("Fetching login form");
            string html = GetLoginForm();
            _httpLog.SetHtml(html);
            CHECK(110);

            ParseLoginForm(html);
            _httpLog = null;
            CHECK(113);
        }

        /// <summary>
        /// Uses the Apps form address when IsGoogleAppsAccount is set, logs it under checkpoint 0,
        /// and merges the form page's cookies into _cookies so the later post can send them.
        /// </summary>
        private string GetLoginForm()
        {
            string postGoogleLoginUrl = GoogleLoginFormUrl;
            if (IsGoogleAppsAccount)
            {
                postGoogleLoginUrl = string.Format(AppsLoginFormUrl, GoogleAppsDomain);
            }
            postGoogleLoginUrl = AtServer(postGoogleLoginUrl);

            _httpLog = _errorPackage.AddNewHttpLog(postGoogleLoginUrl, 0);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postGoogleLoginUrl);
            WebHelper.SetupRequest(req);

            req.AllowWriteStreamBuffering = AllowWriteStreamBuffering;

            CHECK(101);
            WebResponse response = req.GetResponse();
            CHECK(102);

            StreamReader sr = new StreamReader(response.GetResponseStream());
            CHECK(103);
            string html = sr.ReadToEnd();
            sr.Close();
            CHECK(104);

            CookieCollection cc = _cookies.SetCookiesFiltered(response);

            if (_httpLog != null)
            {
                _httpLog.CookiesOut = cc;
            }

            CHECK(105);
            return html;
        }
    }
}
