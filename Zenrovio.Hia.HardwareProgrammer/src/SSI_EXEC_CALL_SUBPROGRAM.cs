/*
 * Reads a 16-bit subprogram address, high byte first, from the first two bytes of the general
 * purpose buffer. It passes that address, together with the command's third byte, to
 * StorageManager.ProcessCommand, and the busy bit is set around the call.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_CALL_SUBPROGRAM : SlaveCommandBase
    {
        public SSI_EXEC_CALL_SUBPROGRAM()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int[] parameter = new int[1];

            vInst.StatusRegister.SetBusy_Bit();
            // For example, bytes 0x01 and 0x2C give address 300.
            int subProgramAdress = (vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] << 8) + vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1];
            parameter[0] = subProgramAdress;
            vInst.StorageManager.ProcessCommand(command[2], parameter);
            // If ProcessCommand throws, this line is skipped and the busy bit stays set.
            vInst.StatusRegister.ClearBusy_Bit();
        }
    }
}
