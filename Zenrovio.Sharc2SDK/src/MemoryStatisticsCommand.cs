using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get memory statistics command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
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
