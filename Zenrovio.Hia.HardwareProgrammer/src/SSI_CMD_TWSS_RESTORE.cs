/*
 * This class has no Execute override, so dispatching it reaches CommandBase.Execute, which throws
 * an exception naming the command ID.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0xE3 - SSI_CMD_TWSS_RESTORE
    /// </summary>
    #region _SSI_CMD_TWSS_RESTORE
    public class SSI_CMD_TWSS_RESTORE : CommandBase
    {
        public SSI_CMD_TWSS_RESTORE() : base()
        {

        }

        public SSI_CMD_TWSS_RESTORE(int commandID)
            : base(commandID)
        {

        }
    }
    #endregion
}
