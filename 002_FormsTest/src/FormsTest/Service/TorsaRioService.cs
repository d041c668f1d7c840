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
            GtService.Instance.BeginClose(null, null);
            Program.Shutdown();
        }

        public void SyncNow()
        {
        }
    }
}
