/*
 * Request failure whose constructor sets only the message and inner exception; Uri, PostData,
 * Result and ResultCode are assigned afterwards.
 */
using System;
using EvvoMex.Logic;

namespace EvvoMex.Web
{
    public class HttpQueryException : Exception
    {
        public String Uri { get; set; }

        public string PostData { get; set; }

        public HtmlResult Result { get; set; }

        public int ResultCode { get; set; }
        
        public HttpQueryException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
