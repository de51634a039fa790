namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Base Message Processor of every kind of message client
    /// </summary>
    public abstract class BaseProcessor : IDisposable
    {
        #region Field

        /// <summary>
        /// The Polling interval
        /// </summary>
        protected TimeSpan _interval = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// The inner thread.
        /// </summary>
        protected Thread _innerThread;

        /// <summary>
        /// Flag indicating whether disposing is already issued
        /// </summary>
        protected bool _isDisposing;

        /// <summary>
        /// Indicate whether Processer is stopped and can not listen any more.
        /// </summary>
        protected bool _isStopped;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the BaseProcessor class.
        /// </summary>
        public BaseProcessor()
        {
            // The thread is built once here, so Start can run it only once. A second Start on the
            // same instance throws ThreadStateException.
            _isStopped = false;
            _innerThread = new Thread(new ThreadStart(this.DoPollingProcess))
                               {
                                  IsBackground = true
                               };
                               
        }

        /// <summary>
        /// Initializes a new instance of the BaseProcessor class.
        /// </summary>
        /// <param name="interval">the interval to process</param>
        public BaseProcessor(TimeSpan interval)
            : this()
        {
            // Runs after the chained constructor, so it overrides the 100 ms default.
            _interval = interval;
        }
        #endregion

        #region Abstract
        /// <summary>
        /// abstract method doing one unit of work
        /// </summary>
        protected abstract void DoWork();

        /// <summary>
        /// Checked before every DoWork call. Returning false skips that pass but still sleeps.
        /// </summary>
        protected abstract bool Validate();
        /// <summary>
        /// The name written into the error log when a pass throws.
        /// </summary>
        protected abstract string Descendant { get; }
        #endregion

        #region public function
        /// <summary>
        /// virtual method for init
        /// </summary>
        public virtual void Init()
        {
        }
        
        /// <summary>
        /// virtual method for start
        /// </summary>
        public virtual void Start()
        {
            this._innerThread.Start();
            
        }

        /// <summary>
        /// start with the given interval
        /// </summary>
        /// <param name="interval">timespan</param>
        public void Start(TimeSpan interval)
        {
            // Set before the thread starts. The loop also rereads the interval on every pass.
            _interval = interval;
            Start();
        }

        /// <summary>
        /// stop polling
        /// </summary>
        public void Stop()
        {
            Stop(false);
        }

        /// <summary>
        /// stop polling
        /// </summary>
        /// <param name="ifDispose">flag</param>
        public void Stop(bool ifDispose)
        {
            // The loop sees this flag only between passes, so stopping can lag by one unit of work
            // plus one interval.
            _isStopped = true;

            if (ifDispose)
            {
                Thread innerThread = _innerThread;
                if ((innerThread != null) && innerThread.IsAlive)
                {
                    // Waits at most GlobalConstants.ThreadJoinTimeout. The reference is dropped
                    // below even if the thread is still running.
                    _innerThread.Join(GlobalConstants.ThreadJoinTimeout);
                }

                // With no thread held, this instance cannot be started again.
                _innerThread = null;
            }
        }

        /// <summary>
        /// Log Polling process try-cache wrapper
        /// </summary>
        protected void DoPollingProcess()
        {
            while (!this._isStopped && !this._isDisposing)
            {
                try
                {
                    if (Validate())
                    {
                        this.DoWork();
                    }
                }
                catch (Exception exception)
                {
                    // Logged and swallowed so one failing pass does not end the polling thread.
                    // The next pass follows after the usual sleep.
                    MLSEventLog.InternalInstance.WriteLog(String.Format("Exception occurred when processing {0}: {1}", this.Descendant, exception), TraceEventType.Error);
                }

                Thread.Sleep(_interval);
            }
        }

        /// <summary>
        /// Mark the processor as disposing
        /// </summary>
        public void Dispose()
        {
            // Only raises the flag. The thread is not joined and exits after its current pass.
            this._isDisposing = true;
        }
        #endregion
    }
}
