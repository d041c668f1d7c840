using System.ServiceModel;


namespace FormsTest.Service
{
    /// <summary>
    /// Exception details from these operations are sent to the calling client in faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    class TorsaRioService : ITorsaRioService
    {
        /// <summary>
        /// Always returns the same fixed string, which a caller can use to check that the service
        /// responds.
        /// </summary>
        public string Hello()
        {
            return "World";
        }

        public void ShowSettings()
        {
            Program.ShowMainForm();
        }

        public void Shutdown()
        {
            // Closing is only started here and not awaited before the application shutdown runs.
            // Mono's ServiceHost.BeginClose throws, so the close runs on a pool thread instead.
            System.Threading.ThreadPool.QueueUserWorkItem(delegate { GtService.StopService(); });
            Program.Shutdown();
        }

        /// <summary>
        /// Starts the same background sync as the hidden BgSync button, unless the trial has
        /// expired; a request during a running sync is dropped by the session.
        /// </summary>
        public void SyncNow()
        {
            if (!FormsTest.Context.Config.IsTrialExpired())
            {
                FormsTest.Context.Session.BeginBatch(new Business.Entities.SyncBatchAction());
            }
        }
    }
}
