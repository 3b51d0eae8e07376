/*
 * Handles the stop-sine command by clearing the busy bit in the status register. SSI_CMD_STOP_TONE
 * inherits this behaviour unchanged.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    public class SSI_CMD_STOP_SINE : CommandBase
    {
        public SSI_CMD_STOP_SINE() : base()
        {

        }

        public SSI_CMD_STOP_SINE(int commandID)
            : base(commandID)
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.ClearBusy_Bit();
        }
    }
}
