namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x01 - SSI_CMD_READ_SETUP
    /// </summary>
    /// <remarks>
    /// Command structure
    /// Command APP Source |ADDRESS_MSB| ADDRESS_LSB|
    ///       1B      3B         1B        1B
    /// </remarks>
    #region _SSI_CMD_READ_SETUP
    public class SSI_CMD_READ_SETUP : CommandBase
    {
        public SSI_CMD_READ_SETUP() : base()
        {

        }

        public SSI_CMD_READ_SETUP(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Bytes 1 and 2 form a big-endian address, e.g. 0x12, 0x34 gives 0x1234; the command
            // must be at least 3 bytes long.
            vInst.ReadPointer = (command[1] << 8) + command[2];
        }
    }
    #endregion
}
