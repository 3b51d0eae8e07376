/*
 * Restores the status register to its defaults and then resets the storage manager, in that order;
 * the command bytes are not read.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_RESET : SlaveCommandBase
    {
        public SSI_EXEC_RESET()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.InitializeStatusRegisterToDefaults();
            vInst.StorageManager.Reset();
        }
    }
}
