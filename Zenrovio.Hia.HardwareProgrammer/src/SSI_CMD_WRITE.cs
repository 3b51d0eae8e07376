using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x01 & 0x81 - SSI_CMD_READ_WRITE_SETUP
    /// </summary>
    /// <remarks>
    /// WriteLength is determined by GlobFlags.Command[1] lsb which specifies (GlobFlags.Command[1] lsb + 1)*2
    /// bytes are valid in SSIRxBuffer. WriteLength may be even so that LSChkmsb MSChksum is first byte of next
    /// block or odd so that LSChkmsb and MSChksum are first and second bytes of next block respectively (this allows
    /// block to fit exactly in buffer if it so desires).
    /// </remarks>
    #region _SSI_CMD_WRITE
    public class SSI_CMD_WRITE : CommandBase
    {
        private const int WriteCmdDataOffset = 3;
        public SSI_CMD_WRITE() : base()
        {

        }

        public SSI_CMD_WRITE(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Transfer bytes into SSI RxBuffer

            Array.Copy(command, WriteCmdDataOffset, vInst.SSIControlStructure.Buffer, (command[1] << 8) + command[2], command.Length - WriteCmdDataOffset);

            // Turn on process command
            vInst.ProcessSlaveCommand = true;
        }
    }
    #endregion
}
