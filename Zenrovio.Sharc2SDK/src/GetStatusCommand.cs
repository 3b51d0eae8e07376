using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get status command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class GetStatusCommand
    {
        private const string CommandUnknown = "The get status command of the USB wireless programmer is not known to this build";

        public Status GetStatus(USBProgrammer Programmer)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
