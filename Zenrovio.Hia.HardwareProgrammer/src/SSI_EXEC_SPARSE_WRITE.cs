/*
 * Writes scattered single bytes from the general purpose buffer to addresses chosen by a bitmap.
 * The buffer holds a count of bitmap bytes, then the bitmap, then the values. Each set bit, in
 * BitArray order (lowest bit of the first byte first), gives the offset from Target_Addr for the
 * next value. The number of values is Tranfer_Length minus the bitmap bytes and their count byte.
 */
using System;
using System.Collections;

namespace Zenrovio.Hia.HardwareProgrammer
{

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_SPARSE_WRITE : SlaveCommandBase
    {

        public SSI_EXEC_SPARSE_WRITE()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            int targetAddress = vInst.SSIControlStructure.Target_Addr;
            int numIndexes = vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset];
            int valuesIndex = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1 + numIndexes;
            int numValues = vInst.SSIControlStructure.Tranfer_Length - (numIndexes + 1);
            int valuesIteration = 0;

            byte[] bytes = new byte[numIndexes];
            Array.Copy(vInst.SSIControlStructure.Buffer, vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1, bytes, 0, numIndexes);
            BitArray indexes = new BitArray(bytes);

            // For example, bitmap 0x05 with two values and a Tranfer_Length of 4 writes the first
            // value to Target_Addr and the second to Target_Addr + 2.
            while (numValues > 0)
            {

                while(indexes.Get(valuesIteration) == false)
                {
                    valuesIteration++;
                }
                
                vInst.StorageManager.Write(targetAddress + valuesIteration, 1, vInst.SSIControlStructure.Target_Mem, valuesIndex, vInst.SSIControlStructure.Buffer);

                valuesIteration++;
                valuesIndex++;
                numValues--;
            }
       }
    }
}
