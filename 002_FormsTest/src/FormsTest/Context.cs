/*
 * Holds process-wide static state: the loaded Config, the event logger, the OAuth token processor
 * and the active Session. InitSession is the entry point. It hooks the unhandled-exception
 * handlers once and sets HTTP connection limits on each call. It then runs the one-time Init
 * (config load and versioning, data folder, shared JSON API) and replaces the session. Last, it
 * shows the welcome dialog on the first run. _isInitialized gates the once-only steps and is set
 * at the very end of Init.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using FormsTest.Entities;
using FormsTest.Forms;
using FormsTest.Logic;
using Business.Entities;
using Microsoft.Office.Interop.Outlook;
using EvvoMex.Core;
using EvvoMex.Json;
using Business.Logic;
using Application=System.Windows.Forms.Application;
using Label=System.Windows.Forms.Label;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FormsTest
{
	public class Context
    {
	    /// <summary>
	    /// Once this is true, SetupExceptionHandlers and Init are skipped, so a later InitSession
	    /// call only repeats the HTTP setup, the session replacement and the first-run check.
	    /// </summary>
	    private static bool _isInitialized;
		private static Session _session;
		internal static Config Config;

		public static IEventLogger EventLogger { get; set; }
		public static ITokenProcessor OauthTokenProcessor { get; set; }
		
		public static Label DummyLabel { get; set; }

		public static Session Session
		{
			get
			{
				// Lazily builds a session with a default Outlook API if it is read before
				// InitSession; InitSession overwrites _session afterwards.
				if (_session == null) _session = new Session(new JsonApi(), new OutlookApi2010());
				return _session;
			}
		}

		public static bool IsMainFormShowing;
		public static bool IsSyncFormShowing;

		public static bool ShowLicenseTrace;

		public static void InitSession(Outlook.Application application)
		{
			InitSession(new JsonApi(), new OutlookApi2010(application));
		}
		public static void InitSession()
		{
			InitSession(new JsonApi(), new OutlookApi2010());
		}
		/// <summary>
		/// The order matters here. Init must load Config before CheckForFirstTime reads it. If
		/// _session is still null when Init calls SetOauthTokenProcessorFromConfig, the OAuth login
		/// step is skipped.
		/// </summary>
		public static void InitSession(IJsonApi jsonApi, OutlookApi2010 outlookApi)
		{
			if (!_isInitialized)
				SetupExceptionHandlers();
			SetupHttpLimitations();

			Init(outlookApi);
			// Replaces any earlier session, including one created lazily by the Session getter.
			_session = new Session(jsonApi, outlookApi);

			CheckForFirstTime();
		}

		/// <summary>
		/// A thrown object that is not an Exception is wrapped with its text, so ErrorForm always
		/// receives an Exception. A failure while showing the form is swallowed, so the handler
		/// itself raises nothing.
		/// </summary>
		public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				if (e.ExceptionObject is Exception)
				{
					ErrorForm.Show((Exception) e.ExceptionObject);

				}
				else
				{
					ErrorForm.Show(new TorsaRioException("An unhandled exception occured in TorsaRio: " + e.ExceptionObject));
				}

			}
			// ReSharper disable EmptyGeneralCatchClause
			catch (Exception)
			// ReSharper restore EmptyGeneralCatchClause
			{
			}
		}
		/// <summary>
		/// Covers exceptions raised on Windows Forms UI threads and swallows failures in the same
		/// way.
		/// </summary>
		public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			try
			{
				ErrorForm.Show(e.Exception);
			}
			// ReSharper disable EmptyGeneralCatchClause
			catch (Exception)
			// ReSharper restore EmptyGeneralCatchClause
			{
			}
		}

		/// <summary>
		/// Each subscription has its own try block, so a failure in the first still lets the second
		/// be attempted.
		/// </summary>
		private static void SetupExceptionHandlers()
		{
			try
			{
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			}
			// ReSharper disable EmptyGeneralCatchClause
			catch (Exception)
			// ReSharper restore EmptyGeneralCatchClause
			{
			}

			try
			{
				Application.ThreadException += Application_ThreadException;
			}
			// ReSharper disable EmptyGeneralCatchClause
			catch (Exception)
			// ReSharper restore EmptyGeneralCatchClause
			{
			}
		}

		/// <summary>
		/// With Expect100Continue off, requests send their body at once instead of waiting for a
		/// 100 Continue reply. The first host may use 20 connections, and other hosts get the
		/// default of 30.
		/// </summary>
		public static void SetupHttpLimitations()
		{
			// https://www.googleapis.com/
			var servicePoint = System.Net.ServicePointManager.FindServicePoint(new Uri("https://www.googleapis.com"));
			servicePoint.Expect100Continue = false;
			servicePoint.ConnectionLimit = 20;

			var servicePoint2 = System.Net.ServicePointManager.FindServicePoint(
				new Uri(AddressBook.TorsaRioUrlHttp));
			servicePoint2.Expect100Continue = false;

			System.Net.ServicePointManager.DefaultConnectionLimit = 30;
		}

		internal static void ErrorMessage(Exception ex)
		{
			MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static bool IsVistaOr7()
		{
			var os = Environment.OSVersion;
			// This is true for NT major version 6 or higher: Vista is 6.0 and 7 is 6.1, and later
			// versions such as 6.2 also pass.
			return (os.Platform == PlatformID.Win32NT && !(os.Version.Major < 6));
		}

		/// <summary>
		/// LoadConfig must run before SetOauthTokenProcessorFromConfig and ConfigVersioner, because
		/// both read Config.
		/// </summary>
		private static void Init(OutlookApi2010 outlookApi)
		{
			if (_isInitialized)
				return;

			EventLogger = new ServiceEventLogger();

			LoadConfig();
			SetOauthTokenProcessorFromConfig();
			new ConfigVersioner(Config, outlookApi).Process();
			EnsureDataFolder();

			// ReSharper disable PossibleNullReferenceException
            Business.Context.JsonApi = new JsonApi();
			// ReSharper restore PossibleNullReferenceException

			DummyLabel = new Label();
			// Forces the label's window handle to be created, on the thread that runs Init.
			DummyLabel.CreateControl();
			_isInitialized = true;
		}


		public static void SetOauthTokenProcessorFromConfig()
		{
			// The config flag chooses the token processor, and the choice is applied again to an
			// existing session through InitOauthLogin.
			if (Config.UseManualHttpTokeProcessor)
			{
				OauthTokenProcessor = new ManualHttpTokenProcessor();
			}
			else
			{
				OauthTokenProcessor = new GoogleLibaryTokenProcessor();
			}

			if (_session != null)
				Session.InitOauthLogin();
		}

		private static void CheckForFirstTime()
		{
			// The flag is cleared and saved before the trial date is stored and the welcome dialog
			// opens, so a failure in either does not repeat the first-run path.
			if(Config.IsFirstTime)
			{
				Config.IsFirstTime = false;
				Config.Save();

				var tvh = new TrialVersionHelper(Config);
				tvh.SaveInstalledDate();

				using (var form = new WelcomeForm())
				{
					form.ShowDialog();
				}
			}
		}
		private static void LoadConfig()
		{
			var config = Config.Load();
			// A null result means there is no saved config, so a new one is created and saved at
			// once for later loads.
			if(config == null)
			{
				config = Config.NewConfig();
				config.Save();
			}

			Config = config;
		}

		public static void EnsureDataFolder()
		{
			var localAppdataFolder = GetDataFolder();
			if (!System.IO.Directory.Exists(localAppdataFolder))
			{
				System.IO.Directory.CreateDirectory(localAppdataFolder);
			}
			// Publishes the folder path to the business layer after making sure the folder exists.
			Business.Context.ConfigPath = localAppdataFolder;
		}

		public static string GetDataFolder()
		{
			// For example, the roaming AppData path "...\AppData\Roaming" with AppName "App" gives
			// "...\AppData\Roaming\App".
			var localAppdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.IO.Path.DirectorySeparatorChar + Business.Context.AppName;
			return localAppdataFolder;
		}

		internal static OutlookVersion GetOutlookVersion()
		{
			var version = _session.OutlookApi.GetVersionString();

			// Matches on the major-version prefix: "14.0.x" maps to 2010, "12" to 2007 and "11" to
			// 2003. Any other value, such as "15.0", is traced and treated as 2010.
			if (version.StartsWith("14"))
				return OutlookVersion.Outlook2010;
			if (version.StartsWith("12"))
				return OutlookVersion.Outlook2007;
			if (version.StartsWith("11"))
				return OutlookVersion.Outlook2003;

			Trace.WriteLine("Version string: [" + version + "]");
			return OutlookVersion.Outlook2010;
		}
		internal static string GetOutlookVersionString()
		{
			var str = _session.OutlookApi.GetVersionString();
			return str;
		}


		internal static string GetOutlookVersionStringSafe()
		{
			// Any failure, such as a null _session or an unreachable Outlook, becomes "[ERROR]" so
			// the result can be shown as display text.
			try
			{
				return GetOutlookVersionString();
			}
			catch (Exception)
			{
				return "[ERROR]";
			}

		}
    }
}
