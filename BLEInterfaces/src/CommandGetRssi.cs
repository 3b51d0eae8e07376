/*
 * Sends a connection handle and reads back a reply of that handle and a strength, with no result
 * code, which matches the response table's 0 offset.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Reads the signal strength of one connection, in dBm.
    /// </summary>
    public class CommandGetRssi : CommandWithResponse<CommandGetRssi.Response>
    {
        #region NET

        public CommandGetRssi(byte connectionHandle)
            : base(ClassEnum.Connection, 0x01, new Payload(connectionHandle))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte _connectionHandle;

            public Payload(byte connectionHandle)
            {
                _connectionHandle = connectionHandle;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
            /// <summary>
            /// Signed, so a reply byte of 0xC2 reads as -62 dBm rather than 194.
            /// </summary>
            public sbyte Rssi;
        }

        #endregion
    }
}
