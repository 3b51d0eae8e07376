/*
 * Writes a list of address and value pairs from the control buffer into storage, one Write per
 * pair, with Tranfer_Length giving the number of pairs. The pair layout depends on the application
 * family. Tatra and Faraday pairs start Buffer_Addr_Offset bytes past the general purpose buffer.
 * Each has a four byte header of memory type and 24-bit address, followed by one word whose width
 * comes from the memory type. Other families use a packed two byte header and a two byte value,
 * starting at twice Buffer_Addr_Offset.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_SET_PARAMETERS : SlaveCommandBase
    {
        private const int RoxoDataLength = 2;
        private const int RoxoAddressValuePairSpecificationHeaderSize = 2;
        private const int TatraAddressValuePairSpecificationHeaderSize = 4;

        public SSI_EXEC_SET_PARAMETERS()
            : base()
        {

        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
    	{
    		int transferLength = vInst.SSIControlStructure.Tranfer_Length;
    		int bufferIndex;
    
			if( ApplicationID.IsTatraAppID (vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
			{
				bufferIndex = vInst.SSIControlStructure.Buffer_Addr_Offset + vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
				// For example, header 01 00 10 20 gives memory type 1 at address 0x1020. Type 1 is
				// 3 bytes per word, so the next pair starts 7 bytes later. A zero or negative
				// length writes nothing. An invalid memory type throws partway through, after
				// earlier pairs are already written.
				while(transferLength > 0)
				{
					int memoryType = vInst.SSIControlStructure.Buffer[bufferIndex];
					int targetAddress = (vInst.SSIControlStructure.Buffer[bufferIndex+1] << 16) + (vInst.SSIControlStructure.Buffer[bufferIndex+2] << 8) + vInst.SSIControlStructure.Buffer[bufferIndex + 3];

                    int numBytesPerWord= DetermineNumberOfBytesPerWord(memoryType);
	
					vInst.StorageManager.Write(targetAddress, numBytesPerWord, memoryType, bufferIndex + TatraAddressValuePairSpecificationHeaderSize, vInst.SSIControlStructure.Buffer);		
					bufferIndex += (TatraAddressValuePairSpecificationHeaderSize + numBytesPerWord);
					transferLength--;
				}	
			}
			else
			{
				// memory address value pair corresponds to 2 bytes[ Mem-2bits , Addr-14bits], 2 bytes[ Value ]. 
                // [ Value ] bytes regardless of the memory type being targeted is considered to be 2 bytes in case of Roxo(16-bit parameters)
				bufferIndex = vInst.SSIControlStructure.Buffer_Addr_Offset * 2;	
				while(transferLength > 0)
				{
					// The top two bits of the first header byte, held in value, fill the argument
					// that the Tatra branch uses for the memory type. The other six bits and the
					// next byte form a 14-bit address. For example, 0x81 0x23 gives 2 and address
					// 0x123.
					int value = vInst.SSIControlStructure.Buffer[bufferIndex] >> 6;
					int targetAddress = ((vInst.SSIControlStructure.Buffer[bufferIndex] & 0x3f) << 8) + vInst.SSIControlStructure.Buffer[bufferIndex+1];
					vInst.StorageManager.Write(targetAddress, RoxoDataLength, value, bufferIndex+2, vInst.SSIControlStructure.Buffer);		
					// Each pair takes 4 bytes: the 2-byte header plus the 2-byte value.
					bufferIndex += (RoxoAddressValuePairSpecificationHeaderSize + RoxoDataLength);					
					transferLength --;
				}
			}
    	}
    }
}
