/*
 * Mutes or unmutes output from one command byte, read at DSPInterruptVector_Offset for Roxo and at
 * Target_Mem_Offset otherwise. The sense is inverted: zero sets the muted bit, and nonzero clears
 * it.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_ENABLE_OUTPUT : SlaveCommandBase
    {
        public SSI_EXEC_ENABLE_OUTPUT()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            byte appEnableBlockValue = 0;

            if (ApplicationID.IsRoxoAppID(vInst.AppID))
            {
                appEnableBlockValue = (byte)command[vInst.SSIControlStructure.DSPInterruptVector_Offset];
            }
            else
            {
                appEnableBlockValue = (byte)command[vInst.SSIControlStructure.Target_Mem_Offset];
            }

            if (appEnableBlockValue == 0)
            {
                vInst.StatusRegister.SetMuted_Bit();
            }
            else
            {
                vInst.StatusRegister.ClearMuted_Bit();
            }
        } 
    }
}
