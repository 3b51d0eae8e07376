/*
 * Builds an attribute-client command with id 0x03 for one connection and a handle range, passing
 * the UUID bytes after the packed payload to the base constructor. Replies are read through the
 * nested Response layout.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Discovers attribute handles and their types in a handle range.
    /// </summary>
    public class CommandAttClientFindInformation : CommandWithResponse<CommandAttClientFindInformation.Response>
    {
        #region NET

        public CommandAttClientFindInformation(byte connectionHandle, ushort start, ushort end, BLEUUID group)
            : base(ClassEnum.AttClient, 0x03, new Payload(connectionHandle, start, end), group.Data)
        {
        }

        /// <summary>
        /// Pack = 1 keeps the payload at five bytes: the connection byte followed directly by the
        /// two 16-bit handles, in field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public byte _connectionHandle;
            public ushort _start;
            public ushort _end;

            public Payload(byte connectionHandle, ushort start, ushort end)
            {
                _connectionHandle = connectionHandle;
                _start = start;
                _end = end;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
            /// <summary>
            /// Private, so callers see only the connection byte of the reply.
            /// </summary>
            ushort result;
        }
        #endregion
    }
}
