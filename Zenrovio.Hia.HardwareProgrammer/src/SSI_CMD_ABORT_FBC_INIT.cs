namespace Zenrovio.Hia.HardwareProgrammer
{
    #region SSI_CMD_ABORT_FBC_INIT
    /// <summary>
    /// 0x11 - SSI_CMD_ABORT_CEDAR_CAL
    /// Idle Command: No-Operation, used only by TIP. Must be ignored by firmware but acknowledged immediately (no processing on server side).
    /// </summary>
    public class SSI_CMD_ABORT_FBC_INIT : CommandBase
    {
        public SSI_CMD_ABORT_FBC_INIT() : base()
        {

        }

        public SSI_CMD_ABORT_FBC_INIT(int commandID)
            : base(commandID)
        {

        }

        /// <summary>
        /// Accepted without doing anything, so the host's acknowledgement still succeeds.
        /// </summary>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
        }
    }
    #endregion
}
