/*
 * Handles the stop-tone-sequence command by clearing the status register's busy bit. No reply data
 * is written and the read pointer is left alone.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x12 - SSI_CMD_STOP_TONE_SEQ
    /// </summary>
    #region SSI_CMD_STOP_TONE_SEQ
    public class SSI_CMD_STOP_TONE_SEQ : CommandBase
    {
        public SSI_CMD_STOP_TONE_SEQ() : base()
        {

        }

        public SSI_CMD_STOP_TONE_SEQ(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.ClearBusy_Bit();
        }
    }
    #endregion
}
