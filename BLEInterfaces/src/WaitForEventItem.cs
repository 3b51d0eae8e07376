using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace BLEInterfaces
{
    /// <summary>
    /// Base of the wait items: CompletionEvent is set once the item has what it waits for.
    /// HandleEvent runs on the transceiver's I/O thread, the other members on the caller's.
    /// </summary>
    public abstract class WaitForEventItem : IWaitForEventItem
    {
        private readonly ManualResetEvent _completionEvent = new ManualResetEvent(false);
        private volatile bool _complete;

        protected readonly object _lock = new object();

        public ManualResetEvent CompletionEvent
        {
            get { return _completionEvent; }
        }

        public bool Complete
        {
            get { return _complete; }
        }

        public abstract void HandleEvent(MessageHeader header, IntPtr pHeader);

        protected void SetComplete()
        {
            _complete = true;
            _completionEvent.Set();
        }

        protected void ClearComplete()
        {
            _complete = false;
            _completionEvent.Reset();
        }

        protected static bool IsEvent(MessageHeader header, ClassEnum messageClass, byte messageId)
        {
            return header.MessageType == MessageTypeEnum.Event && header.MessageClass == messageClass && header.MessageId == messageId;
        }

        /// <summary>
        /// The fixed part of the event's payload, right after the header.
        /// </summary>
        protected static T ReadPayload<T>(IntPtr pHeader)
        {
            return (T)Marshal.PtrToStructure(pHeader + 4, typeof(T));
        }

        public void Dispose()
        {
            _completionEvent.Dispose();
        }
    }
}
