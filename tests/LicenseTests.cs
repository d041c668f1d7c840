/*
 * Tests the desktop's licence check, trial counting and error reporting against a local
 * GoogleServer.Server reached through the Config proxy settings. The constructor starts the server
 * in a temp folder and installs a Config whose key and proxy host and port point at it as
 * Context.Config; Dispose stops the server, clears Business.Context.Proxy, puts back the registry
 * "data" value read when the instance was made, and deletes the folder. The server leaves each
 * error report or event it gets as a PostError or LogEvent XML file in that folder, which the
 * tests read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using Business.Entities;
using FormsTest;
using FormsTest.Logic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Licence check, trial and error reports of the desktop, against the stand-in server reached
    /// through the desktop's manual proxy setting.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "license-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GoogleServer.Server _server;
        /// <summary>
        /// Read before any test runs, so Dispose can put back whatever a test wrote to "data".
        /// </summary>
        private readonly object _savedData = RegistrySaver.GetTorsaRioKey(false).GetValue("data");
        private readonly Config _config;

        public LicenseTests()
        {
            _server = new GoogleServer.Server(0, _dir);
            _server.Start();
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", Path.Combine(_dir, "outlook.xml"));
            // With the proxy on the server's port, the checker's requests go to the local server
            // whatever host they name.
            _config = new Config { LicenseKey = "ANY-KEY", IsUsingProxy = true, ProxyHost = "127.0.0.1", ProxyPort = _server.Port };
            Context.Config = _config;
        }

        public void Dispose()
        {
            _server.Stop();
            Business.Context.Proxy = null;
            if (_savedData != null) RegistrySaver.GetTorsaRioKey(true).SetValue("data", _savedData);
            else RegistrySaver.GetTorsaRioKey(true).DeleteValue("data", false);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// PerformCheckBegin answers on a callback; the event hands the result back, and a check
        /// not done within 30 seconds fails the test.
        /// </summary>
        private static LicenseCheckEventArgs Check()
        {
            LicenseCheckEventArgs result = null;
            var done = new ManualResetEvent(false);
            new LicenseChecker(15).PerformCheckBegin(e => { result = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void LicenseCheckOutcomes()
        {
            // The stand-in refuses every key; a licence valid before is dropped.
            _config.SetLicenceOk(true);
            _config.LastSuccessfulLicenseCheck = DateTime.Now.AddDays(-1);
            LicenseCheckEventArgs r = Check();
            Assert.Equal(LicenseCheckResult.Invalid, r.Result);
            // True because SetLicenceOk(true) ran before the check.
            Assert.True(r.WasValidLastTime);
            Assert.Null(r.Error);
            Assert.False(_config.LicenseOk());

            // Unreachable (nothing listens on the proxy port): POST and GET both fail.
            var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            _config.ProxyPort = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            // The licence was just dropped by the invalid answer, so even a recent last success
            // gives no full functionality.
            r = Check();
            Assert.Equal(LicenseCheckResult.FailedWithinWindow, r.Result);
            Assert.False(r.EnableFullFunctionality);
            Assert.Contains("Get attempt", r.Error.Message);

            // Licence valid and last success 10 days ago: the failure still falls within the
            // window and full functionality stays.
            _config.SetLicenceOk(true);
            _config.LastSuccessfulLicenseCheck = DateTime.Now.AddDays(-10);
            r = Check();
            Assert.Equal(LicenseCheckResult.FailedWithinWindow, r.Result);
            Assert.True(r.EnableFullFunctionality);
            Assert.True(_config.LicenseOk());

            // At 16 days the window is over and the licence is dropped, so the window ends
            // somewhere after day 10 and by day 16.
            _config.LastSuccessfulLicenseCheck = DateTime.Now.AddDays(-16);
            r = Check();
            Assert.Equal(LicenseCheckResult.FailedOutsideWindow, r.Result);
            Assert.False(r.EnableFullFunctionality);
            Assert.False(_config.LicenseOk());
        }

        [Fact]
        public void TrialDaysCountDownFromInstallDateNagAndExpire()
        {
            var trial = new TrialVersionHelper(_config);
            // Installed today gives 30 days left, and no nag at 30.
            trial.SaveInstalledDate();
            Assert.Equal(30, trial.GetDaysLeftOfTrial());
            Assert.False(trial.ShallNag(30));

            // Installed 23 days ago: 30 - 23 = 7 days left, and with no nag recorded it nags.
            _config.InstalledDate = DateTime.Today.AddDays(-23);
            Assert.Equal(7, trial.GetDaysLeftOfTrial());
            Assert.True(trial.ShallNag(7));
            // A nag already recorded today stops a second one.
            _config.TrialNagHistory.LastNagDate = DateTime.Today;
            Assert.False(trial.ShallNag(7));

            // Exactly 30 days in is still not expired; one day more is.
            _config.InstalledDate = DateTime.Today.AddDays(-30);
            Assert.False(trial.IsExpired(trial.GetDaysLeftOfTrial()));
            _config.InstalledDate = DateTime.Today.AddDays(-31);
            Assert.True(trial.IsExpired(trial.GetDaysLeftOfTrial()));

            // A valid licence is looked at first: no expiry, no nag.
            _config.SetLicenceOk(true);
            Assert.False(_config.IsTrialExpired());
        }

        /// <summary>
        /// Replaces the dialog by calling the send worker's DoWork method through reflection, with
        /// null sender and arguments.
        /// </summary>
        private class SendingGateway : ErrorForm.DialogGateway
        {
            public override void ShowDialog(ErrorForm form)
            {
                // What "Send Error Report" runs, without the dialog.
                typeof(ErrorForm).GetMethod("errorReportWorker_DoWork", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, null });
            }
        }

        [Fact]
        public void ErrorReportAndEventReachTheStandIn()
        {
            // The old gateway is put back even if Show throws, so later code gets the real dialog
            // again.
            ErrorForm.DialogGateway old = ErrorForm.DefaultDialogGateway;
            ErrorForm.DefaultDialogGateway = new SendingGateway();
            try
            {
                ErrorForm.Show(new InvalidOperationException("Sync failed at task 7"));
            }
            finally
            {
                ErrorForm.DefaultDialogGateway = old;
            }

            var doc = new XmlDocument();
            // Single also fails the test if no report or more than one arrived.
            doc.Load(Directory.GetFiles(_dir, "PostError-*.xml").Single());
            Assert.Equal("Sync failed at task 7", doc.DocumentElement["exceptionMessage"].InnerText);
            // The message is sent twice: as a plain element and inside the serialized
            // ErrorPackage, whose trace names the exception type.
            ErrorPackage package = ObjectStreamer.StringToObject<ErrorPackage>(doc.DocumentElement["data"].InnerText);
            Assert.Equal("Sync failed at task 7", package.ExceptionMessage);
            Assert.Contains("System.InvalidOperationException", package.TraceOutput);

            new ServiceEventLogger().LogEventBegin("LicenseFallbackByInvalid", "ANY-KEY", "ann");
            // LogEventBegin returns before the post is done, so this polls up to 100 times at 100
            // ms, ten seconds in all, for the file.
            for (int i = 0; i < 100 && Directory.GetFiles(_dir, "LogEvent-*.xml").Length == 0; i++)
                Thread.Sleep(100);
            Assert.Contains("LicenseFallbackByInvalid", File.ReadAllText(Directory.GetFiles(_dir, "LogEvent-*.xml").Single()));
        }
    }
}
