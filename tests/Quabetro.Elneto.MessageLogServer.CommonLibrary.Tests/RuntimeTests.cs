/*
 * Exercises MLSPerformanceCounters and BaseProcessor against the TraceRecorder listener.
 * Queue-size reports are expected in the trace only between Startup and Shutdown. The processor
 * tests drive a CountingProcessor through its volatile flags from the test thread, then poll its
 * Work count and thread state with TraceRecorder.WaitFor. TraceRecorder keeps one static list for
 * the whole run, so each report uses a distinct value and a Has check cannot be met by another
 * test's entry.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    /// <summary>
    /// A processor as the server subclasses BaseProcessor: counts its work, which may be switched off or made to fail.
    /// </summary>
    internal sealed class CountingProcessor : BaseProcessor
    {
        /// <summary>
        /// Incremented with Interlocked on the worker thread while the test thread reads it.
        /// </summary>
        public int Work;

        /// <summary>
        /// These flags are volatile so the worker thread sees changes made by the test thread
        /// without locking.
        /// </summary>
        public volatile bool Valid = true;

        public volatile bool Fail;

        public volatile int WorkMilliseconds;

        public CountingProcessor()
            : base(TimeSpan.FromMilliseconds(5))
        {
        }

        public bool Running
        {
            // Reads BaseProcessor's worker thread directly, so tests can tell a paused loop from a
            // stopped one.
            get { return _innerThread.IsAlive; }
        }

        /// <summary>
        /// This text shows up in the processor's error entries, as the expected message in the last
        /// test shows.
        /// </summary>
        protected override string Descendant
        {
            get { return "CountingProcessor"; }
        }

        protected override bool Validate()
        {
            return Valid;
        }

        /// <summary>
        /// Work is counted before the sleep and the throw, so failing calls still count. The
        /// exception test relies on this.
        /// </summary>
        protected override void DoWork()
        {
            Interlocked.Increment(ref Work);
            Thread.Sleep(WorkMilliseconds);
            if (Fail)
            {
                throw new InvalidOperationException("pump offline");
            }
        }
    }

    public class RuntimeTests
    {
        [Fact]
        public void PerformanceCountersReportQueueSizesBetweenStartupAndShutdown()
        {
            // The second Startup runs while counters are already started. It is expected to have
            // no effect, which is why the report of 7 never appears.
            MLSPerformanceCounters.Startup(new[] { typeof(LogMessage), typeof(MRCLogMessage) });
            MLSPerformanceCounters.Startup(new[] { PerformanceCounterConstants.Perf_SourceName_MessageReceivingQueue });
            MLSPerformanceCounters.ReportQueueSize<LogMessage>(5);
            MLSPerformanceCounters.ReportQueueSize("MRCLogMessage", 6);
            MLSPerformanceCounters.ReportQueueSize(PerformanceCounterConstants.Perf_SourceName_MessageReceivingQueue, 7);
            // After Shutdown, reports are dropped (8 is never traced) until a new Startup, after
            // which the receiving-queue report of 9 appears.
            MLSPerformanceCounters.Shutdown();
            MLSPerformanceCounters.ReportQueueSize<LogMessage>(8);
            MLSPerformanceCounters.Startup(new[] { PerformanceCounterConstants.Perf_SourceName_MessageReceivingQueue });
            MLSPerformanceCounters.ReportQueueSize(PerformanceCounterConstants.Perf_SourceName_MessageReceivingQueue, 9);
            MLSPerformanceCounters.Shutdown();

            Assert.True(TraceRecorder.Has("\\MLS WCF Messaging(LogMessage)\\Current Queue Size = 5"));
            Assert.True(TraceRecorder.Has("\\MLS WCF Messaging(MRCLogMessage)\\Current Queue Size = 6"));
            Assert.False(TraceRecorder.Has("Current Queue Size = 7"));
            Assert.False(TraceRecorder.Has("Current Queue Size = 8"));
            Assert.True(TraceRecorder.Has("\\MLS WCF Messaging(ReceivingQueue)\\Current Queue Size = 9"));
        }

        [Fact]
        public void ProcessorWorksWhileValidAndStopsOnStop()
        {
            CountingProcessor processor = new CountingProcessor();

            processor.Start();
            Assert.True(TraceRecorder.WaitFor(() => processor.Work >= 3));

            processor.Valid = false;
            int work = -1;
            // Samples Work every 100 ms until two samples agree. work starts at -1, so the first
            // sample never matches: for example -1→7 fails, then 7→7 succeeds.
            Assert.True(TraceRecorder.WaitFor(() =>
            {
                int before = work;
                Thread.Sleep(100);
                return (work = processor.Work) == before;
            }));
            // With Validate returning false the loop does no work, but its thread stays alive
            // until Stop.
            Assert.True(processor.Running);

            processor.Stop();
            Assert.True(TraceRecorder.WaitFor(() => !processor.Running));
        }

        [Fact]
        public void StopForDisposeWaitsForTheWorkingThreadAndDisposeEndsIt()
        {
            // A 500 ms DoWork keeps the worker busy when Stop(true) is called.
            CountingProcessor stopped = new CountingProcessor { WorkMilliseconds = 500 };
            stopped.Start();
            Assert.True(TraceRecorder.WaitFor(() => stopped.Work >= 1));

            Stopwatch watch = Stopwatch.StartNew();
            stopped.Stop(true);
            // Stop(true) is expected to block for at least half of ThreadJoinTimeout while it
            // waits for the worker.
            Assert.True(watch.ElapsedMilliseconds >= GlobalConstants.ThreadJoinTimeout / 2);

            CountingProcessor disposed = new CountingProcessor();
            disposed.Start();
            Assert.True(TraceRecorder.WaitFor(() => disposed.Work >= 1));
            disposed.Dispose();
            Assert.True(TraceRecorder.WaitFor(() => !disposed.Running));
        }

        [Fact]
        public void ProcessorExceptionsGoToTheInternalLogAndTheLoopGoesOn()
        {
            CountingProcessor processor = new CountingProcessor { Fail = true };

            processor.Start();
            // Every DoWork call throws, yet Work keeps rising, so the loop survives each
            // exception.
            Assert.True(TraceRecorder.WaitFor(() => processor.Work >= 3));
            processor.Stop();

            // "Error: " is TraceRecorder's event-type prefix, and "CountingProcessor" is the
            // Descendant value.
            Assert.True(TraceRecorder.Has("Error: Exception occurred when processing CountingProcessor: System.InvalidOperationException: pump offline"));
        }
    }
}
