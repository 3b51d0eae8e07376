using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    #region SSI_CMD_NOP

    /// <summary>
    /// 0x00 - SSI_CMD_NOP
    /// </summary>
    #region _SSI_CMD_NOP
    // Single word command - writes nothing back

    public class SSI_CMD_NOP : CommandBase
    {
        public SSI_CMD_NOP() : base()
        {

        }

        public SSI_CMD_NOP(int commandID)
            : base(commandID)
        {

        }

        /// <summary>
        /// Accepts the command and changes no instrument state.
        /// </summary>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Don't do anything...
        }
    }
    #endregion
    #endregion
}
