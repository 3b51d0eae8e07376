using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Waits for connection status events. With no flags it takes the status of every connection
    /// slot, which the dongle reports after telling the number of slots, and completes once
    /// MaxConnections of them have come. With flags it waits for the status of the connection
    /// ConnectionHandle in which all those flags are set. Events that arrive before the handle or
    /// the slot count is known are kept and counted once it is.
    /// </summary>
    public class ConnectionStatusWaitItem : WaitForEventItem
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Payload
        {
            public byte ConnectionHandle;
            public ConnectionStatusFlag Flags;
            public BLEAddress SenderAddress;
            /// <summary>
            /// In units of 1.25 ms.
            /// </summary>
            public ushort ConnectionInterval;
            private ushort _timeout;
            private ushort _latency;
            /// <summary>
            /// 0xFF when the connection has no bond.
            /// </summary>
            public byte BondingHandle;
        }

        private readonly ConnectionStatusFlag _requiredFlags;
        private readonly List<Payload> _received = new List<Payload>();
        private byte? _connectionHandle;
        private int? _maxConnections;

        public ConnectionStatusWaitItem(ConnectionStatusFlag requiredFlags)
        {
            _requiredFlags = requiredFlags;
        }

        public byte ConnectionHandle
        {
            get { return _connectionHandle ?? byte.MaxValue; }
            set
            {
                lock (_lock)
                {
                    _connectionHandle = value;
                    CheckComplete();
                }
            }
        }

        public int MaxConnections
        {
            get { return _maxConnections ?? 0; }
            set
            {
                lock (_lock)
                {
                    _maxConnections = value;
                    CheckComplete();
                }
            }
        }

        /// <summary>
        /// The status events that count, in the order they came.
        /// </summary>
        public List<Payload> EventPayloadsReceived
        {
            get
            {
                lock (_lock)
                {
                    return _received.Where(Counts).ToList();
                }
            }
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (!IsEvent(header, ClassEnum.Connection, 0x00))
            {
                return;
            }

            lock (_lock)
            {
                _received.Add(ReadPayload<Payload>(pHeader));
                CheckComplete();
            }
        }

        private bool Counts(Payload payload)
        {
            return (!_connectionHandle.HasValue || payload.ConnectionHandle == _connectionHandle.Value) &&
                   (payload.Flags & _requiredFlags) == _requiredFlags;
        }

        private void CheckComplete()
        {
            int count = _received.Count(Counts);
            bool complete = _requiredFlags == ConnectionStatusFlag.None
                ? _maxConnections.HasValue && count >= _maxConnections.Value
                : _connectionHandle.HasValue && count > 0;
            if (complete && !Complete)
            {
                SetComplete();
            }
        }
    }
}
