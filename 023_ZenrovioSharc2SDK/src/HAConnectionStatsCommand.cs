using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get HA connection statistics command. Its command ID and message layout are in no file, so it sends
    /// nothing to the programmer and fails instead of sending a guessed command.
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
