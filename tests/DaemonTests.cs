using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FormsTest;
using FormsTest.Logic;
using FormsTest.Service;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using GTask = GoogleServer.TaskItem;

namespace Tests
{
    /// <summary>
    /// The -d daemon the Outlook add-in drives: started as Program starts it, on a message thread of its
    /// own, and called through the service type that GtService hosts on the pipe. It runs in a domain of
    /// its own, as in a process of its own: Mono's X11 driver posts the loop's quit message to the
    /// domain's first UI thread, and the program's statics and timers stay out of the other tests.
    /// </summary>
    public class DaemonTests
    {
        [Fact]
        public void DaemonShowsSettingsAgainSyncsAndShutsDown()
        {
            AppDomain domain = AppDomain.CreateDomain("daemon", null, AppDomain.CurrentDomain.SetupInformation);
            var run = (DaemonRun)domain.CreateInstanceAndUnwrap(typeof(DaemonRun).Assembly.FullName, typeof(DaemonRun).FullName);
            string failure = run.Run();
            Assert.True(failure == null, failure);
        }
    }

    public class DaemonRun : MarshalByRefObject
    {
        /// <summary>
        /// Returns null, or the failure as text (assertion exceptions don't cross domains).
        /// </summary>
        public string Run()
        {
            string dir = Path.Combine(Path.GetTempPath(), "daemon-tests-" + Guid.NewGuid().ToString("N"));
            var server = new GoogleServer.Server(0, Path.Combine(dir, "server"));
            server.Start();
            server.Data.RefreshTokens.Add("1/daemon");
            server.Data.Lists.Add(new GoogleServer.ListItem { Id = "home", Title = "Home", Updated = DateTime.UtcNow });
            server.Data.Tasks.Add(new GTask { Id = "milk", ListId = "home", Title = "Milk", Updated = DateTime.UtcNow });
            Environment.SetEnvironmentVariable("GOOGLE_BASE_URL", server.BaseUrl);
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", Path.Combine(dir, "outlook.xml"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // A user who signed in before: no welcome dialog, and a refresh token the server knows.
            object saved = RegistrySaver.GetTorsaRioKey(false).GetValue("data");
            Config config = Config.NewConfig();
            config.IsFirstTime = false;
            config.OAuthRefreshToken = "1/daemon";
            config.Save();

            var daemon = new Thread(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-d" } }));
            daemon.SetApartmentState(ApartmentState.STA);
            daemon.IsBackground = true;
            daemon.Start();
            try
            {
                Steps(daemon);
                return null;
            }
            catch (Exception e)
            {
                return e.ToString();
            }
            finally
            {
                if (saved != null) RegistrySaver.GetTorsaRioKey(true).SetValue("data", saved);
                else RegistrySaver.GetTorsaRioKey(true).DeleteValue("data", false);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                server.Stop();
                Directory.Delete(dir, true);
            }
        }

        private static void Steps(Thread daemon)
        {
            Assert.True(SpinWait.SpinUntil(() => GtService.Instance != null, 30000), "service opened");
            Assert.Equal("net.pipe://localhost/TorsaRio/TorsaRio", GtService.Instance.Description.Endpoints.Single().Address.Uri.ToString());
            var service = (ITorsaRioService)Activator.CreateInstance(GtService.Instance.Description.ServiceType, true);
            Assert.Equal("World", service.Hello());
            var form = Program.MainForm;
            Assert.False(form.Visible || Context.IsMainFormShowing);

            // The settings window closes to hidden and opens again on the next call.
            for (int i = 0; i < 2; i++)
            {
                service.ShowSettings();
                Assert.True(SpinWait.SpinUntil(() => form.Visible && Context.IsMainFormShowing, 10000), "settings shown");
                form.Invoke(new MethodInvoker(form.Close));
                Assert.False(form.Visible || form.IsDisposed || Context.IsMainFormShowing);
            }

            var done = new ManualResetEvent(false);
            Context.Session.SessionComplete += () => done.Set();
            // After the trial, the add-in's request shows the purchase form and syncs nothing.
            Context.Config.InstalledDate = DateTime.Today.AddDays(-31);
            new Thread(() =>
            {
                Form purchase = null;
                SpinWait.SpinUntil(() => (purchase = System.Windows.Forms.Application.OpenForms.OfType<FormsTest.Forms.PurchaseTorsaRio>().FirstOrDefault()) != null, 10000);
                purchase?.Invoke(new MethodInvoker(purchase.Close));
            }).Start();
            service.SyncNow();
            var worker = (System.ComponentModel.BackgroundWorker)typeof(FormsTest.Entities.Session).GetField("_syncWorker", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Context.Session);
            Assert.False(worker.IsBusy, "synced after the trial");
            Context.Config.InstalledDate = DateTime.Today;
            service.SyncNow();
            Assert.True(done.WaitOne(60000), "sync ended");
            Assert.Null(Context.Session.LastRunEx);
            var tasks = new ApplicationClass().GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderTasks).Items;
            Assert.Contains("Milk", tasks.OfType<TaskItem>().Select(t => t.Subject));

            service.Shutdown();
            Assert.True(daemon.Join(10000), "message loop ended");
            Assert.True(form.IsDisposed);
        }
    }
}
