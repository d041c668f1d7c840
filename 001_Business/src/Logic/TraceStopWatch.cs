using System.Diagnostics;

namespace Business.Logic
{
    /// <summary>
    /// Writes the time since Start, and since the previous lap, to the trace at each Lap.
    /// </summary>
    public class TraceStopWatch
    {
        private readonly Stopwatch _watch = new Stopwatch();
        private long _lastLap;
        private string _name;

        public void Start()
        {
            Start(null);
        }

        public void Start(string name)
        {
            _name = name;
            _lastLap = 0;
            _watch.Reset();
            _watch.Start();
        }

        public void Lap(string text)
        {
            long now = _watch.ElapsedMilliseconds;
            Trace.WriteLine(string.Format("[{0}] {1}: {2} ms (+{3} ms)", _name, text, now, now - _lastLap));
            _lastLap = now;
        }
    }
}
