/*
 * Asks the license service for the latest and the minimum supported version on a background worker
 * and passes a VersionCheckResult to an AsyncCallback. A failure in the worker is turned into a
 * result with CompletedOk false and the error attached, so the callback receives a result in
 * either case. VersionCheckResult compares dotted four-part version strings against those two
 * values. CheckAndNotifyIfOld starts a check and hands its result to the common dialogs.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Business;


namespace FormsTest.Logic
{
  public  class VersionChecker
    {

       private AsyncCallback _callback;
       private string _thisVersion;

       static AsyncCallback ac;

       //for serializing access to license server check updates
       private string _lockObj="";

        public VersionChecker(string thisVersion)
        {
            _thisVersion=thisVersion;
        }

        public VersionChecker()
        {

        }

      /// <summary>
      /// The callback must not be null, since it is invoked without a check; each call replaces
      /// _callback, so if two checks overlap both results reach the later callback.
      /// </summary>
      public  void CheckBegin(AsyncCallback callback)
        {
            this._callback = callback;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync(callback);
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            VersionCheckResult result;
            // On success e.Result is the VersionCheckResult built in worker_DoWork.
            if (e.Error==null)
            { result = (VersionCheckResult)e.Result; }
            else
            { 
                result=new VersionCheckResult();
                result.CompletedOk=false;
                result.Error=e.Error;
            }

            
            _callback.Invoke(result);
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {

            //protect from concurrent checks / updates
            lock(_lockObj)
            {
                // Both service queries are sent the Outlook version string.
                string assemblyVersion=Context.GetOutlookVersionStringSafe();
                // The debug exception is raised inside the worker, so it arrives as e.Error and
                // yields CompletedOk false.
                if (Business.Context.DebugThrowWebException){throw new System.Net.WebException("Debug exception");}
                LicenseService.LicenseService service = LicenseChecker.GetClient();
                string latestVersion = service.GetLatestVersion(assemblyVersion);
                string minimumVersion = service.GetMinimumVersion(assemblyVersion);
                VersionCheckResult result = new VersionCheckResult();
                result.LatestVersion = latestVersion;
                result.MinimumVersion = minimumVersion;
                result.CompletedOk = true;
                e.Result = result;
            }
        }


        public static void CheckAndNotifyIfOld()
        {
            // Created with the parameterless constructor and not kept; the lambda casts the
            // IAsyncResult back to VersionCheckResult.
            new VersionChecker().CheckBegin(p => {VersionCheckResult result=(VersionCheckResult)p; FormsTest.Forms.CommonDialogs.ProcessMinimumVersionCheck(result);return;});
        }

    }



   /// <summary>
   /// Implements IAsyncResult only so it can travel through an AsyncCallback; its async members are
   /// constants: it is always complete, never synchronous, and has no state or wait handle.
   /// </summary>
   public class VersionCheckResult : IAsyncResult
   {
       public Exception Error;

       public bool IsLatestVersion(string version) { return IsNewerOrSame(version, LatestVersion); }

       public bool IsMinimumVersion(string version) {return IsNewerOrSame(version, MinimumVersion); }

       /// <summary>
       /// True when version is at least target. A null or empty target gives false, parts that are
       /// not numbers give false, and if either string lacks exactly four parts the two strings
       /// must match exactly.
       /// </summary>
       static bool IsNewerOrSame(string version, string target)
       {
           if (string.IsNullOrEmpty(target)) { return false; }

           string[] versionParts=version.Split(new char[] {'.'});
            string[] targetParts=target.Split(new char[] {'.'});

           if (versionParts.Length!=4 || targetParts.Length!=4)
           {
               return target==version;
           }
           //compare   
           try
           {
               int[] target2=new int[4];
               int[] version2=new int[4];
               for (int i=0;i<4;i++)
               {
                  target2[i]=Convert.ToInt32(targetParts[i]);
                  version2[i]=Convert.ToInt32(versionParts[i]);
               }

               if (version2[0]<target2[0]){return false;}
               if (version2[0]==target2[0])
               {
                   if (version2[1]<target2[1])
                   {
                       return false;
                   }
                   if (version2[1]==target2[1])
                   {
                       if (version2[2]<target2[2])
                       {
                           return false;
                       }
                       if (version2[2] == target2[2])
                       {
                           if (version2[3] < target2[3])
                           {
                               return false;
                           }
                       }
                   }

               }
               return true;

           }
           catch(Exception)
           {
               return false;
           }

           
       }


       public string LatestVersion
       {
           get;
           set;
       }

       public string MinimumVersion
       {
           get;
           set;
       }

       /// <summary>
       /// Set true only after both service queries have returned.
       /// </summary>
       public bool CompletedOk;

       public object AsyncState
       {
           get { return null; }
       }

       public System.Threading.WaitHandle AsyncWaitHandle
       {
           get { return null; }
       }

       public bool CompletedSynchronously
       {
           get { return false; }
       }

       public bool IsCompleted
       {
           get { return true; }
       }
   }
}
