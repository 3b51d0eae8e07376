using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get memory statistics command. Its command ID and message layout are in no file, so it sends
    /// nothing to the programmer and fails instead of sending a guessed command.
    /// </summary>
    internal class MemoryStatisticsCommand
    {
        private const string CommandUnknown = "The get memory statistics command of the USB wireless programmer is not known to this build";

        public MemoryStatisticsResults GetMemoryStatistics(USBProgrammer Programmer, MEMORY_STATISTICS MemoryType)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
