using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get HA connection statistics command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class HAConnectionStatsCommand
    {
        private const string CommandUnknown = "The get HA connection statistics command of the USB wireless programmer is not known to this build";

        public HAConnectionStats GetHAConnStats(USBProgrammer Programmer, UInt32 Address)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
