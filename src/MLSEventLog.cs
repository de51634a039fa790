using System.Diagnostics;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The library's internal log: each entry goes with its event type to the trace source "MLS Log",
    /// whose listeners the host application configures.
    /// </summary>
    public class MLSEventLog
    {
        /// <summary>
        /// One shared instance, created with the type's static fields.
        /// </summary>
        private static readonly MLSEventLog _internalInstance = new MLSEventLog();

        /// <summary>
        /// SourceLevels.All lets every event type through the source; any filtering is left to the
        /// configured listeners.
        /// </summary>
        private readonly TraceSource _source = new TraceSource(GlobalConstants.ADI_MLS_LOGRECORD, SourceLevels.All);

        /// <summary>
        /// Gets the internal log.
        /// </summary>
        public static MLSEventLog InternalInstance
        {
            get { return _internalInstance; }
        }

        /// <summary>
        /// Writes one entry to the listeners of the trace source.
        /// </summary>
        /// <param name="message">the entry</param>
        /// <param name="type">its event type</param>
        public void WriteLog(string message, TraceEventType type)
        {
            // The event id is always 0.
            _source.TraceEvent(type, 0, message);
        }
    }
}
