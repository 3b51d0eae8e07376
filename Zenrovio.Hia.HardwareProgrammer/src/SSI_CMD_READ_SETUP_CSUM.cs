namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x81 - SSI_CMD_READ_SETUP_CSUM
    /// </summary>
    /// <remarks>
    ///  Command Structure
    ///  Command APP_Src |ADDRESS_MSB| ADDRESS_LSB|
    ///        1B      3B         1B        1B
    /// </remarks>
    #region _SSI_CMD_READ_SETUP_CSUM
    public class SSI_CMD_READ_SETUP_CSUM : CommandBase
    {
        public SSI_CMD_READ_SETUP_CSUM() : base()
        {

        }

        public SSI_CMD_READ_SETUP_CSUM(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Same big-endian address as the plain read setup, but it also flags that a checksum
            // is required.
            vInst.ReadPointer = (command[1] << 8) + command[2];
            vInst.ChecksumRequired = true;
        }
    }
    #endregion
}
