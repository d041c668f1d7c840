/*
 * Typed result that pairs the raw text and error with a deserialized Object.
 */
using System;
using EvvoMex.Logic;

namespace EvvoMex.Web
{
    public class HtmlObjectResult<T>
    {
        public Exception Exception { get; set; }
        public String Html { get; set; }
        public T Object { get; set; }

        public HtmlObjectResult()
        {
        }

        /// <summary>
        /// Copies only Html and Exception; Object stays at its default and ResultCode is not
        /// carried over.
        /// </summary>
        public HtmlObjectResult(HtmlResult result)
        {
            Html = result.Html;
            Exception = result.Exception;
        }
    }
}
