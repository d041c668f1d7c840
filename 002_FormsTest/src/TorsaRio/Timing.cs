/*
 * Records numbered checkpoints in a shared buffer as "[id:ms]", where ms is the time since the
 * previous checkpoint or Reset.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace TorsaRio
{
	public static class Timing
	{
		private static long _lastMs;
		private static StringBuilder _timingSb = new StringBuilder();

		public static void Time(int p)
		{
            var tc = Environment.TickCount;
            // After Reset at tick 1000, Time(3) at tick 1250 appends "[3:250] ". Without a Reset,
            // the first interval counts from zero.
            var ms = tc - _lastMs;
            _lastMs = tc;
            _timingSb.Append("[" + p + ":" + ms + "] ");
        }

        public static string Text
        {
            get { return _timingSb.ToString(); }
        }

        public static void Reset()
        {
            _timingSb = new StringBuilder();
            _lastMs = Environment.TickCount;
        }

        internal static void WriteToTrace()
        {
            Trace.WriteLine(_timingSb.ToString());
            _timingSb = new StringBuilder();
        }
    }
}
