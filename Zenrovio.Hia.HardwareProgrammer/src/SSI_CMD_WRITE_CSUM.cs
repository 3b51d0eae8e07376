using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x82, SSI_CMD_WRITE_CSUM
    /// </summary>
    /// <remarks>
    ///	PktSeq expected to go from LSB to MSB corresponding to the order blocks of data come in.
    ///	Command Structure:
    ///	|APP_SRC|DATA_MSB|DATA_LSB|LEN_MSB|LEN_LSB|PkSeq|DATA 0-Data N|CKSUM|LCHKSUM|
    /// </remarks>
    #region _SSI_CMD_WRITE_CSUM
    public class SSI_CMD_WRITE_CSUM : CommandBase
    {
        private const int WriteCmdDataOffset = 7;
        public SSI_CMD_WRITE_CSUM() : base()
        {

        }

        public SSI_CMD_WRITE_CSUM(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Writes Len bytes to location Dest, Len may be even or odd causing split to next block

            Array.Copy(command, WriteCmdDataOffset, vInst.SSIControlStructure.Buffer, (command[1] << 8) + command[2], (command[3] << 8) + command[4]);

            // Do NOT clear StatusRegister - Not supported
            // Turn on process command
            vInst.ProcessSlaveCommand = true;
        }
    }
    #endregion
}
