/*
 * Deletes one bond by its 1-byte handle under message id 0x02 of the SM class. It reads back only
 * a 16-bit result.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandSecurityDeleteBond : CommandWithResponse<CommandSecurityDeleteBond.Response>
    {
        #region NET

        public CommandSecurityDeleteBond(byte bondHandle)
            : base(ClassEnum.SM, 0x02, new Payload(bondHandle))
        {
        }

        /// <summary>
        /// Packed to a single byte, so the message length is 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte handle;

            public Payload(byte handle)
            {
                this.handle = handle;
            }
        }

        /// <summary>
        /// Two bytes read from offset 4 of the reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }

        #endregion
    }
}
