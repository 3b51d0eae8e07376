/*
 * Sets the RF enabled bit when the command byte at Target_Mem_Offset is nonzero and clears it when
 * zero. This happens for every application ID, without the family checks in SSI_EXEC_RF_CMD.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_RF_ENABLE : SlaveCommandBase
    {
        public SSI_EXEC_RF_ENABLE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (command[vInst.SSIControlStructure.Target_Mem_Offset] == 0)
            {
                vInst.StatusRegister.ClearRF_Enabled_Bit();
            }
            else
            {
                vInst.StatusRegister.SetRF_Enabled_Bit();
            }
        }
    }
}
