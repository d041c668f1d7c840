/*
 * Collects sync actions into batches and runs the batches first-in, first-out, calling each
 * batch's callback right after its actions. Actions join the open batch, and a commit moves that
 * batch to the pending list. The pending list runs at once unless TestRun holds it back, leaving
 * it for GetPendingActions and a later CommitAll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Business.Entities;

namespace Business.Logic
{
    /// <summary>
    /// Queues sync actions in ordered batches. CommitCurrent closes the open batch and, unless
    /// TestRun, runs it and then its callback; CommitAll runs every pending batch in order, each
    /// callback after its batch, and then the final callback.
    /// </summary>
    public class TransactionHandler
    {
        private class Batch
        {
            public readonly List<SyncAction> Actions = new List<SyncAction>();
            public Action Callback;
        }

        private readonly bool _useParallel;
        private readonly int _maxThreads;
        private readonly List<Batch> _pending = new List<Batch>();
        private Batch _open = new Batch();

        public TransactionHandler(bool useParallel, int maxThreads)
        {
            _useParallel = useParallel;
            _maxThreads = maxThreads;
        }

        public IProgressIndicator ProgressIndicator { get; set; }

        public bool TestRun { get; set; }

        public void QueueAction(Action action, SyncAction syncAction)
        {
            syncAction.Action = action;
            _open.Actions.Add(syncAction);
        }

        /// <summary>
        /// Queues the open batch even when it is empty, so its callback still runs.
        /// </summary>
        public void CommitCurrent(Action callback)
        {
            Batch batch = _open;
            batch.Callback = callback;
            _open = new Batch();
            _pending.Add(batch);
            if (!TestRun)
                RunPending();
        }

        public void CommitAll(Action done)
        {
            // The leftover open batch has no callback, so an empty one is dropped. CommitAll runs
            // whether or not TestRun is set.
            if (_open.Actions.Count > 0)
            {
                _pending.Add(_open);
                _open = new Batch();
            }
            RunPending();
            if (done != null)
                done();
        }

        /// <summary>
        /// Actions queued and not yet run, in the order they will run.
        /// </summary>
        public List<SyncAction> GetPendingActions()
        {
            // Pending batches come first, then the open one, which matches the order they run in.
            return _pending.Concat(new[] { _open }).SelectMany(b => b.Actions).ToList();
        }

        public int GetTotalActionCount()
        {
            return GetPendingActions().Count;
        }

        public int GetDeleteActionCount()
        {
            return GetPendingActions().Count(a => a.Type == SyncType.DeleteTask);
        }

        private void RunPending()
        {
            while (_pending.Count > 0)
            {
                Batch batch = _pending[0];
                // The batch is removed before it runs. A callback that commits again does not
                // rerun it, and a Critical exception leaves the later batches pending.
                _pending.RemoveAt(0);
                Trace.WriteLine("Committing batch of " + batch.Actions.Count + " actions");
                // One-action batches skip the parallel executer and run inline.
                if (_useParallel && batch.Actions.Count > 1)
                {
                    new ParallellActionExecuter(_maxThreads) { ProgressIndicator = ProgressIndicator }.Execute(batch.Actions);
                }
                else
                {
                    foreach (SyncAction action in batch.Actions)
                    {
                        action.Execute();
                        // One minor progress step per finished action; the parallel path is handed
                        // the indicator instead.
                        if (ProgressIndicator != null)
                            ProgressIndicator.NextMinorStep();
                    }
                }
                // Runs only after every action of its batch, and before the next batch starts.
                if (batch.Callback != null)
                    batch.Callback();
            }
        }
    }
}
