/*
 * Reads a value from the local attribute database by handle and offset. It sends two 16-bit fields
 * and parses a reply with three 16-bit fields followed by a length-prefixed value.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandAttDatabaseReadByHandle : BluegigaCommandBase
    {
        #region NET

        public Response response;

        public byte[] ResponseData { get; internal set; }

        /// <summary>
        /// Offsets follow the reply layout: 4 header bytes, then Handle, Offset and Result at bytes
        /// 4 to 9, the length byte at 10, and the value from 11 on. Example: if byte 10 holds 5,
        /// bytes 11 to 15 are copied.
        /// </summary>
        public override void SetResponse(IntPtr pMessage)
        {
            // The type comes from the response field itself, which is always a Response struct.
            response = (Response)Marshal.PtrToStructure(pMessage + 2 + 2, response.GetType());

            int valueLength = Marshal.ReadByte(pMessage + 2 + 2 + 2 + 2 + 2);

            ResponseData = new byte[valueLength];
            Marshal.Copy(pMessage + 2 + 2 + 1 + 2 + 2 + 2, ResponseData, 0, valueLength);
        }

        public CommandAttDatabaseReadByHandle(ushort handle, ushort offset)
            : base(ClassEnum.Attributes, 0x01, new Payload(handle, offset))
        {
        }

        /// <summary>
        /// Packed to 4 bytes: handle, then offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public ushort _handle;
            public ushort _offset;

            public Payload(ushort handle, ushort offset)
            {
                _handle = handle;
                _offset = offset;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public ushort Handle;
            public ushort Offset;
            public ushort Result;
        }
        #endregion
    }
}
