using System;
using Business.Entities.Actions;
using Google.Apis.Requests;

namespace Business.Entities
{
    /// <summary>
    /// An error result of the old Tasks protocol, with the request it answered when known.
    /// </summary>
    public class GoogleException : Exception
    {
        public GoogleRequest Request { get; private set; }
        public Result Result { get; private set; }

        public GoogleException(GoogleRequest request, Result result)
            : base(string.Format("Google returned {0} (error code {1}) for action {2}", result.result_type, result.error_code, result.action_id))
        {
            Request = request;
            Result = result;
        }

        public GoogleException(Result result)
            : this(null, result)
        {
        }
    }

    /// <summary>
    /// An error returned by the official Tasks API.
    /// </summary>
    public class GoogleException2 : Exception
    {
        public RequestError Error { get; private set; }

        public GoogleException2(RequestError error)
            : base(error.Code + ": " + error.Message)
        {
            Error = error;
        }
    }
}
