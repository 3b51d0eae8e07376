using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Waits for the disconnected event of the connection ConnectionHandle. When it comes, the
    /// aid connection (if any) is marked disconnected and then onDisconnected (if any) is called,
    /// on the transceiver's I/O thread.
    /// </summary>
    public class ConnectionDisconnectedWaitItem : WaitForEventItem
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Payload
        {
            public byte ConnectionHandle;
            public BLEError Reason;
        }

        private readonly BluegigaBLEAidConnection _connection;
        private readonly Action _onDisconnected;

        public ConnectionDisconnectedWaitItem(BluegigaBLEAidConnection connection, Action onDisconnected)
        {
            _connection = connection;
            _onDisconnected = onDisconnected;
            ConnectionHandle = byte.MaxValue;
        }

        /// <summary>
        /// 0xFF, the default, matches no connection.
        /// </summary>
        public byte ConnectionHandle { get; set; }

        /// <summary>
        /// The event received; its reason is Success while none has come.
        /// </summary>
        public Payload EventPayload { get; private set; }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (Complete || !IsEvent(header, ClassEnum.Connection, 0x04))
            {
                return;
            }

            var payload = ReadPayload<Payload>(pHeader);
            if (payload.ConnectionHandle != ConnectionHandle)
            {
                return;
            }

            EventPayload = payload;
            _connection?.SetConnectionState(ConnectionState.Disconnected);
            SetComplete();
            _onDisconnected?.Invoke();
        }

        /// <summary>
        /// Forgets an event received before, so the item waits again.
        /// </summary>
        public void Reset()
        {
            EventPayload = default(Payload);
            ClearComplete();
        }
    }
}
