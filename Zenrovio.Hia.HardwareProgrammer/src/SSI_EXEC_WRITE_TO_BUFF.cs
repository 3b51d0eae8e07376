/*
 * Works like SSI_EXEC_READ_TO_BUFF in the other direction, copying from the control buffer into
 * storage under the same rules. For Roxo, a length of 0 means 256 words, and the length and offset
 * are scaled by bytes per word. Other families offset into the general purpose buffer. The read
 * pointer is not moved.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_WRITE_TO_BUFF : SlaveCommandBase
    {
        public SSI_EXEC_WRITE_TO_BUFF()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int targetAddress = vInst.SSIControlStructure.Target_Addr;
            int targetMem = vInst.SSIControlStructure.Target_Mem;
            int transferLength = vInst.SSIControlStructure.Tranfer_Length;
            int bufferAddress = vInst.SSIControlStructure.Buffer_Addr_Offset;

            if (ApplicationID.IsRoxoAppID(vInst.AppID))
            {
                if (transferLength == 0)
                {
                    transferLength = 256;
                }

                transferLength = transferLength * ApplicationID.RoxoAppIDBytesPerWord(vInst.AppID);
                bufferAddress = bufferAddress * ApplicationID.RoxoAppIDBytesPerWord(vInst.AppID);
            }
            else
            {
                bufferAddress += vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            }

            vInst.StorageManager.Write(targetAddress, transferLength, targetMem, bufferAddress, vInst.SSIControlStructure.Buffer);
        }
    }
}
