/*
 * Changes the parameters of an existing connection. It sends the connection handle and four 16-bit
 * values as one packed 9-byte struct. The reply is parsed into a connection byte followed by a
 * 16-bit result.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Its response type is its own nested Response, so replies are parsed with that layout.
    /// </summary>
    public class CommandGAPConnectionUpdate : CommandWithResponse<CommandGAPConnectionUpdate.Response>
    {
        #region NET

        public CommandGAPConnectionUpdate(
            byte connectionHandle,
            ushort connectionIntervalMin,
            ushort connectionIntervalMax,
            ushort timeout,
            ushort latency)
            : base(ClassEnum.Connection, 2, new Payload(
                connectionHandle,
                connectionIntervalMin,
                connectionIntervalMax,
                timeout,
                latency))
        {
        }

        /// <summary>
        /// Field order sets the wire order: handle, min interval, max interval, Latency, then
        /// Timeout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte ConnectionHandle;
            ushort ConnectionInternalMin;
            ushort ConnectionIntervalMax;
            ushort Latency;
            ushort Timeout;

            /// <summary>
            /// Arguments are assigned by name, so the timeout argument lands in the Timeout field
            /// even though it is declared after Latency.
            /// </summary>
            public Payload(byte connectionHandle,
            ushort connectionIntervalMin,
            ushort connectionIntervalMax,
            ushort timeout,
            ushort latency)
            {
                ConnectionHandle = connectionHandle;
                ConnectionInternalMin = connectionIntervalMin;
                ConnectionIntervalMax = connectionIntervalMax;
                Timeout = timeout;
                Latency = latency;
            }
        }

        /// <summary>
        /// Three bytes read from offset 4 of the reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            byte connection;
            ushort result;
        }

        #endregion
    }
}
