/*
 * Answers the application ID command by putting the instrument's application ID into the first
 * byte of the general-purpose buffer. It zeroes the next three bytes and aims the read pointer
 * there.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x03 - SSI_CMD_SEND_APP_ID
    /// </summary>
    #region _SSI_CMD_SEND_APP_ID
    public class SSI_CMD_SEND_SSI_APP_ID : CommandBase
    {
        public SSI_CMD_SEND_SSI_APP_ID() : base()
        {

        }

        public SSI_CMD_SEND_SSI_APP_ID(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Returns 1 word of App Id
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.AppID;
            // Only the low byte of AppID is sent. Every ID listed in ApplicationID fits in one
            // byte (the largest is 227). The other three bytes are zero padding.
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = 0;

            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }
    #endregion
}
