/*
 * Changes the fitting session bit. Tatra 3 instruments follow the command byte at
 * Target_Mem_Offset, where zero clears the bit and nonzero sets it. Every other instrument ignores
 * the command bytes and flips the bit from its current state.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_ENABLE_FITTING_SESSION : SlaveCommandBase
    {
        public SSI_EXEC_ENABLE_FITTING_SESSION()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (ApplicationID.IsTatra3AppID(vInst.AppID))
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
            else
            {
                // The bit is looked up by the name "FittingSession", so this string has to match
                // the status register's name for that bit.
                if (vInst.StatusRegister.IsStatusBitSet("FittingSession"))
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
}
