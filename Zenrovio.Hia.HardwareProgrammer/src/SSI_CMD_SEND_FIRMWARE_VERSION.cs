using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    #region SSI_CMD_SEND_FIRMWARE_VERSION
    /// <summary>
    /// 0x07 - SSI_CMD_SEND_FIRMWARE_VERSION_EXTENDED
    /// </summary>
    #region _SSI_CMD_SEND_FIRMWARE_VERSION_EXTENDED

    public class SSI_CMD_SEND_FIRMWARE_VERSION : CommandBase
    {
        public SSI_CMD_SEND_FIRMWARE_VERSION() : base()
        {

        }

        public SSI_CMD_SEND_FIRMWARE_VERSION(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Byte  Instrument or Patient Application
            //   0   Fit Aid Major Version
            //   1   Fit Aid Minor Version
            //   2   Fit Aid Revision Version
            //   3   Fit Aid Build Version
            //   4   Rsvd
            //   5   Rsvd

            // Currently always returning instrument (at bytes 0-5) for FitAid version information.
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.FirmwareVersion.Major;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (Byte)vInst.FirmwareVersion.Minor;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = (Byte)vInst.FirmwareVersion.Revision;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = (Byte)vInst.FirmwareVersion.Build;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 4] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 5] = 0;
            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }
    #endregion
    #endregion
}
