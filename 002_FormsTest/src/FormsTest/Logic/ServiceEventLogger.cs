/*
 * Sends event log entries to the license web service on background workers, so LogEventBegin
 * returns without waiting for the service call.
 */
using Business.Logic;
using System.ComponentModel;
using FormsTest.LicenseService;
using Business;

namespace FormsTest.Logic
{
    public class ServiceEventLogger : IEventLogger
    {
        /// <summary>
        /// Packs the three strings into a KeyDataObject and starts a new BackgroundWorker on each
        /// call; no completion handler is attached, so the worker's result and any exception it
        /// throws are not observed here.
        /// </summary>
        public void LogEventBegin(string key, string description, string data)
        {
            KeyDataObject obj = new KeyDataObject { Key = key, Description = description, Data = data };
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(worker_DoWork);
            bw.RunWorkerAsync(obj);
        }

        internal class KeyDataObject
        {
            internal string Key;
            internal string Data;
            internal string Description;
        }

        /// <summary>
        /// Runs on a background thread; with the debug switch set, it throws before any service
        /// call is made.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Business.Context.DebugThrowWebException)
                throw new System.Net.WebException("Debug test exception");

            KeyDataObject obj = (KeyDataObject)e.Argument;
            LicenseService.LicenseService client = LicenseChecker.GetClient();
            client.LogEvent(obj.Key, obj.Description, obj.Data);
        }
    }
}
