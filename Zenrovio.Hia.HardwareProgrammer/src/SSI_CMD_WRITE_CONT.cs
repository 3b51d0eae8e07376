/*
 * This class adds no Execute override, so running it falls through to CommandBase.Execute, which
 * throws the unsupported-command exception carrying this instance's command ID.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    #region SSI_CMD_WRITE_CONT

    /// <summary>
    /// 0x06 & 0x86 - SSI_CMD_DWND_ERASE_CONT
    /// </summary>
    #region _SSI_CMD_DWND_ERASE_CONT

    public class SSI_CMD_WRITE_CONT : CommandBase
    {
        public SSI_CMD_WRITE_CONT() : base()
        {

        }

        public SSI_CMD_WRITE_CONT(int commandID)
            : base(commandID)
        {

        }
    }
    #endregion
    #endregion
}
