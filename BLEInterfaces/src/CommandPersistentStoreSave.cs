/*
 * Stores a byte array under a 16-bit key. The key is the fixed payload and the value is the
 * trailing, size-prefixed payload.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandPersistentStoreSave : CommandWithResponse<CommandPersistentStoreSave.Response>
    {
        /// <summary>
        /// Example: a 3-byte value gives a length of 2 + 3 + 1 = 6 and a transfer size of 10.
        /// </summary>
        public CommandPersistentStoreSave(ushort key, byte[] value)
            : base(ClassEnum.Flash, 0x03, new Payload(key), value)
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

        /// <summary>
        /// Reply holds only a 16-bit result.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }
    }
}
