/*
 * Execute returns at once, so the command is accepted but changes nothing, rather than reaching
 * the throwing base Execute.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_REFRESH_WIRELESS_INFO : SlaveCommandBase
    {

        public SSI_EXEC_REFRESH_WIRELESS_INFO()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            return;
        }
    }
}
