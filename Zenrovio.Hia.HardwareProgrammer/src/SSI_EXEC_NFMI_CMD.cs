/*
 * Dispatches on a sub-command byte read at Target_Mem_Offset. Sub-command 0 writes the reply bytes
 * 0x00 and 0x04 into the general purpose buffer and points the read pointer at them. Sub-command
 * 10 sets or clears the NFMI enabled bit from the byte at Tranfer_Length_High_Offset, where zero
 * clears it. Any other value throws.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_NFMI_CMD : SlaveCommandBase
    {
        private const int NFMI_GET_CAPABILITIES_SUB_COMMAND_ID = 0;
        private const int NFMI_ENABLE_WIRELESS = 10;

        public SSI_EXEC_NFMI_CMD()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            switch(command[vInst.SSIControlStructure.Target_Mem_Offset])
            {
                case NFMI_GET_CAPABILITIES_SUB_COMMAND_ID:
                    vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = 0x00;
                    vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 0x04;
                    vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
                    break;

                case NFMI_ENABLE_WIRELESS:
                    if (command[vInst.SSIControlStructure.Tranfer_Length_High_Offset] == 0)
                    {
                        vInst.StatusRegister.ClearNFMI_Enabled_Bit();
                    }
                    else
                    {
                        vInst.StatusRegister.SetNFMI_Enabled_Bit();
                    }
                    break;
                default:
                    // The message does not include the sub-command value. When the call comes
                    // through ExecuteCommand, this exception arrives wrapped as the inner
                    // exception.
                    throw new System.Exception("Unsupported NFMI sub-command");
            }
        }
    }
}
