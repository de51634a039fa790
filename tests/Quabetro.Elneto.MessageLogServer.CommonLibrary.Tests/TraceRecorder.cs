using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    /// <summary>
    /// A trace listener, as a host application adds one, recording "EventType: message" while it is alive.
    /// </summary>
    internal sealed class TraceRecorder : TraceListener
    {
        private readonly List<string> _entries = new List<string>();

        public TraceRecorder()
        {
            Trace.Listeners.Add(this);
        }

        public bool Has(string text)
        {
            lock (_entries)
            {
                return _entries.Any(x => x.Contains(text));
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            lock (_entries)
            {
                _entries.Add(eventType + ": " + message);
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            TraceEvent(eventCache, source, eventType, id, string.Format(format, args));
        }

        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Waits at most five seconds for a condition.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
            return condition();
        }
    }
}
