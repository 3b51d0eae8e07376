/*
 * Reads a block from storage, checksums it with the instrument's own checksum, and leaves the
 * result for the host to read. The address and memory type come from the SSI control structure,
 * and the length depends on the application family. The checksum goes into the first two bytes of
 * the general purpose buffer, high byte first, and the read pointer is moved there.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_BLOCK_CHECKSUM : SlaveCommandBase
    {
        public SSI_EXEC_BLOCK_CHECKSUM()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int targetAddress = (int)vInst.SSIControlStructure.Target_Addr;
            int targetMem = (int)vInst.SSIControlStructure.Target_Mem;
            int bufferLength = int.MinValue;

            // For Tatra and Faraday, the length is the transfer length in words times the word
            // width of the target memory. For example, 16 words of memory type 0 (3 bytes per
            // word) read 48 bytes. Other families multiply the buffer address offset by the Roxo
            // bytes per word.
            if (ApplicationID.IsTatraAppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
            {
                bufferLength = vInst.SSIControlStructure.Tranfer_Length * DetermineNumberOfBytesPerWord(targetMem);
            }
            else
            {
                bufferLength = vInst.SSIControlStructure.Buffer_Addr_Offset * ApplicationID.RoxoAppIDBytesPerWord(vInst.AppID);
            }

            byte[] calculateChecksumBuffer = new byte[bufferLength];

            vInst.StorageManager.Read(targetAddress, bufferLength, targetMem, 0, calculateChecksumBuffer);
            int checkSum = vInst.CalculateChecksum(calculateChecksumBuffer, 0, bufferLength);

            // Only the low 16 bits are stored. For example, a checksum of 0x1234 stores 0x12 and
            // then 0x34.
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = (byte)((checkSum >> 8) & 0xff);
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (byte)(checkSum & 0xff);

            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }
}
