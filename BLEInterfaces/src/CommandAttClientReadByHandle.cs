/*
 * Reads one attribute by handle on a connection. It sends a 3-byte payload (connection byte, then
 * 16-bit attribute handle) under message id 0x04 of the AttClient class. The reply is copied into
 * the Response layout by the generic base.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandAttClientReadByHandle : CommandWithResponse<CommandAttClientReadByHandle.Response>
    {
        // in BLE, handle values are 1-65535

        // LENGTH 00 04
        // TYPE 00
        // TECH 04
        // CMD 04
        // CONN 00
        // ATTRIB_HANDLE 00 00

        #region NET

        public CommandAttClientReadByHandle(byte connectionHandle, ushort attributeHandle)
            : base(ClassEnum.AttClient, 0x04, new Payload(connectionHandle, attributeHandle))
        {
        }

        /// <summary>
        /// Pack = 1 keeps the struct at 3 bytes with no padding after the byte, so the message
        /// length is 3 and the transfer size is 7.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public byte _connectionHandle;
            public ushort _attributeHandle;

            public Payload(byte connectionHandle, ushort attributeHandle)
            {
                _connectionHandle = connectionHandle;
                _attributeHandle = attributeHandle;
            }
        }

        /// <summary>
        /// Three bytes read from just after the reply header: the connection byte, then a 16-bit
        /// result.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
            ushort result;
        }
        #endregion
    }
}
