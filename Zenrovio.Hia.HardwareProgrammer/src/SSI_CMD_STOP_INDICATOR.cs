/*
 * Handles the stop-indicator command by inheriting SSI_CMD_STOP_TONE_SEQ unchanged, so it also
 * clears the status register's busy bit.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x13 - SSI_CMD_STOP_INDICATOR
    /// </summary>
    #region _SSI_CMD_STOP_INDICATOR

    public class SSI_CMD_STOP_INDICATOR : SSI_CMD_STOP_TONE_SEQ
    {
        public SSI_CMD_STOP_INDICATOR() : base()
        {

        }

        public SSI_CMD_STOP_INDICATOR(int commandID)
            : base(commandID)
        {

        }
    }
    #endregion
}
