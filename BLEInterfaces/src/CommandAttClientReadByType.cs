/*
 * Reads attributes of one type within a handle range. The connection byte and the start and end
 * handles form a 5-byte fixed payload. The type's Data goes last as the trailing value, with a
 * size prefix.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandAttClientReadByType : CommandWithResponse<CommandAttClientReadByType.Response>
    {
        #region NET

        /// <summary>
        /// Data is the second payload, so it gets the one-byte size prefix. Example: a 2-byte array
        /// gives a length of 5 + 2 + 1 = 8.
        /// </summary>
        public CommandAttClientReadByType(byte connectionHandle, ushort start, ushort end, BLEUUID attributeTypeId)
            : base(ClassEnum.AttClient, 0x02, new Payload(connectionHandle, start, end), attributeTypeId.Data)
        {
        }

        /// <summary>
        /// Packed order on the wire: connection, start handle, end handle.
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
            ushort result;
        }
        #endregion
    }
}
