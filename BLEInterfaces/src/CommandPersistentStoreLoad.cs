/*
 * Loads the value stored under a 16-bit key. It sends the key and reads a reply that holds a
 * 16-bit result followed by a length-prefixed value.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandPersistentStoreLoad : BluegigaCommandBase
    {
        public byte[] Value { get; private set; }

        public CommandPersistentStoreLoad(ushort key)
            : base(ClassEnum.Flash, 0x04, new Payload(key))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public ushort _key;

            public Payload(ushort key)
            {
                _key = key;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }

        /// <summary>
        /// Byte 6, just past the header and the 2-byte result, gives the value length, and the
        /// value starts at byte 7. A length of 0 yields an empty array.
        /// </summary>
        public override void SetResponse(IntPtr pMessage)
        {
            int length = Marshal.ReadByte(pMessage + 2 + 2 + 2);
            Value = new byte[length];
            Marshal.Copy(pMessage + 2 + 2 + 2 + 1, Value, 0, length);
        }
    }
}
