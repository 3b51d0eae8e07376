/*
 * Closes a connection by sending its handle as a 1-byte payload under message id 0x00 of the
 * Connection class.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandDisconnect : CommandWithResponse<CommandDisconnect.Response>
    {
        public CommandDisconnect(byte connectionHandle)
            : base(ClassEnum.Connection, 0x00, new Payload(connectionHandle))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public byte _connectionHandle;

            public Payload(byte connectionHandle)
            {
                _connectionHandle = connectionHandle;
            }
        }

        /// <summary>
        /// Read at offset 4 of the reply: the connection byte, then a 16-bit result, 3 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
            ushort result;
        }
    }
}
