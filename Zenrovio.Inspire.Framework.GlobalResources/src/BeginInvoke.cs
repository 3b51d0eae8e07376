/*
 * Lets code post work to a WPF dispatcher before one is known. BeginInvokeProxy records the thread
 * that created it, and until SetDispatcher is called from that thread, each BeginInvoke overload
 * wraps its call in a parameterless Action and queues it. SetDispatcher replays the queue onto the
 * dispatcher once. Later calls go straight to the dispatcher through a wrapper that skips the work
 * once AbortMessages has run or shutdown has started. Dispatched calls return a
 * DispatcherAsyncResult, while queued calls and calls made after shutdown return null, so callers
 * must allow for null.
 */
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;
    using System.Windows.Forms;
    using System.Threading;
    using log4net;
    using System.Globalization;

    /// <summary>
    /// Used to help solve BeginInvoke problem where you don't have a reference to a Form control or Window control that
    /// you can use to invoke a window from.  Simply create an instance of this in your class.  It will find itself when the
    /// form is loaded and "bind" itself to the dispatcher on that window.  It will queue up any work until that point.
    /// </summary>
    public class BeginInvokeProxy : IBeginInvoke
    {
        /// <summary>
        /// AbortMessages sets this flag and nothing clears it. It is read when each posted wrapper
        /// runs on the dispatcher thread, not when the wrapper is posted.
        /// </summary>
        private bool _areMessagesAborted;
        private readonly int _originatingThreadID;
        private System.Windows.Threading.Dispatcher _dispatcher; 
        private readonly object _lockObject = new object();
        /// <summary>
        /// The wrapping lambdas capture the arguments, so the public overloads always store an
        /// empty argument array here.
        /// </summary>
        private List<KeyValuePair<Delegate, object[]>> _pendingInvocations = new List<KeyValuePair<Delegate, object[]>>();

        public BeginInvokeProxy()
        {
            _originatingThreadID = Thread.CurrentThread.ManagedThreadId;

        }

        public void SetDispatcher(System.Windows.Threading.Dispatcher dispatcher)
        {
            if (InvokeRequired)
            {
                throw new System.InvalidOperationException("The dispatcher must be set from the originating thread!");
            }
            if (_dispatcher != null)
            {
                throw new System.InvalidOperationException("The dispatcher can only be set once!");
            }

            // BeginInvokeImpl re-checks _dispatcher under this same lock. Each call therefore
            // either lands in the list before the replay or goes to the dispatcher, and none is
            // left behind after Clear.
            lock (_lockObject)
            {
                _dispatcher = dispatcher;

                LogManager.GetLogger(typeof(BeginInvokeProxy)).Info(string.Format(CultureInfo.InvariantCulture, "Re-BeginInvoking {0} delegates on the form", _pendingInvocations.Count));
                foreach(KeyValuePair<Delegate, object[]> kvp in _pendingInvocations)
                {
                    // Replayed delegates are posted as they are, without the abort and shutdown
                    // check that BeginInvokeSafely adds.
                    _dispatcher.BeginInvoke(kvp.Key, kvp.Value);
                }
                
                // Clear the list since we've handled all the pending invokes.
                _pendingInvocations.Clear();
            }
        }

        public bool InvokeRequired
        {
            get 
            {
                // True on every thread except the one that constructed the proxy.
                return !(_originatingThreadID == Thread.CurrentThread.ManagedThreadId);
            }
        }

        public IAsyncResult BeginInvoke(Action method)
        {
            return BeginInvokeImpl(new Action(() => method()));
        }

        public IAsyncResult BeginInvoke<T>(Action<T> method, T arg)
        {
            return BeginInvokeImpl(new Action(() => method(arg)));
        }

        public IAsyncResult BeginInvoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            return BeginInvokeImpl(new Action(() => method(arg1, arg2)));
        }

        public IAsyncResult BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3)
        {
            return BeginInvokeImpl(new Action(() => method(arg1, arg2, arg3)));
        }

        public DispatcherOperation BeginInvokeWithPriority(DispatcherPriority priority, Action action)
        {
            // This skips the queue. Before SetDispatcher, it posts to the calling thread's
            // dispatcher, which WPF creates for that thread if none exists yet.
            return (_dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(priority, action);
        }

        public void PumpMessages()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        public void AbortMessages()
        {
            _areMessagesAborted = true;
        }

        private IAsyncResult BeginInvokeImpl(Delegate method, params object[] args)
        {
            // If the dispatcher is set, then send to dispatcher
            if (_dispatcher != null)
            {
                // Once shutdown has begun, the call is dropped and null is returned instead of a
                // result object.
                if (_dispatcher.HasShutdownStarted)
                    return null;

                return new DispatcherAsyncResult(
                    BeginInvokeSafely(method, args));
            }

            // This second check under the lock covers the case where SetDispatcher set the
            // dispatcher after the unlocked check above.
            lock (_lockObject)
            {
                // Make sure we don't post it after the dispatcher is set.
                if (_dispatcher != null)
                {
                    return new DispatcherAsyncResult(BeginInvokeSafely(method, args));
                }
                else
                {
                    LogManager.GetLogger(typeof(BeginInvokeProxy)).Info(string.Format(CultureInfo.InvariantCulture, "BeginInvoking {0}.{1}", method.Target.GetType().Name, method.Method.Name));
                    _pendingInvocations.Add(new KeyValuePair<Delegate, object[]>(method, args));

                    // We have nothing to return yet since we haven't dispatched it and we don't want to block this thread
                    return null;
                }
            }
        }

        /// <summary>
        /// The abort and shutdown tests run when the dispatcher executes the wrapper, so a call
        /// posted before AbortMessages is still skipped. The value returned by DynamicInvoke
        /// becomes the operation's result.
        /// </summary>
        private DispatcherOperation BeginInvokeSafely(Delegate method, object[] args)
        {
            return _dispatcher.BeginInvoke(
                new Func<object>(
                    () =>
                    {
                        if (_areMessagesAborted || _dispatcher.HasShutdownStarted)
                            return null;
                        else
                            return method.DynamicInvoke(args);
                    }));
        }
    }

    /// <summary>
    /// Adapts a DispatcherOperation to IAsyncResult. Completion is read from the operation's status
    /// and signalled through a wait handle that is created on demand.
    /// </summary>
    public class DispatcherAsyncResult : IAsyncResult
    {
        private AutoResetEvent _waitHandle;
        private readonly DispatcherOperation _dispatcherOperation;
        private readonly object _waitHandleLock = new object();

        public DispatcherAsyncResult(DispatcherOperation dispatcherOperation)
        {
            _dispatcherOperation = dispatcherOperation;
            _dispatcherOperation.Completed += this.DispatcherOperation_Completed;
        }

        public object AsyncState
        {
            get
            {
                return _dispatcherOperation;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // The handle is created on first request with its initial state taken from
                // IsCompleted, so a wait after completion does not block. Because it is
                // auto-reset, it releases one wait and then resets. The lock pairs with the
                // Completed handler, so creation and signalling never interleave.
                if (_waitHandle == null)
                {
                    lock (_waitHandleLock)
                    {
                        if (_waitHandle == null)
                            _waitHandle = new AutoResetEvent(this.IsCompleted);
                    }
                }

                return _waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get
            {
                return this._dispatcherOperation.Status == DispatcherOperationStatus.Completed;
            }
        }

        private void DispatcherOperation_Completed(object sender, EventArgs e)
        {
            lock (_waitHandleLock)
            {
                // A null handle means none has been requested yet, so there is nothing to signal.
                if (_waitHandle != null)
                    _waitHandle.Set();
            }
        }
    }
}
