using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The hardware version command. It sends nothing to the programmer and fails
    /// (NotSupportedException).
    /// </summary>
    internal class HwVersionCommand
    {
        private const string CommandUnknown = "The hardware version command of the USB wireless programmer is not known to this build";

        public string GetVersion(USBProgrammer Programmer)
        {
            throw new NotSupportedException(CommandUnknown);
        }

        public HWMinorRevision GetMinorVersion(USBProgrammer Programmer)
        {
            throw new NotSupportedException(CommandUnknown);
        }

        public void SetVersion(USBProgrammer Programmer, UInt32 MinorVersion)
        {
            throw new NotSupportedException(CommandUnknown);
        }

        /// <summary>
        /// Packs the SAW filter IDs, crystal ID and minor version into the hardware minor revision
        /// and sets that.
        /// </summary>
        public void SetVersion(USBProgrammer Programmer, byte SlotA_SAW_ID, byte SlotB_SAW_ID, byte Crystal_ID, UInt16 Version)
        {
            SetVersion(Programmer, new HWMinorRevision(SlotA_SAW_ID, SlotB_SAW_ID, Crystal_ID, Version).HW_Minor_Revision);
        }
    }
}
