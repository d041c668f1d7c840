/*
 * Exception carrying a parsed Google error body; each constructor fills only one of ErrorList or
 * Error, leaving the other null.
 */
using System;
using EvvoMex.Google.Proxies;

namespace EvvoMex.Google
{
    public class GoogleException : Exception
    {
        public GoogleErrorList ErrorList { get; set; }

        public GoogleSimpleError Error { get; set; }

        /// <summary>
        /// The message joins code and text, so 404 with "Not Found" gives "404: Not Found".
        /// </summary>
        public GoogleException(GoogleErrorList error)
            : base(error.code + ": " + error.message)
        {
            ErrorList = error;
        }

        public GoogleException(GoogleSimpleError error)
            : base(error.error)
        {
            Error = error;
        }
    }
}
