/*
 * Builds a capabilities bitmap in the general purpose buffer. The five response bytes are zeroed,
 * then each registered slave command sets bit GetBitWithinTheByte of byte GetCapabilitiesByte.
 * Finally the read pointer is moved to the start of the bitmap, so the next read returns it.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
	public class SSI_CMD_GET_CAPABILITIES : CommandBase
	{
		private const int RESPONSE_SIZE_IN_BYTES = 5;

		public SSI_CMD_GET_CAPABILITIES()
            : base()
		{

		}

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            System.Array.Clear(vInst.SSIControlStructure.Buffer, (int)vInst.SSIControlStructure.GeneralPurposeBuffer_Offset, RESPONSE_SIZE_IN_BYTES);

            foreach (KeyValuePair<int, ISlaveCommand> slaveCommandKeyValuePair in vInst.SlaveCommandProcessor.CommandList())
            {
                // For example, byte 2 and bit 3 OR 0x08 into the third response byte. OR keeps the
                // bits that earlier commands set in the same byte.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + (byte)slaveCommandKeyValuePair.Value.GetCapabilitiesByte()] |= (byte)(1 << slaveCommandKeyValuePair.Value.GetBitWithinTheByte());
            }

            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
	}
}
