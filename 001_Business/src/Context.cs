/*
 * Holds process-wide settings as static members: the folder the assembly was loaded from, the
 * application name, the HTTP timeout and proxy, the JSON handler for the HTML GUI and the
 * authenticator for Google API calls. The static constructor fills both paths once, before any
 * static member is first used. OauthAuthenticator stays null until SetOauthAuthenticator or its
 * setter assigns it.
 */
using System;
using Csla;
using System.Net;
using System.Reflection;
using System.IO;
using EvvoMex.Core;
using EvvoMex.Json;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;

namespace Business
{
    public class Context
    {
        /// <summary>
        /// In milliseconds, so 20000 is 20 seconds; it is applied to both Timeout and
        /// ReadWriteTimeout of each authenticated request.
        /// </summary>
        public static int HttpTimeout = 20000;

        /// <summary>
        /// Handler for sending JSON messages to HTML gui.
        /// </summary>
        public static IJsonApi JsonApi = null;

        public static string ConfigPath = null;
        public static string AppPath = null;
        public static string AppName = "TorsaRio";
        public static bool DebugThrowWebException { get; set; }

        static Context()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The folder of this assembly as a plain local path.
            Context.ConfigPath = Path.GetDirectoryName(new Uri(assembly.GetName().CodeBase).LocalPath);
            // AppPath starts equal to ConfigPath, and both stay public so they can be reassigned
            // later.
            Context.AppPath = Context.ConfigPath;
        }

        public static IWebProxy Proxy { get; set; }

        public static Google.Apis.Authentication.IAuthenticator OauthAuthenticator { get; set; }

        public static string GetAssemblyVersion()
        {
            try
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception)
            {
                // Any failure while reading the version yields this fixed placeholder instead of
                // an exception.
                return "x.y.z";
            }
        }

        internal static void SetOauthAuthenticator(OAuth2Authenticator<NativeApplicationClient> oAuth)
        {
            // The delegate reads Proxy and HttpTimeout on every request, so later changes to
            // either reach requests made afterwards. The given OAuth2 authenticator is attached as
            // the previous authenticator in the chain.
            OauthAuthenticator = new Google.Apis.Authentication.DelegateAuthenticator(
                            delegate(HttpWebRequest request)
                            {
                                request.Proxy = Proxy;
                                request.ReadWriteTimeout = HttpTimeout;
                                request.Timeout = HttpTimeout;
                            }
                        ) { PreviousAuthenticator = oAuth };
        }
    }
}
