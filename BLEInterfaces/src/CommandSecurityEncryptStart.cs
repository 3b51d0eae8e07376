/*
 * Starts encryption on a connection and optionally asks for bonding. The 2-byte payload holds the
 * connection handle and a 0 or 1 flag. The reply is a connection byte followed by a 16-bit result.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandSecurityEncryptStart : CommandWithResponse<CommandSecurityEncryptStart.Response>
    {
        #region NET

        public CommandSecurityEncryptStart(byte connectionHandle, bool createBond)
            : base(ClassEnum.SM, 0x00, new Payload(connectionHandle, createBond))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte connectionHandle;
            /// <summary>
            /// Stored as a byte rather than bool because the marshaler writes a bool field as four
            /// bytes by default, which would make the payload 5 bytes.
            /// </summary>
            byte shouldCreateBonding;

            public Payload(byte connectionHandle, bool shouldCreateBonding)
            {
                this.connectionHandle = connectionHandle;
                this.shouldCreateBonding = (byte)(shouldCreateBonding ? 1 : 0);
            }
        }

        /// <summary>
        /// Three bytes read from offset 4: the connection byte, then the result.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            byte connectionHandle;
            ushort result;
        }

        #endregion
    }
}
