using System.ServiceModel;

namespace FormsTest.Service
{
    /// <summary>
    /// The pipe contract the Outlook add-in calls: Hello to check the program runs, ShowSettings
    /// from its menu, Shutdown when Outlook quits.
    /// </summary>
    [ServiceContract]
    public interface ITorsaRioService
    {
        [OperationContract]
        string Hello();

        [OperationContract]
        void ShowSettings();

        [OperationContract]
        void Shutdown();

        [OperationContract]
        void SyncNow();
    }
}
