/*
 * Provides an IAsyncResult that the server completes by calling SetCompleted, with or without an
 * exception. Completion sets IsCompleted, signals a wait handle that is created only when asked
 * for, and then invokes the callback on the completing thread. A static counter, guarded by a lock
 * shared by all instances, tracks results that were created but not yet completed. EndAsync
 * rethrows a stored error as an HttpException.
 */
using System;
using System.Threading;

namespace Zenrovio.Rpc.Server
{
    public class AsyncWebResult : IAsyncResult
    {
        private static object _lock = new object();
        private ManualResetEvent _event;
        /// <summary>
        /// Incremented on each construction and decremented on each SetCompleted call.
        /// </summary>
        private static int _count;

        public AsyncWebResult(AsyncCallback callback, object asyncState)
        {
            lock (_lock)
            {
                _count++;
            }
            this.Callback = callback;
            this.AsyncState = asyncState;
        }

        public static int Count
        {
            get
            {
                lock (_lock)
                {
                    return _count;
                }
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // The event is created on first request; if completion already happened it is set
                // at once, so a late waiter does not block.
                if (_event == null)
                {
                    _event = new ManualResetEvent(false);
                    if (this.IsCompleted)
                    {
                        _event.Set();
                    }
                }
                return _event;
            }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public object AsyncState { get; private set; }

        public bool IsCompleted { get; private set; }

        internal Exception Error { get; private set; }

        internal AsyncCallback Callback { get; private set; }

        /// <summary>
        /// The counter and IsCompleted are updated and the event is set before the callback runs,
        /// so the callback already sees the result as completed.
        /// </summary>
        internal void SetCompleted()
        {
            lock (_lock)
            {
                _count--;
            }
            this.IsCompleted = true;
            if (_event != null)
            {
                _event.Set();
            }
            this.Callback(this);
        }

        internal void SetCompleted(Exception ex)
        {
            this.Error = ex;
            SetCompleted();
        }

        /// <summary>
        /// Returns normally when no error was recorded.
        /// </summary>
        public void EndAsync()
        {
            if (this.Error != null)
            {
                throw new System.Web.HttpException(this.Error.Message, this.Error);
            }
        }
    }
}
