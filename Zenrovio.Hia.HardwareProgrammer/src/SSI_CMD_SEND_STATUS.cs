/*
 * Answers the status command by copying the status register bytes into the control buffer at the
 * status offset. It then points the read pointer there.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x04 - SSI_CMD_SEND_STATUS
    /// </summary>
    #region _SSI_CMD_SEND_STATUS
    public class SSI_CMD_SEND_STATUS : CommandBase
    {
        public SSI_CMD_SEND_STATUS() : base()
        {

        }

        public SSI_CMD_SEND_STATUS(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // The copy length comes from StatusRegsiterLength, so the array from GetStatusRegister
            // must hold at least that many bytes or Array.Copy throws.
            System.Array.Copy(vInst.StatusRegister.GetStatusRegister(), 0, vInst.SSIControlStructure.Buffer, vInst.SSIControlStructure.Status_Byte0_Offset, vInst.StatusRegister.StatusRegsiterLength);
            vInst.ReadPointer = vInst.SSIControlStructure.Status_Byte0_Offset;
        }
    }
    #endregion
}
