/*
 * Fills a CSLA child list from a caller-supplied load function that runs on a BackgroundWorker
 * thread. LoadAsync marks the list as loading and starts the worker. When the worker finishes,
 * Load_RunWorkerCompleted either replaces the list's contents with the loaded items and raises
 * LoadComplete, or raises LoadErrorOccured with the worker's exception. _loadFunction holds the
 * pending function from the start of the load until its completion.
 */
using System;
using System.Linq.Expressions;
using Csla;
using System.ComponentModel;

namespace Business.Entities
{
    public abstract class BackgroundLoadingList<T, C> : BusinessListBase<T, C> 
                        where T : BusinessListBase<T, C>
                        where C : Csla.Core.IEditableBusinessObject
    {
        public bool IsLoaded { get; private set; }

        public bool IsLoading { get; private set; }

        public event ExceptionEventHandler LoadErrorOccured;

        public event EventHandler LoadComplete;

        public void LoadAsync(Func<BusinessListBase<T, C>> loadFunction)
        {
            this.IsLoading = true;
            LoadAsyncUsingBackgroundWorker(loadFunction);
        }

        public void LoadAsync(Func<BusinessListBase<T, C>> loadFunction, C loadIndicatorObject)
        {
            this.IsLoading = true;
            // The placeholder item is visible in the list while loading, and the Clear on
            // successful completion removes it.
            this.Add(loadIndicatorObject);
            LoadAsyncUsingBackgroundWorker(loadFunction);
        }

        Func<BusinessListBase<T, C>> _loadFunction;
        C _loadIndicator;

        internal void LoadCompleteIAsync(IAsyncResult result)
        {
            BusinessListBase<T, C> loadedChildren = _loadFunction.EndInvoke(result);
            this.RaiseListChangedEvents = false;
            foreach (C child in loadedChildren)
            {
                this.Add(child);
            }
            this.RaiseListChangedEvents = true;
            _loadFunction = null;
        }

        void LoadAsyncUsingBackgroundWorker(Func<BusinessListBase<T, C>> loadFunction)
        {
            _loadFunction = loadFunction;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                // An exception thrown here is not raised on this thread; BackgroundWorker hands it
                // to the completion handler as args.Error.
                e.Result = loadFunction();
            };
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Load_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        internal void Load_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // Both flags are set before the result is checked, so a failed load also counts as
            // loaded and no longer loading.
            this.IsLoaded = true;
            this.IsLoading = false;
            if (args.Error == null)
            {
                BusinessListBase<T, C> loadedChildren = (BusinessListBase<T, C>)args.Result;
                // List-changed events are suppressed while the items are added one by one, and
                // ResetBindings then sends a single reset notification to bound controls.
                this.RaiseListChangedEvents = false;
                this.Clear();
                foreach (C child in loadedChildren)
                {
                    this.Add(child);
                }
                this.RaiseListChangedEvents = true;
                this.ResetBindings();

                if (this.LoadComplete != null)
                    LoadComplete(this, new EventArgs());

            }
            else
            {
                if (this.LoadErrorOccured != null)
                    LoadErrorOccured(this, new Csla.Core.ErrorEventArgs(sender, args.Error));
            }
            _loadFunction = null;
        }
    }
}
