/*
 * Asks the storage manager to copy one memory block to another, with both blocks given in one
 * command byte. That byte is read at Target_Mem_Offset for Tatra and Faraday and at
 * DSPInterruptVector_Offset otherwise.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_RW_BLOCK : SlaveCommandBase
    {
        public SSI_EXEC_RW_BLOCK()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            byte parameters = 0;  

            if (ApplicationID.IsTatraAppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
            {
                parameters = (byte)command[vInst.SSIControlStructure.Target_Mem_Offset];
            }
            else
            {
                parameters = (byte)command[vInst.SSIControlStructure.DSPInterruptVector_Offset];
            }
  
            // read the parameters
            int from = parameters >> 7;	
            // The top bit is the source and the low seven bits are the destination. For example,
            // 0x83 gives from 1 and to 3, and 0x05 gives from 0 and to 5.
            int to = parameters & 0x7f;	

            vInst.StorageManager.CopyMemoryBlock(from, to);
        }
    }
}
