using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get maximum message size command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class GetMaxMsgSizeCommand
    {
        private const string CommandUnknown = "The get maximum message size command of the USB wireless programmer is not known to this build";

        public UInt32 GetMaxMsgSize(USBProgrammer Programmer)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
