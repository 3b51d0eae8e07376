/*
 * Answers the chip ID command by writing four fixed bytes (0, 1, 2, 0) to the start of the
 * general-purpose buffer. It then points the read pointer at them.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x08 - SSI_CMD_SEND_CHIP_ID
    /// </summary>
    #region SSI_CMD_SEND_CHIP_ID

    public class SSI_CMD_SEND_CHIP_ID : CommandBase
    {
        public SSI_CMD_SEND_CHIP_ID() : base()
        {

        }

        public SSI_CMD_SEND_CHIP_ID(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Byte  Data
            //   0   Metal Layer (ie: CHIP-REV)
            //   1   Litho Layer
            //   2   MFR
            //   3   Rsvd

            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 1;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = 2;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = 0;
            // The read pointer is set only after the buffer is filled, so the next read starts at
            // these four bytes instead of the previous location.
            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }
    #endregion
}
