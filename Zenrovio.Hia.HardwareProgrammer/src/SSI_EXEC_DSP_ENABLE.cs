/*
 * Sets or clears the running bit from one byte of the command. Roxo instruments read that byte at
 * DSPInterruptVector_Offset and the others at Target_Mem_Offset. Zero clears the bit, and any
 * nonzero value sets it.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_DSP_ENABLE : SlaveCommandBase
    {
        public SSI_EXEC_DSP_ENABLE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            byte enableBlockVal = 0;

            if (ApplicationID.IsRoxoAppID(vInst.AppID))
            {
                enableBlockVal = (byte)command[vInst.SSIControlStructure.DSPInterruptVector_Offset];
            }
            else
            {
                enableBlockVal = (byte)command[vInst.SSIControlStructure.Target_Mem_Offset];
            }

            if (enableBlockVal == 0)
            {
                vInst.StatusRegister.ClearRunningBit();
            }
            else
            {
                vInst.StatusRegister.SetRunningBit();
            }
        }
    }
}
