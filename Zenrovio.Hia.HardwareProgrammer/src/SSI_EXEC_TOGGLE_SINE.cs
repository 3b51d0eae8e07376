/*
 * Drives the sine generator active bit and the busy bit. Tatra 3 follows the command byte at
 * Target_Mem_Offset: zero clears both bits and nonzero sets both. Other families toggle: if the
 * bit named "SIN_GEN_Active" is set, both bits are cleared; otherwise only the active bit is set
 * and busy is left as it was.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_TOGGLE_SINE : SlaveCommandBase
    {
        public SSI_EXEC_TOGGLE_SINE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (ApplicationID.IsTatra3AppID(vInst.AppID))
            {
                if (command[vInst.SSIControlStructure.Target_Mem_Offset] == 0)
                {
                    vInst.StatusRegister.ClearSIN_GEN_Active_Bit();
                    vInst.StatusRegister.ClearBusy_Bit();
                }
                else
                {
                    vInst.StatusRegister.SetSIN_GEN_Active_Bit();
                    vInst.StatusRegister.SetBusy_Bit();
                }
            }
            else
            {
                if (vInst.StatusRegister.IsStatusBitSet("SIN_GEN_Active"))
                {
                    vInst.StatusRegister.ClearSIN_GEN_Active_Bit();
                    vInst.StatusRegister.ClearBusy_Bit();
                }
                else
                {
                    vInst.StatusRegister.SetSIN_GEN_Active_Bit();
                }
            }
        }
    }
}
