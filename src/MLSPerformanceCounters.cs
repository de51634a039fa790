/*
 * Keeps one process-wide set of queue-size performance counters in a static field. Startup creates
 * the set once, with one instance per event type or name. ReportQueueSize writes a current value
 * to the instance named by a type or a source string. Shutdown disposes the set and clears the
 * field so that Startup can build it again. Reports made before Startup or after Shutdown are
 * silently dropped.
 */
using System;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// MLSPerformanceCounters.cs
    /// </summary>
    public static class MLSPerformanceCounters
    {
        /// <summary>
        /// The one counter created in every instance. Both ReportQueueSize overloads write to it.
        /// </summary>
        private const string MLS_QUEUE_SIZE_COUNTERS = "Current Queue Size";

        private static SimplePerformanceCounters baseMessageCounters;

        /// <summary>
        /// Instance names are the types' short names. For example, types Foo and Bar give instances
        /// "Foo" and "Bar", described as "Foo WCF Transport object" and "Bar WCF Transport object".
        /// A second call is ignored while the counters exist.
        /// </summary>
        public static void Startup(Type[] eventTypes)
        {
            // Only initialize if not done before...
            if (baseMessageCounters == null)
            {
                string[] instanceNames = new string[eventTypes.Length];
                string[] instanceDescs = new string[eventTypes.Length];
                int index = 0;
                foreach (Type eventType in eventTypes)
                {
                    instanceNames[index] = eventType.Name;
                    instanceDescs[index] = string.Format("{0} WCF Transport object", eventType.Name);
                    index++;
                }
                // Creates the category "MLS WCF Messaging" with the single queue-size counter
                // across all the named instances.
                baseMessageCounters = new SimplePerformanceCounters(
                    "MLS WCF Messaging", instanceNames, instanceDescs, new string[] { MLS_QUEUE_SIZE_COUNTERS }, false);
            }
        }

        /// <summary>
        /// Same as the Type overload, but the strings are used as instance names directly.
        /// </summary>
        public static void Startup(string[] eventTypes)
        {
            // Only initialize if not done before...
            if (baseMessageCounters == null)
            {
                string[] instanceNames = new string[eventTypes.Length];
                string[] instanceDescs = new string[eventTypes.Length];
                int index = 0;
                foreach (string eventType in eventTypes)
                {
                    instanceNames[index] = eventType;
                    instanceDescs[index] = string.Format("{0} WCF Transport object", eventType);
                    index++;
                }
                baseMessageCounters = new SimplePerformanceCounters(
                    "MLS WCF Messaging", instanceNames, instanceDescs, new string[] { MLS_QUEUE_SIZE_COUNTERS }, false);
            }
        }

        public static void Shutdown()
        {
            if (baseMessageCounters != null)
            {
                baseMessageCounters.Dispose();
                // Clearing the field both silences later reports and allows Startup to run again.
                baseMessageCounters = null;
            }
        }

        /// <summary>
        /// typeof(T).Name must match an instance created at Startup. For example,
        /// ReportQueueSize&lt;Foo&gt;(5) reports 5 to instance "Foo".
        /// </summary>
        public static void ReportQueueSize<T>(int current)
        {
            if (baseMessageCounters != null)
            {
                baseMessageCounters.Report(typeof(T).Name, MLS_QUEUE_SIZE_COUNTERS, current);
            }
        }

        /// <summary>
        /// sourceName must match a Startup instance name, such as one of the
        /// PerformanceCounterConstants values.
        /// </summary>
        public static void ReportQueueSize(string sourceName, int current)
        {
            if (baseMessageCounters != null)
            {
                baseMessageCounters.Report(sourceName, MLS_QUEUE_SIZE_COUNTERS, current);
            }
        }

      
    }

    /// <summary>
    /// PerformanceCounterConstants.cs
    /// </summary>
    public class PerformanceCounterConstants
    {
        /// <summary>
        /// Source names for the string overloads. They only count if they were also passed to
        /// Startup.
        /// </summary>
        public const string Perf_SourceName_MessageReceivingQueue = "ReceivingQueue";
        public const string Perf_SourceName_ReliableProcessorPendingSubscriber = "ReliableProcessorPendingSubscriber";
        public const string Perf_SourceName_MessagePersistentQueue = "PersistentQueue";
        public const string Perf_SourceName_HeartbeatMessageQueue = "HeartbeatMessageQueue";
    }
}
