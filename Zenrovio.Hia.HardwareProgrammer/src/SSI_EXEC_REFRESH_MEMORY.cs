/*
 * Passes the command's second byte as the only parameter to StorageManager.ProcessCommand, keyed
 * by the command's third byte.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_REFRESH_MEMORY : SlaveCommandBase
    {
        public SSI_EXEC_REFRESH_MEMORY()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int[] parameters = { command[1] };
            vInst.StorageManager.ProcessCommand(command[2],parameters);
        }
    }
}
