/*
 * An exception that carries, besides its message, an ExecutionResult supplied by the thrower and
 * readable through Result.
 */
using System;

namespace Business.Entities
{
    public class SyncActionException : Exception
    {
        public SyncActionException(ExecutionResult result, string message) : base(message) 
        {
            Result = result;
        }

        public ExecutionResult Result { get; set; }
    }
}
