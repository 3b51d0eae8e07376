/*
 * Ends a PHY test. It sends no payload and reads back a single 16-bit value.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandTestPhyEnd : CommandWithResponse<CommandTestPhyEnd.Response>
    {
        #region NET

        public CommandTestPhyEnd()
            : base(ClassEnum.Test, 0x02, null)
        {
        }

        /// <summary>
        /// Counter is read from bytes 4 and 5 of the reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public ushort Counter;
        }

        #endregion
    }
}
