/*
 * Checks the license key against a remote service on a background worker and turns the answer into
 * a LicenseCheckEventArgs for a callback. A check first tries the web-service client
 * (PerformCheckPost) and falls back to a plain GET request only if that throws. Completion
 * combines the answer with the stored config, keeping full functionality within a grace period
 * when the server cannot be reached, then saves the config and refreshes the session's Google API
 * settings. Only one check per instance runs at a time; a call made while one is running receives
 * an immediate "busy" result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Web;
using Business;
using Business.Entities;
using FormsTest.LicenseService;

namespace FormsTest.Logic
{
    /// <summary>
    /// EnableFullFunctionality can be true while Result is not Valid, when a failed check still
    /// falls inside the grace period.
    /// </summary>
    class LicenseCheckEventArgs : EventArgs
    {
        public Exception Error { get; set; }

        public LicenseCheckResult Result { get; set; }

        public bool EnableFullFunctionality { get; set; }

        /// <summary>
        /// Only a Valid result counts; both failure kinds and Invalid give false.
        /// </summary>
        public bool IsValidNow { get { return Result == LicenseCheckResult.Valid; } }

        public bool WasValidLastTime { get; set; }

        public override string ToString()
        {

            String s = "";
            s += Result + " EnableFullFunc: " + EnableFullFunctionality + ", WasValidLastTime: " + WasValidLastTime;
            if (Error != null)
            {
                s += "Exception: " + Error.Message;
            }
            return s;
        }
    }
    class LicenseChecker
    {
       private const string ServiceUrlProxied = "http://license-proxy.example/licenseserviceproxy";
        private const string ServiceUrlDirect  = "http://www.license-service.example/services/service005.php5";
        private const string ServiceUrlGet = "http://www.license-service.example/services/verifyLicenseKey.php5";


        
        /// <summary>
        /// Static, so completion handlers of all checker instances update the config one at a time.
        /// </summary>
        private static string _lockObject="";
        /// <summary>
        /// Set by PerformCheckBegin and cleared only after the completion callback has run.
        /// </summary>
        private bool _isCheckingNow;
        private LicenseCheckCompletedEventHandler _callback;
        private int _graceDays;
      

        /// <param name="graceDays">Number of days full functionality is kept after the last successful check when the license server cannot be reached</param>
        internal LicenseChecker(int graceDays)
        {
           // store the settted objects
           
            this._graceDays=graceDays;
        }

        /// <summary>
        /// The attempt time is saved before the service is contacted, so it is recorded even when
        /// the call throws.
        /// </summary>
        internal bool PerformCheckPost()
        {
            
            Context.Config.LastLicenseCheck=DateTime.Now;
            Context.Config.Save();

            //test
            if (Business.Context.DebugThrowWebException) {throw new System.Net.WebException("Debug test exception");}       
            
            if (Context.ShowLicenseTrace)
            { Trace.WriteLine("Performing licensecheck");}

            LicenseService.LicenseService service=LicenseChecker.GetClient();
            
            // The service receives an opaque hash, not the raw machine or user name.
            string user=GetUserIdString();
            string assemblyVersion=Business.Context.GetAssemblyVersion();
        string outlookVersion=Context.GetOutlookVersionStringSafe();
            bool result=service.ValidateKey(user, Context.Config.LicenseKey, assemblyVersion, outlookVersion);

            if (Context.ShowLicenseTrace)
            { Trace.WriteLine("License check: " + result); }

            return result;
        }

      

        /// <summary>
        /// The GET fallback reads only the first response line: "OK" is valid and "FAILED" invalid,
        /// and any other text throws, so it surfaces as an error rather than as an invalid key.
        /// </summary>
        private bool PerformCheckGet()
        {

       
            string urlUsername = HttpUtility.UrlEncode(GetUserIdString());
            string urlVersion = HttpUtility.UrlEncode(Business.Context.GetAssemblyVersion());
            string urlKey = HttpUtility.UrlEncode(Context.Config.LicenseKey);
            string urlOutlookVersion=Context.GetOutlookVersionStringSafe();

           
            
            string url =ServiceUrlGet + string.Format("?key={0}&version={1}&username={2}&oversion={3}", urlKey, urlVersion, urlUsername, urlOutlookVersion);

            
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            request.UseDefaultCredentials = true;
            request.Proxy=Business.Context.Proxy;
            
            

            using (Stream stream = request.GetResponse().GetResponseStream())
            {

                StreamReader sr = new StreamReader(stream);
                String st = sr.ReadLine();
                if (st == "OK")
                { return true; }
                else if (st == "FAILED")
                { return false; }
                else
                { throw new TorsaRioException("Unexpected result from License key check. Please verify your internet connection"); }
            }

        }
        
        /// <summary>
        /// Concatenates the machine name with the OAuth refresh token (new API) or the username
        /// (old API) and sends that string's hash code; any exception gives "EX : " plus its
        /// message instead.
        /// </summary>
        private string GetUserIdString()
        {
            string s;
            try
            {
                s = Environment.MachineName;
                if (Context.Config.UseNewApi) 
                {
                    s += Context.Config.OAuthRefreshToken;
                }
                else
                {
                    s += Context.Config.Username;
                }
                s = s.GetHashCode().ToString();
            }
            catch (Exception ex)
            {

                s = "EX : " + ex.Message;
            }
            return s;
        }

        public static FormsTest.LicenseService.LicenseService GetClient()
        {
            // This is a process-wide ServicePointManager setting, so it also affects later HTTP
            // requests made elsewhere.
            System.Net.ServicePointManager.Expect100Continue = false;
            // Proxy settings are pushed to the business layer first, so the proxy read below is
            // current.
            Context.Config.SetProxySettingsToBusinessLayer();
            
            LicenseService.LicenseService client=new LicenseService.LicenseService();
            // The configuration flag chooses between the proxied and the direct service endpoint.
            if (Context.Config.UseProxiedTorsaRioService)
            { client.Url=ServiceUrlProxied;}
            else
            { client.Url=ServiceUrlDirect;}

            client.UseDefaultCredentials=true;
            client.Proxy=Business.Context.Proxy;
            return client;
            
        }  


        /// <summary>
        /// A second call while a check is running gets the busy result synchronously and does not
        /// replace the stored callback.
        /// </summary>
        public   void PerformCheckBegin(LicenseCheckCompletedEventHandler callback)
        {
            Trace.WriteLine("LicenseChecker.PerformCheckBegin. Already checking: " + _isCheckingNow);
            if (_isCheckingNow)
            {
                // The busy result is invoked on the caller's thread, before this method returns.
                ReturnAlreadySyncing(callback);
                return;
            }
            _isCheckingNow=true;

            // The callback is kept in a field for the completion handler; the copy passed to
            // RunWorkerAsync is not read by Worker_DoWork.
            this._callback=callback;
            System.ComponentModel.BackgroundWorker worker=new System.ComponentModel.BackgroundWorker();
            worker.DoWork+=new System.ComponentModel.DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted+=new System.ComponentModel.RunWorkerCompletedEventHandler(Worker_RunWorkerComplete);
            
            worker.RunWorkerAsync(callback);                
           
        }

        private  void ReturnAlreadySyncing(LicenseCheckCompletedEventHandler callback)
        {

            // The busy reply reports FailedWithinWindow and keeps whatever licence state the
            // config already holds, both for full functionality and for the previous result.
            LicenseCheckEventArgs e = new LicenseCheckEventArgs() { Error = new System.Exception("Channel busy - please try again in a few seconds."), EnableFullFunctionality = Context.Config.LicenseOk(), Result = LicenseCheckResult.FailedWithinWindow, WasValidLastTime = Context.Config.LicenseOk() };


            callback.Invoke(e);
            return;
        }




        /// <summary>
        /// Runs on the worker thread; if POST and GET both fail, the thrown exception reaches the
        /// completion handler as e.Error with both messages joined.
        /// </summary>
        protected  void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Exception postException = null;
            try
            {
                e.Result = PerformCheckPost();
            }
            catch (Exception ex)
            {
                postException = ex;
            }

            // A successful POST returns here, so the GET request is sent only after a POST
            // failure.
            if (postException == null)
            { return; }

            try
            {
                e.Result = PerformCheckGet();
            } 
            catch (Exception ex)
            {
                
                throw new Business.Entities.TorsaRioException(
                    "Post attempt: " + postException.Message + Environment.NewLine + Environment.NewLine +   
                    "Get attempt: " + ex.Message);
            }
        }

        private void Worker_RunWorkerComplete(Object args, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            bool result = false;
            // An error, or a missing result, is treated as "not valid now" and left to
            // GetExtendedResult to soften through the grace period.
            if ((e.Error == null) && (e.Result != null))
            {
                result = (bool)e.Result;
            } 
            
            LicenseCheckEventArgs extendedResult;
            bool lastCheckOk;
            int graceDaysActuallyUsed;
            //protect from concurrent checks / updates
            lock(_lockObject)
            {
                lastCheckOk=Context.Config.LicenseOk();
                // Whole days since the last Valid check; for example, a last success 10 days and 3
                // hours ago gives 10.
                graceDaysActuallyUsed=DateTime.Now.Subtract(Context.Config.LastSuccessfulLicenseCheck).Days;
                extendedResult = GetExtendedResult(result, lastCheckOk, e.Error, graceDaysActuallyUsed);
                UpdateConfig(extendedResult);
                UpdateSession();
            }
            
            Trace.WriteLine("License check result: " + extendedResult);
            // The callback runs on the thread that raises RunWorkerCompleted, which is the UI
            // thread when the check was started from one.
            if (_callback!=null)
            { this._callback.Invoke(extendedResult); }
            
            // The flag is reset only after the callback, so a PerformCheckBegin called from inside
            // the callback still gets the busy result.
            this._isCheckingNow=false;
            this._callback=null;

        }

        /// <summary>
        /// Only a Valid result moves LastSuccessfulLicenseCheck, so the grace period is always
        /// counted from the last real success.
        /// </summary>
        private void UpdateConfig(LicenseCheckEventArgs response)
        {
            if (response.Result==LicenseCheckResult.Valid)
            {
                Context.Config.LastSuccessfulLicenseCheck=DateTime.Now;
            }
            // The stored flag is what the next check reads as licenseOkBefore, and
            // ReturnAlreadySyncing reports it as well.
            Context.Config.SetLicenceOk(response.EnableFullFunctionality);
            Context.Config.LastLicenseCheck=DateTime.Now;
            
            Context.Config.Save();
        }

        private void UpdateSession()
        {
            Context.Session.UpdateGoogleApiConfig();
        }


        /// <summary>
        /// With zero days, a failed check after a good one always stays within the grace period,
        /// for any non-negative graceDays.
        /// </summary>
        internal LicenseCheckEventArgs GetExtendedResult(bool licenseOkNow, bool licenseOkBefore, Exception exception)
        {
            return GetExtendedResult(licenseOkNow, licenseOkBefore, exception, 0);
        }

        /// <summary>
        /// Example with graceDays 7: an exception after a good check 5 days ago gives
        /// FailedWithinWindow with full functionality; after 8 days it gives FailedOutsideWindow
        /// with licenseOkNow, false on errors. With no exception the result is Valid or Invalid by
        /// licenseOkNow alone.
        /// </summary>
        internal LicenseCheckEventArgs GetExtendedResult(bool licenseOkNow, bool licenseOkBefore, Exception exception, int daysSinceLastOkCheck)
        {
            LicenseCheckEventArgs result=new LicenseCheckEventArgs();

            result.EnableFullFunctionality = licenseOkNow;
            result.WasValidLastTime=licenseOkBefore;

            if (exception != null)
            {
                Trace.WriteLine("Licence check error:" + exception.Message + Environment.NewLine + exception.StackTrace);
                result.Error = exception;
                result.Result = LicenseCheckResult.FailedWithinWindow;
                if (licenseOkBefore)
                {
                    // The comparison is strict, so day 7 with a grace period of 7 is still inside
                    // the window.
                    if (daysSinceLastOkCheck > _graceDays)
                    {
                        result.Result = LicenseCheckResult.FailedOutsideWindow;
                    }
                    else
                    {
                        result.EnableFullFunctionality = true;
                    }
                }
            }
            else if (licenseOkNow)
            {
                result.Result = LicenseCheckResult.Valid;
            }
            else
            {
                result.Result = LicenseCheckResult.Invalid;
            }
            return result;
        }






       
    }
}
