/*
 * Sets and then immediately clears the busy bit, so the instrument always ends with busy clear,
 * whatever its state before.
 */
namespace Zenrovio.Hia.HardwareProgrammer 
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_START_TONE_SEQ : SlaveCommandBase
    {
        public SSI_EXEC_START_TONE_SEQ()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.SetBusy_Bit();
            vInst.StatusRegister.ClearBusy_Bit();            
        }
    }
}
