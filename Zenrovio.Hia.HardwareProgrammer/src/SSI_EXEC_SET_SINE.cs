/*
 * Replaces the parent's toggle with a plain set of the busy bit; the sine generator active bit and
 * the command bytes are left untouched.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_SET_SINE : SSI_EXEC_TOGGLE_SINE
    {
        public SSI_EXEC_SET_SINE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.SetBusy_Bit();
        }
    }
}
