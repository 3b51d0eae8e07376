using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Asks the dongle for its firmware version.
    /// </summary>
    public class CommandGetInfo : CommandWithResponse<CommandGetInfo.Response>
    {
        #region NET

        public CommandGetInfo()
            : base(ClassEnum.System, 0x08, null)
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            /// <summary>
            /// The four version parts come first; the reply goes on with the link layer and
            /// protocol versions and the hardware, which are not read.
            /// </summary>
            public ushort Major;
            public ushort Minor;
            public ushort Patch;
            public ushort Build;
        }

        #endregion
    }
}
