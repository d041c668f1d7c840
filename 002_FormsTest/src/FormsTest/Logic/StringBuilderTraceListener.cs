/*
 * Trace listener that appends every trace message to a StringBuilder supplied by the caller. It
 * keeps the builder bounded by dropping its oldest half whenever it grows past a threshold.
 */
using System.Diagnostics;
using System.Text;

namespace FormsTest.Logic
{
    public class StringBuilderTraceListener : TraceListener
    {
        private delegate void StringMethod(string something);
        private StringBuilder _builder;

        public StringBuilderTraceListener(StringBuilder builder)
        {
            _builder = builder;
        }

        private int LengthThreshold = 500000;

        public override void Write(string message)
        {
            _builder.Append(message);
            // The check runs after each append, so the builder can exceed the threshold by at most
            // one message.
            CapLength();
        }

        public override void WriteLine(string message)
        {
            _builder.AppendLine(message);
            CapLength();
        }

        private void CapLength()
        {
            if (_builder.Length > LengthThreshold)
            {
                // For example, a length of 500,001 removes the first 250,000 chars and keeps the
                // newest 250,001. The caller shares the builder, so it sees the text shrink.
                _builder.Remove(0, _builder.Length / 2);
            }
        }
    }
}
