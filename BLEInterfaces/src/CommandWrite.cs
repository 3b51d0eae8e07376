/*
 * Writes data to an attribute on a connection. The connection byte and 16-bit attribute handle
 * form the fixed payload, and the data follows with a one-byte size prefix.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandWrite : CommandWithResponse<CommandWrite.Response>
    {
        #region NET

        /// <summary>
        /// The data may be a byte array or a struct. Either way it is sized, prefixed and placed
        /// last. Example: a 2-byte array gives 3 + 2 + 1 = 6.
        /// </summary>
        public CommandWrite(byte connectionHandle, ushort attributeHandle, object data)
            : base(ClassEnum.AttClient, 0x06, new Payload(connectionHandle, attributeHandle), data)
        {
        }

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
        /// Three bytes read from offset 4: the connection byte, then the result.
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
