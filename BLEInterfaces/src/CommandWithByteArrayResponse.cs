/*
 * Base for commands whose reply is one length-prefixed byte array placed right after the header.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandWithByteArrayResponse : BluegigaCommandBase
    {
        public byte[] ByteArrayResponse { get; private set; }

        protected CommandWithByteArrayResponse(ClassEnum messageClassId, byte messageId, object payload1, object payload2 = null)
            : base(messageClassId, messageId, payload1, payload2)
        {
        }

        /// <summary>
        /// Byte 4 is the length and the data follows. Example: if byte 4 holds 3, bytes 5 to 7 are
        /// copied. A length of 0 gives an empty array.
        /// </summary>
        public override void SetResponse(IntPtr pMessage)
        {
            int length = Marshal.ReadByte(pMessage + 2 + 2);
            ByteArrayResponse = new byte[length];
            Marshal.Copy(pMessage + 2 + 2 + 1, ByteArrayResponse, 0, length);
        }
    }

}
