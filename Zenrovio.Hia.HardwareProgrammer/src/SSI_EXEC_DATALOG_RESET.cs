/*
 * Hands the command's third byte to StorageManager.ProcessCommand with no parameters; the storage
 * manager does all the work.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_DATALOG_RESET : SlaveCommandBase
    {
        public SSI_EXEC_DATALOG_RESET()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StorageManager.ProcessCommand(command[2],null);          
        }
    }
}
