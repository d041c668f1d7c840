using Business.Entities;

namespace FormsTest.Logic
{
    /// <summary>
    /// Holds Outlook tasks recorded in a sync error report, in place of a live Outlook.
    /// </summary>
    public class OutlookApiMock
    {
        public TasksRoot OutlookTasks { get; set; }
    }
}
