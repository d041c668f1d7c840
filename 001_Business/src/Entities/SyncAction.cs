/*
 * Describes one sync step by its direction, kind, entity and reason, and runs the work the
 * transaction handler attached to it. Execute repeats the work while
 * GoogleOfficialApi.ShallRetryAction allows, raising ActionExecuting before every attempt and
 * ActionExecuted once at the end, and stores the outcome in Result. EntityType, EntityName and
 * GetActionVerb feed the trace line.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Business.Logic;

namespace Business.Entities
{
    /// <summary>
    /// One logged sync step. The transaction handler attaches the work to run; Execute runs it,
    /// retrying Google's 500/503 errors, and keeps the outcome in Result.
    /// </summary>
    public class SyncAction
    {
        public delegate void ActionExectuedEventHandler(SyncAction sender, ActionExecutedResult result);

        public event ActionExectuedEventHandler ActionExecuted;
        /// <summary>
        /// Raised at the start of every attempt, so a retried action raises it more than once.
        /// </summary>
        public event EventHandler ActionExecuting;

        public SyncAction(SyncDirection direction, SyncType type, object entity, SyncReason reason)
            : this(direction, type, entity, reason, null)
        {
        }

        public SyncAction(SyncDirection direction, SyncType type, object entity, SyncReason reason, string traceText)
        {
            Direction = direction;
            Type = type;
            Entity = entity;
            Reason = reason;
            TraceText = traceText;
        }

        public SyncDirection Direction { get; private set; }
        public SyncType Type { get; private set; }
        public object Entity { get; private set; }
        public SyncReason Reason { get; private set; }
        public string TraceText { get; private set; }
        /// <summary>
        /// Counts failed attempts that ended in an exception other than SyncActionException. It is
        /// increased before the retry check, so the first failure is seen as 1.
        /// </summary>
        public int AttemptCount { get; private set; }
        public bool IsExecuting { get; private set; }
        /// <summary>
        /// Set in the finally block, so it is true after a failure too; check Result to tell
        /// success from failure.
        /// </summary>
        public bool IsExecuted { get; private set; }
        public ActionExecutedResult Result { get; private set; }

        /// <summary>
        /// The work queued with this action; set by TransactionHandler.QueueAction.
        /// </summary>
        internal Action Action { get; set; }

        public EntityType EntityType
        {
            get
            {
                // A TaskList is a list and a Task with IsMail is a mail. Anything else, including
                // a null entity, counts as a task.
                if (Entity is TaskList)
                    return EntityType.List;
                if (Entity is Task && ((Task)Entity).IsMail)
                    return EntityType.Mail;
                return EntityType.Task;
            }
        }

        public string EntityName
        {
            get
            {
                if (Entity is Task)
                    return ((Task)Entity).name;
                if (Entity is TaskList)
                    return ((TaskList)Entity).name;
                return Entity == null ? null : Entity.ToString();
            }
        }

        /// <summary>
        /// The SyncType spelled as words, e.g. "Delete task".
        /// </summary>
        public string GetActionVerb()
        {
            // Puts a space before each capital except the first and lowers all letters, then
            // capitalises the first letter: DeleteTask becomes "Delete Task", then "delete task",
            // then "Delete task".
            string words = Regex.Replace(Type.ToString(), "(?<=.)([A-Z])", " $1").ToLower();
            return char.ToUpper(words[0]) + words.Substring(1);
        }

        public void WriteToTrace()
        {
            Trace.WriteLine(string.Format("{0}: {1} '{2}' ({3}) {4}", Direction, GetActionVerb(), EntityName, Reason, TraceText));
        }

        /// <summary>
        /// A SyncActionException only fails this action (its result is kept); any other error is
        /// kept as Critical and rethrown, which stops the transaction.
        /// </summary>
        public void Execute()
        {
            IsExecuting = true;
            try
            {
                while (true)
                {
                    if (ActionExecuting != null)
                        ActionExecuting(this, EventArgs.Empty);
                    try
                    {
                        // With no attached work, the action still counts as a success.
                        if (Action != null)
                            Action();
                        Result = new ActionExecutedResult(ExecutionResult.Success, null);
                        break;
                    }
                    catch (SyncActionException)
                    {
                        // Leaves the retry loop at once; the outer handler keeps its result
                        // without rethrowing, so the caller goes on.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        AttemptCount++;
                        // Any other error is retried only when ShallRetryAction says so; otherwise
                        // it reaches the outer handler and is kept as Critical.
                        if (!GoogleOfficialApi.ShallRetryAction(this, ex))
                            throw;
                        Trace.WriteLine("Retrying action after: " + ex.Message);
                    }
                }
            }
            catch (SyncActionException ex)
            {
                Result = new ActionExecutedResult(ex.Result, ex.Message);
            }
            catch (Exception ex)
            {
                Result = new ActionExecutedResult(ExecutionResult.Critical, ex.Message);
                throw;
            }
            finally
            {
                IsExecuting = false;
                IsExecuted = true;
                // Handlers run before a Critical exception leaves Execute, and they get the same
                // Result object.
                if (ActionExecuted != null)
                    ActionExecuted(this, Result);
            }
        }
    }

    /// <summary>
    /// Outcome of an executed SyncAction.
    /// </summary>
    public class ActionExecutedResult
    {
        public ActionExecutedResult(ExecutionResult execResult, string errorMessage)
        {
            ExecResult = execResult;
            ErrorMessage = errorMessage;
        }

        public ExecutionResult ExecResult { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}
