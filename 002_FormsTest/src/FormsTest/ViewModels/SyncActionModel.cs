/*
 * A view model that wraps one SyncAction for display as a row. The display properties read
 * straight from the wrapped action. ProgressText is a registered CSLA property, so changes to it
 * raise change notification for bound controls. AttachListeners subscribes to the action's
 * executing and executed events. Each event recomputes the progress text and applies it on the UI
 * thread through the SynchronizationContext given at construction.
 */
using System;
using Csla;
using Business.Entities;
using System.Threading;
using FormsTest.Properties;
using System.Diagnostics;

namespace FormsTest.ViewModels
{
   [Serializable]
    public class SyncActionModel : BusinessBase<SyncActionModel>
    {
        #region Constructor

        /// <summary>
        /// Leaves _syncContext null, so AttachListeners must only be used with the three-argument
        /// constructor.
        /// </summary>
        public SyncActionModel(SyncAction action)
        {
            _action = action;
        }

        public SyncActionModel(SyncAction action, int index, SynchronizationContext syncContext)
            : this(action)
        {
            Index = index;
            _syncContext = syncContext;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Excluded from serialization and CSLA undo snapshots, so a copy made by serialization has
        /// it set to null.
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private SyncAction _action;

        public int Index { get; set; }

        public string ActionDescription
        {
            get
            {
                return _action.GetActionVerb();
            }
        }

        public string EntityType
        {
            get
            {
                return _action.EntityType.ToString();
            }
        }

        public string EntityName
        {
            get
            {
                return _action.EntityName;
            }
        }

        public string Reason
        {
            get
            {
                return _action.Reason.ToString();
            }
        }

        public string Direction
        {
            get
            {
                return _action.Direction.ToString();
            }
        }

        public string ErrorText
        {
            get
            {
                // Returns null both when there is no action and when it has no result yet.
                if (_action == null)
                    return null;

                if (_action.Result == null)
                    return null;

                return _action.Result.ErrorMessage;
            }
        }

        [NonSerialized]
        [NotUndoable]
        private SynchronizationContext _syncContext;

        /// <summary>
        /// Shows the icon of the side being written to: Outlook for Google-to-Outlook, Google for
        /// any other direction.
        /// </summary>
        public System.Drawing.Image TargetImage
        {
            get
            {
                if (_action.Direction == SyncDirection.GoogleToOutlook)
                    return Resources.outlook_icon;
                else
                    return Resources.google_icon;
            }
        }

        /// <summary>
        /// The lambda registers the property under the name ProgressText for CSLA's field manager.
        /// </summary>
        public static PropertyInfo<string> ProgressTextProperty =
            RegisterProperty<string>(p => p.ProgressText);
        public string ProgressText
        {
            get
            {
                return GetProperty<string>(ProgressTextProperty);
            }
            set
            {
                // SetProperty stores the value in CSLA's field manager and raises PropertyChanged,
                // which refreshes bound controls.
                SetProperty<string>(ProgressTextProperty, value);
            }
        }

        #endregion

        #region Update progress text


        private void UpdateProgressText()
        {
            ProgressText = GetProgressText();
        }

        private void UpdateProgressTextOnUiThread()
        {
            if (_syncContext == null)
                throw new TorsaRioException("Synchronization Context is null in SyncActionModel " + this);

            // Send blocks the calling thread until the update has run on the context's thread.
            _syncContext.Send(
                    o => UpdateProgressText(),
                    null
                );
        }

        /// <summary>
        /// Finished actions map to "OK", "ER" (Critical or FatalError), "WA" or "?". A running
        /// action shows its attempt number, so AttemptCount 0 gives "#1" and 2 gives "#3". Anything
        /// else shows an empty string. IsExecuted is checked before IsExecuting.
        /// </summary>
        private string GetProgressText()
        {
            if (_action.IsExecuted)
                if (_action.Result.ExecResult == ExecutionResult.Success)
                    return "OK";
                else if (_action.Result.ExecResult == ExecutionResult.Critical)
                    return "ER";
                else if (_action.Result.ExecResult == ExecutionResult.FatalError)
                    return "ER";
                else if (_action.Result.ExecResult == ExecutionResult.Warning)
                    return "WA";
                else
                    return "?";
            else if (_action.IsExecuting)
                return "#"+(_action.AttemptCount+1).ToString();
            else
                return String.Empty;
        }
        
        #endregion

        #region Listeners

        /// <summary>
        /// Call this only once per model; each call adds another subscription, and each event would
        /// then update the text again.
        /// </summary>
        internal void AttachListeners()
        {
            _action.ActionExecuted += new SyncAction.ActionExectuedEventHandler(SyncAction_ActionExecuted);
            _action.ActionExecuting += new EventHandler(SyncAction_ActionExecuting);
        }

        /// <summary>
        /// Both handlers do the same work: GetProgressText derives the text from the action's
        /// state, not from the event arguments.
        /// </summary>
        void SyncAction_ActionExecuting(object sender, EventArgs e)
        {
            Trace.WriteLine("Updateing progress text");
            UpdateProgressTextOnUiThread();
        }

        void SyncAction_ActionExecuted(SyncAction sender, ActionExecutedResult result)
        {
            Trace.WriteLine("Updateing progress text");
            UpdateProgressTextOnUiThread();
        }

        #endregion
    }
}
