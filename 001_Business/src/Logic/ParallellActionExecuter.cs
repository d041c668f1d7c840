/*
 * Runs SyncActions on BackgroundWorkers with at most maxThreads running at once. A counter guarded
 * by a lock tracks busy workers: it is raised before each worker starts and lowered when it
 * completes, and the calling thread polls it every 100 ms both to wait for a free slot and to wait
 * for the end. A failure in any action is recorded, stops new actions from starting, and is thrown
 * from Execute once all running workers have finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Business.Entities;

namespace Business.Logic
{
    public class ParallellActionExecuter
    {
        #region Instance members

        /// <summary>
        /// Must be at least 1, or WaitAndReserveWorker waits forever.
        /// </summary>
        int _maxThreads = 0;

        private int _currentCount = 0;

        private object _sync = new object();

        Queue<SyncAction> _queue;

        Exception _error;

        public IProgressIndicator ProgressIndicator { get; set; }

        #endregion

        public ParallellActionExecuter(int maxThreads)
        {
            _maxThreads = maxThreads;
        }

        public void Execute(List<SyncAction> actions)
        {
            Trace.WriteLine("Starting paralell execution of "+actions.Count+ " actions. MaxThreads: "+_maxThreads);
            // An error of an earlier run must neither stop this one nor be thrown by it.
            _error = null;

            // Starts a worker for each action in order; once an error has been recorded, the
            // remaining actions are not started.
            _queue = new Queue<SyncAction>(actions.Count);
            foreach (var action in actions)
            {
                _queue.Enqueue(action);
            }

            foreach (var action in actions)
            {
                var worker = WaitAndReserveWorker();

                worker.RunWorkerAsync(action);

                if (_error != null)
                    break;
            }

            Trace.WriteLine("Waiting for " + _currentCount + " worker processes");
            WaitForAllWorkers();

            Trace.WriteLine("Wait complete");

            if (_error != null)
            {
                throw _error;
            }
        }

        private void WaitForAllWorkers()
        {
            while (_currentCount > 0)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The error comes from e.Error or, since Worker_DoWork turns exceptions into its result,
        /// from an exception stored in e.Result. If several actions fail, the last one recorded is
        /// what Execute throws.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var error = e.Error;
            if (e.Result is Exception)
                error = e.Result as Exception;

            // The error is recorded before the slot is freed, so Execute, which returns once no slot
            // is taken, sees it.
            if (error != null)
                _error = error;

            lock (_sync)
            {
                _currentCount--;
            }
            if (ProgressIndicator != null)
            {
                ProgressIndicator.NextMinorStep();
            }

            Trace.WriteLine(" >COMPLETED #" + (_currentCount + 1) + ", "+e.Result);

            if (error != null)
            {
                Trace.WriteLine("  --" + error.Message);
            }
        }

        /// <summary>
        /// Catches every exception and stores it as the result, so failures reach the completed
        /// handler rather than being raised here. The result is the action itself on success, and a
        /// TorsaRioException when the argument is not a SyncAction.
        /// </summary>
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Trace.WriteLine(" >START #" + _currentCount);
                var action = e.Argument as SyncAction;
                if (action == null)
                {
                    e.Result = new TorsaRioException("No action to execute");
                }
                else
                {
                    action.Execute();
                    e.Result = e.Argument;
                }
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Blocks until fewer than maxThreads workers are busy, then takes a slot. For example,
        /// with maxThreads 2 and two running, it sleeps in 100 ms steps, writing "Z", until a
        /// completion lowers the count to 1, then raises it back to 2. It returns a new worker
        /// wired to both handlers.
        /// </summary>
        private BackgroundWorker WaitAndReserveWorker()
        {
            bool shallWait = false;
            do
            {
                shallWait = false;
                lock (_sync)
                {
                    shallWait = (_currentCount >= _maxThreads);
                }
                if (shallWait)
                {
                    Thread.Sleep(100);
                    Trace.Write("Z");
                }
            } while (shallWait);

            //Enter thread
            lock (_sync)
            {
                _currentCount++;
            }
            Trace.WriteLine(" >PREPARING #" + _currentCount);
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            return worker;
        }
    }
}
