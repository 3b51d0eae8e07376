/*
 * Overrides the toggling parent so that every application ID follows the command byte at
 * Target_Mem_Offset. Zero clears the fitting session bit and nonzero sets it, which the parent
 * does only for Tatra 3.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_SET_FITTING_SESSION : SSI_EXEC_ENABLE_FITTING_SESSION
    {
        public SSI_EXEC_SET_FITTING_SESSION()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (command[vInst.SSIControlStructure.Target_Mem_Offset] == 0)
            {
                vInst.StatusRegister.ClearFittingSession_Bit();
            }
            else
            {
                vInst.StatusRegister.SetFittingSession_Bit();
            }
        }
    }
}
