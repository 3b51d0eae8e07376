using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The set LED operational mode command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class LEDModeCommand
    {
        private const string CommandUnknown = "The set LED operational mode command of the USB wireless programmer is not known to this build";

        public void SetLEDOperationalMode(USBProgrammer Programmer, LED_OPERATIONAL_MODE Mode)
        {
            throw new NotSupportedException(CommandUnknown);
        }
    }
}
