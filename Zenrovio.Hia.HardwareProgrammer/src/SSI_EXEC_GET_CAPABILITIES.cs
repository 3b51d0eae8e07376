/*
 * Slave command form of the capabilities bitmap. It zeroes five bytes of the general purpose
 * buffer and ORs in one bit per registered slave command, placed by that command's capability byte
 * and bit. Then it moves the read pointer to the bitmap.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_GET_CAPABILITIES : SlaveCommandBase
    {
        private const int RESPONSE_SIZE_IN_BYTES = 5;

        public SSI_EXEC_GET_CAPABILITIES()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Zeroing first is needed because the loop only ORs bits in; without it, bits left
            // from an earlier response would remain.
            System.Array.Clear(vInst.SSIControlStructure.Buffer, (int)vInst.SSIControlStructure.GeneralPurposeBuffer_Offset, RESPONSE_SIZE_IN_BYTES);

            foreach (KeyValuePair<int, ISlaveCommand> slaveCommandKeyValuePair in vInst.SlaveCommandProcessor.CommandList())
            {
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + (byte)slaveCommandKeyValuePair.Value.GetCapabilitiesByte()] |= (byte)(1 << slaveCommandKeyValuePair.Value.GetBitWithinTheByte());
            }

            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }
}
