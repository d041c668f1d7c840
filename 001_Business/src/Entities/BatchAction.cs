using System.Collections.Generic;
using Business.Logic;

namespace Business.Entities
{
    /// <summary>
    /// A unit of work for the session's sync worker; a test run queues its actions without
    /// running them.
    /// </summary>
    public abstract class BatchAction
    {
        public bool TestRun { get; set; }
    }

    public class SyncBatchAction : BatchAction
    {
        public SyncBatchAction()
        {
        }

        public SyncBatchAction(bool testRun)
        {
            TestRun = testRun;
        }
    }

    /// <summary>
    /// The actions already queued in a transaction, shown for review before they are committed.
    /// </summary>
    public class ExistingTransactionBatchAction : BatchAction
    {
        public ExistingTransactionBatchAction(TransactionHandler handler)
        {
            SyncActions = handler.GetPendingActions();
            TestRun = true;
        }

        public IEnumerable<SyncAction> SyncActions { get; private set; }
    }
}
