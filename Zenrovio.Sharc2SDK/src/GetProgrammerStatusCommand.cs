using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get programmer operational status command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class GetProgrammerStatusCommand
    {
        private const string CommandUnknown = "The get programmer operational status command of the USB wireless programmer is not known to this build";

        public byte GetProgrammerStatus(USBProgrammer Programmer)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
