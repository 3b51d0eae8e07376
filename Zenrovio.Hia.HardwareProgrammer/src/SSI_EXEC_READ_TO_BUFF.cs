/*
 * Copies data from storage into the SSI control buffer and points the read pointer at where it
 * landed. The address, memory type, length and buffer offset come from the control structure.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_READ_TO_BUFF : SlaveCommandBase
    {
        public SSI_EXEC_READ_TO_BUFF()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int targetAddress = vInst.SSIControlStructure.Target_Addr;
            int targetMem = vInst.SSIControlStructure.Target_Mem;
            int transferLength = vInst.SSIControlStructure.Tranfer_Length;
            int bufferAddress = vInst.SSIControlStructure.Buffer_Addr_Offset;

            // Roxo counts in words: a length of 0 means 256 words, and both the length and the
            // buffer offset are scaled to bytes. For example, if RoxoAppIDBytesPerWord returns 2,
            // a length of 0 reads 512 bytes. Other families keep the length as given and treat the
            // offset as relative to the general purpose buffer.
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

            vInst.StorageManager.Read(targetAddress, transferLength, targetMem, bufferAddress, vInst.SSIControlStructure.Buffer);
            vInst.ReadPointer = bufferAddress;
        } 
    }
}
