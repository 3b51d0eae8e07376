using System;
using System.Reflection;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Object representing a base thread to simulate a hearing aid firmware halfpipe thread
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class ThreadBase
    {
        /// <summary>
        /// Null whenever the thread is not running; Shutdown uses null to mean there is nothing to
        /// stop.
        /// </summary>
        internal Thread _Thread;
        internal object _ThreadInput;

        /// <summary>
        /// AutoResetEvents release a single waiter and then reset, so each handshake signal is
        /// consumed by exactly one wait.
        /// </summary>
        internal readonly AutoResetEvent _ThreadStartupComplete = new AutoResetEvent(false);
        internal readonly AutoResetEvent _ThreadWakeEvent = new AutoResetEvent(false);
        internal readonly AutoResetEvent _ThreadShutdownEvent = new AutoResetEvent(false);
        internal readonly AutoResetEvent _ThreadExitingEvent = new AutoResetEvent(false);

        /// <summary>
        /// Constructor requiring the thread user-defined input object to be passed in as an object.
        /// </summary>
        /// <param name="ThreadInput"></param>
        public ThreadBase(object ThreadInput)
        {
            this._ThreadInput = ThreadInput;
        }

        /// <summary>
        /// Starts the thread.
        /// </summary>
        public void StartThread()
        {
            // Stale signals from an earlier run are cleared so this start waits for the new
            // thread's own startup signal.
            _ThreadStartupComplete.Reset();
            _ThreadExitingEvent.Reset();
            _Thread = new Thread(ThreadMain);
            _Thread.IsBackground = true;
            _Thread.SetApartmentState(ApartmentState.STA);
            // The input must derive from ThreadInputBase, otherwise this cast throws before the
            // thread starts.
            _Thread.Name = ((ThreadInputBase)_ThreadInput).ThreadName;
            _Thread.Start();

            // Blocks the caller until ThreadMain signals startup; an override that never sets this
            // event hangs StartThread indefinitely.
            _ThreadStartupComplete.WaitOne();
        }

        /// <summary>
        /// Main processing function for thread.
        /// </summary>
        /// <remarks>
        /// This function must be define for the thread.  This function MUST BE ABLE TO AT LEAST
        /// 1) signal via _ThreadStartupComplete either success or failure to initialize
        /// 2) exit itself when _ThreadShutdownEvent occurs
        /// 3) always signal via _ThreadExitingEvent when exiting (normal or exception termination)
        /// See overriding functions with proper termination handling
        /// For proper initialization handling _ThreadStartupComplete must be signalled
        /// before creating any operating system resource.  This prevents thread join issues.  If 
        /// _ThreadStartupComplete occurs after the operating system resource is created then
        /// it is possible that the parent thread will abort this thread versus join this thread
        /// due to how the operating system schedules thread execution.
        /// </remarks>
        public virtual void ThreadMain()
        {
            // The base version signals startup and exit so StartThread and Shutdown never block,
            // even though it does no work.
            try
            {
                // At startup complete, signal that the threadHal is initialized (parent thread blocks waiting for this)
                _ThreadStartupComplete.Set();

                // should not be called as ThreadMain at this level.
                throw new Exception("ThreadMain INVALID! Must override this method!");
            }
            catch (Exception)
            {
            }
            // signal ThreadExiting to this
            _ThreadExitingEvent.Set();
        }

        /// <summary>
        /// Call to terminate the thread
        /// </summary>
        public void Shutdown()
        {
            // The Join result is stored but never checked, so a thread still alive after 5 seconds
            // is dropped without notice.
            Boolean RetVal = true;
            TimeSpan timeout = TimeSpan.FromSeconds(5.0);

            // Shutdown before StartThread, or called twice, does nothing.
            if (_Thread != null)
            {
                // signal the Thread to shutdown...
                _ThreadShutdownEvent.Set();

                // wait for the Thread to exit...
                _ThreadExitingEvent.WaitOne();

                // Exitting state (Thread.ThreadState.Stopped) does not mean thread 
                // thread has exitied.  Must call Thread.Join
                RetVal = _Thread.Join(timeout);
                // The shutdown event is reset so it isn't already signalled the next time
                // StartThread runs.
                _Thread = null;
                _ThreadShutdownEvent.Reset();
            }
        }

        #region Properties
        private Boolean IsAlive
        {
            get
            {
                // Throws NullReferenceException when no thread is running, since _Thread is null
                // then.
                return _Thread.IsAlive;
            }
        }

        private ThreadState ThreadState
        {
            get
            {
                return _Thread.ThreadState;
            }
        }
        #endregion
    }
}
