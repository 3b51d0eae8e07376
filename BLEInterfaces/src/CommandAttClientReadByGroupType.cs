/*
 * Builds an attribute-client command with id 0x01 that asks for groups of the given UUID type
 * between two handles on one connection. The packed handle payload goes first, then the UUID bytes
 * as a second argument, and the reply is read through Response.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Lists attribute groups of the given type between the start and end handles.
    /// </summary>
    public class CommandAttClientReadByGroupType : CommandWithResponse<CommandAttClientReadByGroupType.Response>
    {
        // connection 00
        // start 00 FF
        // end FF FF

        #region NET

        public CommandAttClientReadByGroupType(byte connectionHandle, ushort start, ushort end, BLEUUID group)
            : base(ClassEnum.AttClient, 0x01, new Payload(connectionHandle, start, end), group.Data)
        {
        }

        /// <summary>
        /// Field order is the order sent, and Pack = 1 removes padding, so one byte plus two
        /// ushorts make five bytes.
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
            /// Kept private, so only the connection byte is readable after parsing.
            /// </summary>
            ushort result;
        }
        #endregion
    }
}
