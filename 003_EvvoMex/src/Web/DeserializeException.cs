/*
 * Failure to turn response text into an object, keeping the raw text in Text and the requested
 * type in ObjectType.
 */
using System;

namespace EvvoMex.Web
{
    public class DeserializeException : Exception
    {
        public String Text { get; set; }

        public Type ObjectType { get; set; }

        public DeserializeException(string message, Exception innerExcepetion, Type t, String html)
            : base(message, innerExcepetion)
        {
            Text = html;
            ObjectType = t;
        }
    }
}
