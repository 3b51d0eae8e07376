using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The get manufacturing test operational values command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class GetMfgTestOperationalValuesCommand
    {
        private const string CommandUnknown = "The get manufacturing test operational values command of the USB wireless programmer is not known to this build";

        public byte[] GetMfgTestOperationalValues(USBProgrammer Programmer, MFG_TESTOPERATIONAL OperationalValueCode)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
