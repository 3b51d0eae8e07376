using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x10 - SSI_CMD_MANUAL_EXECUTE
    /// </summary>
    /// <remarks>
    ///	SRC  |  CMD  | PARAM | return
    /// |0x10|   1   |0x01   | |
    /// |0x08|   1   |       | |SpecID|HwVersion|FirmwareID|FittingVersion|
    /// |0x10|   1   |0x00   | |
    /// 
    /// e.g. 0000:    0C 10 10 00 08 01 00 02 0E 04 00 //code=10, switch to manual execution => success
    /// 0000:    0C 08 01 00 08 01 00 02 0E 04 00 // Spec ID = 8 (Everio + Winkie HW), Spec Version 1, FW ID = 2
    /// 0000:    0C 10 10 00 08 02 00 02 0E 04 00 // fail write - no space
    /// 0000:    0C 10 10 00 08 01 00 01 0E 04 00
    /// 0000:    0C 08 01 00 08 01 00 01 0E 04 00 // Spec ID = 8 (Everio + Winkie HW), Spec Version 1, FW ID = 1
    /// </remarks>
    #region SSI_CMD_MANUAL_EXECUTE

    public class SSI_CMD_MANUAL_EXECUTE : CommandBase
    {
        public SSI_CMD_MANUAL_EXECUTE() : base()
        {

        }

        public SSI_CMD_MANUAL_EXECUTE(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Only the auto-execute bit is cleared; any PARAM byte in the command is ignored.
            vInst.StatusRegister.ClearAutoExec_Bit();
        }
    }
    #endregion
}
