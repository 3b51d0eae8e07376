/*
 * Slave command whose Execute does nothing, so it completes without touching the instrument,
 * unlike the commands that keep the throwing base Execute.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_NOP : SlaveCommandBase
    {
        public SSI_EXEC_NOP()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
        }
    }
}
