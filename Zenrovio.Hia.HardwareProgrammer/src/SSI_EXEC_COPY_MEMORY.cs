/*
 * Forwards a copy memory request to the storage manager, with the busy bit set while it runs. Roxo
 * and Tatra 1 to 4 instruments pass only the command's third byte. Tatra 5 and Faraday instruments
 * first unpack the source, destination, length and both memory types from the general purpose
 * buffer. Any other application ID throws.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_COPY_MEMORY : SlaveCommandBase
    {
        public SSI_EXEC_COPY_MEMORY()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.SetBusy_Bit();
            if (ApplicationID.IsRoxoAppID(vInst.AppID) || ApplicationID.IsTatra1AppID(vInst.AppID) || ApplicationID.IsTatra2AppID(vInst.AppID) || ApplicationID.IsTatra3AppID(vInst.AppID) || ApplicationID.IsTatra4AppID(vInst.AppID)) // Check App IDs Roxo/Tatra to Parse the Copy Memory command
            {
                vInst.StorageManager.ProcessCommand(command[2],null);
            }
            else if (ApplicationID.IsTatra5AppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID)) // Check App IDs Tatra 5/Faraday to Parse the Copy Memory command
            {
                // Buffer layout: three bytes each of source, destination and length, high byte
                // first, then one byte each for the source and destination memory types, eleven
                // bytes in all. For example, length bytes 00 01 00 give 256.
                int[] parameters = new int[5];

                int bufferOffset = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;

                int srcAddr = (vInst.SSIControlStructure.Buffer[bufferOffset] << 16) +
                              (vInst.SSIControlStructure.Buffer[bufferOffset + 1] << 8) +
                              vInst.SSIControlStructure.Buffer[bufferOffset + 2];
                int destAddr = (vInst.SSIControlStructure.Buffer[bufferOffset + 3] << 16) +
                               (vInst.SSIControlStructure.Buffer[bufferOffset + 4] << 8) +
                               vInst.SSIControlStructure.Buffer[bufferOffset + 5];
                int length = (vInst.SSIControlStructure.Buffer[bufferOffset + 6] << 16) +
                             (vInst.SSIControlStructure.Buffer[bufferOffset + 7] << 8) +
                             vInst.SSIControlStructure.Buffer[bufferOffset + 8];
                int srcMemoryType = vInst.SSIControlStructure.Buffer[bufferOffset + 9];
                int dstMemoryType = vInst.SSIControlStructure.Buffer[bufferOffset + 10];

                // The order is source, destination, length, source type, destination type.
                // ProcessCommand receives only the array, so position is all that tells these
                // values apart.
                parameters[0] = srcAddr;
                parameters[1] = destAddr;
                parameters[2] = length;
                parameters[3] = srcMemoryType;
                parameters[4] = dstMemoryType;

                vInst.StorageManager.ProcessCommand(command[2],parameters);
            }
            else
            {
                // The busy bit was already set above, and this throw skips the clear below, so the
                // bit stays set.
                throw new Exception("Slave Command ID not supported -> " + command[2].ToString(CultureInfo.InvariantCulture) + " for App ID -> " + vInst.AppID.ToString(CultureInfo.InvariantCulture));
            }
            vInst.StatusRegister.ClearBusy_Bit();
        }
    }
}
