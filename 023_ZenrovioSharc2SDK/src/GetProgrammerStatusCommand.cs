using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get programmer operational status command. Its command ID and message layout are in no file, so it sends
    /// nothing to the programmer and fails instead of sending a guessed command.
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
