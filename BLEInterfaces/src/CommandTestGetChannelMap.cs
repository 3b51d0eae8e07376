/*
 * Reads a length-prefixed byte array from the reply into RSSIMap. It sends no payload under
 * message id 0x04 of the Test class.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandTestGetChannelMap : CommandWithByteArrayResponse
    {
        #region NET

        public CommandTestGetChannelMap()
            : base(ClassEnum.Test, 0x04, null)
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
        }

        public byte[] RSSIMap { get; private set; }

        /// <summary>
        /// Byte 4 gives the length and the data starts at byte 5. The result goes into RSSIMap, and
        /// ByteArrayResponse stays unset because this override replaces the base's.
        /// </summary>
        public override void SetResponse(IntPtr pMessage)
        {
            int length = Marshal.ReadByte(pMessage + 2 + 2);
            RSSIMap = new byte[length];
            Marshal.Copy(pMessage + 2 + 2 + 1, RSSIMap, 0, length);
        }
        #endregion
    }
}
