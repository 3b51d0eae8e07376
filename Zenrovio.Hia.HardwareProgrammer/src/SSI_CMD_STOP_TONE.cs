namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <remarks>
    /// This command is part of the OLD (pre-Tatra1/I3) SSI
    /// </remarks>
    public class SSI_CMD_STOP_TONE : SSI_CMD_STOP_SINE
    {
        /// <summary>
        /// Behaves exactly like SSI_CMD_STOP_SINE.
        /// </summary>
        public SSI_CMD_STOP_TONE() : base()
        {

        }

        public SSI_CMD_STOP_TONE(int commandID)
            : base(commandID)
        {

        }
    }
}
