/*
 * Handles the auto-execute command by setting the auto-execute bit in the instrument's status
 * register. It writes no reply data and leaves the read pointer unchanged.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x09 - SSI_CMD_AUTO_EXECUTE
    /// </summary>
    #region SSI_CMD_AUTO_EXECUTE

    public class SSI_CMD_AUTO_EXECUTE : CommandBase
    {
        public SSI_CMD_AUTO_EXECUTE() : base()
        {

        }

        public SSI_CMD_AUTO_EXECUTE(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.SetAutoExec_Bit();
        }
    }
    #endregion
}
