/*
 * Accepts the execute command without changing any instrument state.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x02 - SSI_CMD_EXECUTE
    /// </summary>
    #region _SSI_CMD_EXECUTE
    public class SSI_CMD_EXECUTE : CommandBase
    {
        public SSI_CMD_EXECUTE() : base()
        {

        }

        public SSI_CMD_EXECUTE(int commandID)
            : base(commandID)
        {

        }

        /// <summary>
        /// This empty override keeps the call from reaching CommandBase.Execute, which throws for
        /// unsupported IDs.
        /// </summary>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
        }
    }
    #endregion
}
