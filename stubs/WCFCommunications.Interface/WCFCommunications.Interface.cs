// Stand-in for the maker's WCFCommunications.Interface library, which no registry serves.
// It holds only the members the MLS common library calls.
using System;
using System.Diagnostics;
using System.Threading;

namespace WCFCommunications.Interface
{
    /// <summary>
    /// The result of a Begin... operation: keeps its callback and state.
    /// </summary>
    public class AsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(false);

        public AsyncResult(AsyncCallback callback, object state)
        {
            Callback = callback;
            AsyncState = state;
        }

        protected AsyncCallback Callback { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return _waitHandle.WaitOne(0); }
        }
    }

    /// <summary>
    /// Marks a service contract whose data may hold cyclic references.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class CyclicReferencesAwareAttribute : Attribute
    {
        public CyclicReferencesAwareAttribute(bool on, int maxItemsInObjectGraph)
        {
            On = on;
            MaxItemsInObjectGraph = maxItemsInObjectGraph;
        }

        public bool On { get; private set; }

        public int MaxItemsInObjectGraph { get; private set; }
    }

    /// <summary>
    /// Stands in for the operating system's performance counters: each reported value goes to
    /// System.Diagnostics tracing as \Category(Instance)\Counter = value.
    /// </summary>
    public sealed class SimplePerformanceCounters : IDisposable
    {
        private readonly string _category;
        private readonly string[] _instanceNames;
        private readonly string[] _counterNames;

        public SimplePerformanceCounters(string category, string[] instanceNames, string[] instanceDescs, string[] counterNames, bool multiInstance)
        {
            _category = category;
            _instanceNames = instanceNames;
            _counterNames = counterNames;
        }

        public void Report(string instance, string counter, int value)
        {
            if (Array.IndexOf(_instanceNames, instance) >= 0 && Array.IndexOf(_counterNames, counter) >= 0)
            {
                Trace.TraceInformation("\\{0}({1})\\{2} = {3}", _category, instance, counter, value);
            }
        }

        public void Dispose()
        {
        }
    }
}
