/*
 * Opens a connection to one address with the given interval limits, timeout and latency. The fixed
 * payload is the address followed by four 16-bit values. The reply layout puts the result before
 * the connection byte.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandGAPConnectDirect : CommandWithResponse<CommandGAPConnectDirect.Response>
    {
        #region NET

        public CommandGAPConnectDirect(
            BLEAddress address,
            ushort connectionIntervalMin,
            ushort connectionIntervalMax,
            ushort timeout,
            ushort latency)
            : base(ClassEnum.GAP, 3, new Payload(
                address,
                connectionIntervalMin,
                connectionIntervalMax,
                timeout,
                latency))
        {
        }

        /// <summary>
        /// Wire order is the address, then min interval, max interval, timeout and latency, with no
        /// padding because of Pack = 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            BLEAddress Address;
            ushort ConnectionInternalMin;
            ushort ConnectionIntervalMax;
            ushort Timeout;
            ushort Latency;

            /// <summary>
            /// The constructor's arguments arrive in the same order as the fields are laid out.
            /// </summary>
            public Payload(BLEAddress address,
            ushort connectionIntervalMin,
            ushort connectionIntervalMax,
            ushort timeout,
            ushort latency)
            {
                Address = address;
                ConnectionInternalMin = connectionIntervalMin;
                ConnectionIntervalMax = connectionIntervalMax;
                Timeout = timeout;
                Latency = latency;
            }
        }

        /// <summary>
        /// The 16-bit result comes first and the connection byte after it, the reverse of most
        /// other replies here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
            public byte Connection;
        }
        #endregion
    }
}
