/*
 * Fills the general purpose buffer with a counters block whose size depends on the application ID:
 * 38 bytes for TATRA2_APPLICATION_ID3 and 72 for any other ID. The bytes come from
 * RandomData.NextBytes, not from storage, and the read pointer is left unchanged.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_GET_WIRELESS_STATS : SlaveCommandBase
    {
        private const byte SSI_APP_ID_D1_WIRELESS_COUNTERS_BYTE_LENGTH = 72;
        private const byte SSI_APP_ID_D2_WIRELESS_COUNTERS_BYTE_LENGTH = 38;

        public SSI_EXEC_GET_WIRELESS_STATS()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            byte byteLength = vInst.AppID == ApplicationID.TATRA2_APPLICATION_ID3 ? 
                                            SSI_APP_ID_D2_WIRELESS_COUNTERS_BYTE_LENGTH : 
                                            SSI_APP_ID_D1_WIRELESS_COUNTERS_BYTE_LENGTH;
            
            byte[] retArray = new byte[byteLength];
            RandomData dummy = new RandomData();
            dummy.NextBytes(retArray);

            Array.Copy(retArray, 0, vInst.SSIControlStructure.Buffer, vInst.SSIControlStructure.GeneralPurposeBuffer_Offset, byteLength);
        }
    }
}
