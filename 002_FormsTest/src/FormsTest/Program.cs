using System;
using System.Windows.Forms;
using FormsTest.Logic;
using Business.Entities;
using FormsTest.Service;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using FormsTest.Forms;
using System.IO.Pipes;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace FormsTest
{
    internal static class Program
    {
        [DllImport("msi.dll")]
        private static extern int MsiGetProductInfo(string product, string property, out StringBuilder valueBuf, ref int len);
        private const string VSTO2005SE_ProductNumber = "{388E4B09-3E71-4649-8921-F44A3A2954A7}";
        internal static MainForm MainForm;
        private static ApplicationContext _appContext;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(String[] argv)
        {
            try
            {
                // Only the first argument is read. "-f" runs the form in the foreground, "-d" runs
                // hidden behind the pipe service, and anything else only shows a message.
                bool daemonMode = (argv.Length > 0 && argv[0] == "-d");
                bool foreGroundMode = (argv.Length > 0 && argv[0] == "-f");

                // Points every Google address at the stand-in server when the start command names one.
                Business.Logic.GoogleLogin.GoogleBaseUrl = Environment.GetEnvironmentVariable("GOOGLE_BASE_URL");

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (foreGroundMode)
                {
                    // Foreground mode sets up the session before the main form is built.
                    Context.InitSession();

                    Application.Run(new MainForm());
                }
                else if (daemonMode)
                {

                    StartDaemonMode();
                    
                }
                else
                {
                    MessageBox.Show("Please start TorsaRio from Outlook. You will find it under Tools > TorsaRio Settings", "TorsaRio message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Last resort: the message and stack trace are shown instead of the process ending
                // on an unhandled exception.
                MessageBox.Show(
                        "Exception: " + ex.Message + Environment.NewLine + ex.StackTrace,
                        "Exception occured",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
            }
        }

        /// <summary>
        /// CreateControl gives the hidden form its handle before the pipe opens, so calls arriving
        /// through the service find the form already created.
        /// </summary>
        private static void StartDaemonMode()
        {
            try
            {
                // The hidden form reads the config and the session, as in foreground mode.
                Context.InitSession();

                MainForm = new MainForm(true);
                MainForm.CreateControl();
                // The timers run from the start, since the hidden form is not closed first.
                Context.Session.StartOrStopTimer();

                GtService.StartService();

                ApplicationContext context = new ApplicationContext();
                Program._appContext = context;

                // Runs a message loop with no main form. It ends only through Shutdown calling
                // ExitThread.
                Application.Run(context);
                
                return;
            }
            catch (AddressAlreadyInUseException)
            {
                // The pipe is already held by a running instance, so this process just exits.
                return;
            }
        }

        internal static void ShowMainForm()
        {
            MainForm.ShowSafe();
        }

        /// <summary>
        /// Only valid after StartDaemonMode, which is the only place _appContext is set.
        /// </summary>
        internal static void Shutdown()
        {
            // Service calls arrive on pool threads; the form and the message loop belong to the UI thread.
            if (MainForm.InvokeRequired)
            {
                MainForm.BeginInvoke(new MethodInvoker(Shutdown));
                return;
            }
            MainForm.Dispose();
            _appContext.ExitThread();
        }
    }
}
