using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    /// <summary>
    /// The trace listener of the test host, named in App.config for Trace and for the "MLS Log" source:
    /// records every entry as "EventType: message".
    /// </summary>
    public sealed class TraceRecorder : TraceListener
    {
        /// <summary>
        /// Static so that the listener made for Trace and the one made for the source fill one
        /// shared list; every access locks it because traces can come from other threads.
        /// </summary>
        private static readonly List<string> Entries = new List<string>();

        public static bool Has(string text)
        {
            lock (Entries)
            {
                return Entries.Any(x => x.Contains(text));
            }
        }

        /// <summary>
        /// Waits at most five seconds for a condition.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // 500 checks with 10 ms sleeps give about five seconds.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
            // Checked once more so a condition met during the last sleep still counts.
            return condition();
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            lock (Entries)
            {
                Entries.Add(eventType + ": " + message);
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            TraceEvent(eventCache, source, eventType, id, string.Format(format, args));
        }

        /// <summary>
        /// Plain writes are not recorded; only TraceEvent entries count.
        /// </summary>
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }
    }
}
