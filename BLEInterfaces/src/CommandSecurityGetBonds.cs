/*
 * Asks for the bond count. It sends no payload and reads a single byte back at offset 4.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandSecurityGetBonds : CommandWithResponse<CommandSecurityGetBonds.Response>
    {
        #region NET

        public CommandSecurityGetBonds()
            : base(ClassEnum.SM, 0x05, null)
        {
        }

        /// <summary>
        /// One byte holding the number of bonded devices.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte numberOfBondedDevices;
        }
        #endregion
    }
}
