/*
 * Handles RF sub-commands chosen by the byte at Target_Mem_Offset; any other value throws.
 * Sub-command 7 reports capability in the first two general purpose buffer bytes and points the
 * read pointer there. Sub-command 8 switches RF on or off from the byte at
 * Tranfer_Length_High_Offset. Tatra 2 keeps the RF state in vInst.RF_Status, while Tatra 4, Tatra
 * 5 and Faraday keep it in the status register's RF enabled bit. Other application IDs change
 * nothing for either sub-command.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_RF_CMD : SlaveCommandBase
    {
        private const int RF_GET_CAPABILITIES_SUB_COMMAND_ID = 7;
        private const int RF_ENABLE_WIRELESS = 8;

        public SSI_EXEC_RF_CMD()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            switch (command[vInst.SSIControlStructure.Target_Mem_Offset])
            {
                case RF_GET_CAPABILITIES_SUB_COMMAND_ID:
                    if (ApplicationID.IsTatra2AppID(vInst.AppID))
                    {
                        // Tatra 2 reports its current RF state: 0x80 in the first byte when
                        // enabled, and 0x00 otherwise.
                        vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = vInst.RF_Status ? (byte)0x80 : (byte)0x00;
                        vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 0x00;
                        vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
                    }
                    else if (ApplicationID.IsTatra4AppID(vInst.AppID) || ApplicationID.IsTatra5AppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
                    {
                        // These families always report the fixed pair 0x00, 0x20, whatever their
                        // RF state.
                        vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = 0x00;
                        vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 0x20;
                        vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
                    }
                    // For other families nothing is written and the read pointer is not moved, so
                    // a following read returns whatever was there before.
                    break;

                case RF_ENABLE_WIRELESS:
                    // Zero turns RF off, and any nonzero value turns it on.
                    if (command[vInst.SSIControlStructure.Tranfer_Length_High_Offset] == 0)
                    {
                        if (ApplicationID.IsTatra2AppID(vInst.AppID))
                        {
                            vInst.RF_Status = false;
                        }
                        else if (ApplicationID.IsTatra4AppID(vInst.AppID) || ApplicationID.IsTatra5AppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
                        {
                            vInst.StatusRegister.ClearRF_Enabled_Bit();
                        }
                    }
                    else
                    {
                        if (ApplicationID.IsTatra2AppID(vInst.AppID))
                        {
                            vInst.RF_Status = true;
                        }
                        else if (ApplicationID.IsTatra4AppID(vInst.AppID) || ApplicationID.IsTatra5AppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
                        {
                            vInst.StatusRegister.SetRF_Enabled_Bit();
                        }
                    }
                    break;
                default:
                    throw new System.Exception("Unsupported RF sub-command");
            }
        }
    }
}
