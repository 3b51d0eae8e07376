/*
 * Only sets the busy bit. No tone data is read from the command, and nothing in this command
 * clears the bit.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_START_TONE : SlaveCommandBase
    {
        public SSI_EXEC_START_TONE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.SetBusy_Bit();
        }
    }
}
