using System.Diagnostics;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The library's internal log: each entry goes with its event type to the trace listeners of the host application.
    /// </summary>
    public class MLSEventLog
    {
        private static readonly MLSEventLog _internalInstance = new MLSEventLog();

        /// <summary>
        /// Gets the internal log.
        /// </summary>
        public static MLSEventLog InternalInstance
        {
            get { return _internalInstance; }
        }

        /// <summary>
        /// Writes one entry to the trace listeners.
        /// </summary>
        /// <param name="message">the entry</param>
        /// <param name="type">its event type</param>
        public void WriteLog(string message, TraceEventType type)
        {
            TraceEventCache eventCache = new TraceEventCache();
            lock (Trace.Listeners)
            {
                foreach (TraceListener listener in Trace.Listeners)
                {
                    listener.TraceEvent(eventCache, GlobalConstants.ADI_MLS_LOGRECORD, type, 0, message);
                    if (Trace.AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
}
