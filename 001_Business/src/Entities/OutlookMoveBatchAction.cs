/*
 * Defines a BatchAction that describes moving tasks from a source OutlookFolder to a destination
 * folder, with a task count set by the constructor.
 */
using Business.Entities.Config;

namespace Business.Entities
{
    public class OutlookMoveBatchAction : BatchAction
    {
        public OutlookFolder Source { get; set; }
        public OutlookFolder Dest { get; set; }
        public int TaskCount { get; set; }

        public OutlookMoveBatchAction(OutlookFolder source, OutlookFolder dest, int taskCount)
        {
            Source = source;
            Dest = dest;
            TaskCount = taskCount;
        }

      }
}
