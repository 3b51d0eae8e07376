/*
 * Builds on the Quebec definition by adding and replacing content type slots and by trimming the
 * indicator list. CreateContentTypeMapping starts from the Quebec array, which already holds
 * Quebec's changes. It then writes slots 103 to 111 plus 63 and 64, replacing whatever those slots
 * held. IndicatorMemoryBlocks walks the inherited sequence and drops the five IDs that
 * ShouldRemoveIndicatorBlocks matches. Finally it appends BleHearingAidPeer_SetData.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    internal class FaradayRomeFirmwareDefinitionSupport : FaradayQuebecFirmwareDefinitionSupport
    {
        /// <summary>
        /// Created ContentTypeMapping for Rome Firmware
        /// </summary>
        /// <returns>An array that contains all of the memory block IDs that the instrument is able to program per CSE/Metas.</returns>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The base call runs the Quebec mapping, which in turn runs its own base. Later writes
            // win, so any index assigned here overrides the value Quebec or its base stored there.
            MemoryTypeID[][] memoryTypeIDArray = base.CreateContentTypeMapping();
            memoryTypeIDArray[103] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_005F_WirelessSoundLinkConfiguration };
            memoryTypeIDArray[104] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_005B_DynamicPowerManagement };
            memoryTypeIDArray[105] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0060_RFConfiguration };
            memoryTypeIDArray[106] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0061_Reserved1 };
            // Slot 107 holds 17 IDs: sixteen bank entries covering four data kinds across banks 1
            // to 4, followed by the complete flag as the last element.
            memoryTypeIDArray[107] = new MemoryTypeID[17]
            { MemoryTypeID.MDA_SectionID_0121_0066_Data_Bank_1_AverageDynamicRximLevel, MemoryTypeID.MDA_SectionID_0121_0066_Data_Bank_2_AverageDynamicRximLevel, MemoryTypeID.MDA_SectionID_0121_0066_Data_Bank_3_AverageDynamicRximLevel, MemoryTypeID.MDA_SectionID_0121_0066_Data_Bank_4_AverageDynamicRximLevel, MemoryTypeID.MDA_SectionID_0121_0054_Data_Bank_1_DynamicPowerManagement, MemoryTypeID.MDA_SectionID_0121_0054_Data_Bank_2_DynamicPowerManagement, MemoryTypeID.MDA_SectionID_0121_0054_Data_Bank_3_DynamicPowerManagement, MemoryTypeID.MDA_SectionID_0121_0054_Data_Bank_4_DynamicPowerManagement, MemoryTypeID.MDA_SectionID_0121_0057_Data_Bank_1_IndicatorLogging, MemoryTypeID.MDA_SectionID_0121_0057_Data_Bank_2_IndicatorLogging, MemoryTypeID.MDA_SectionID_0121_0057_Data_Bank_3_IndicatorLogging, MemoryTypeID.MDA_SectionID_0121_0057_Data_Bank_4_IndicatorLogging, MemoryTypeID.MDA_SectionID_0121_0059_Data_Bank_1_SignalLogging, MemoryTypeID.MDA_SectionID_0121_0059_Data_Bank_2_SignalLogging, MemoryTypeID.MDA_SectionID_0121_0059_Data_Bank_4_SignalLogging, MemoryTypeID.MDA_SectionID_0121_0059_Data_Bank_3_SignalLogging, MemoryTypeID.MDA_SectionID_FFFF_Complete_Flag_FF };
            memoryTypeIDArray[108] = new MemoryTypeID[2]
            { MemoryTypeID.MDA_SectionID_0121_0049_SoundLinkUnpairConfig, MemoryTypeID.MDA_SectionID_0121_004A_QiWControlFlag };
            memoryTypeIDArray[109] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0052_DataLogging };
            // Slots 63 and 64 pair the internal and external master channel info GetData blocks
            // with the fitting reminder GetData blocks. These are the same two blocks the Quebec
            // programming service chooses between by link address mode.
            memoryTypeIDArray[63] = new MemoryTypeID[2]
            { MemoryTypeID.MDA_SectionID_CB0E_MasterChannelInfo_Internal_GetData, MemoryTypeID.MDA_SectionID_CB0E_AuditoryFittingReminder_GetData };
            memoryTypeIDArray[64] = new MemoryTypeID[2]
            { MemoryTypeID.MDA_SectionID_CB0E_MasterChannelInfo_External_GetData, MemoryTypeID.MDA_SectionID_CB0E_VisibleFittingReminder_GetData };
            memoryTypeIDArray[110] = new MemoryTypeID[2]
            { MemoryTypeID.MDA_SectionID_0121_0069_ReminderDialog, MemoryTypeID.MDA_SectionID_0121_006A_FittingReminderDialog };
            memoryTypeIDArray[111] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_006E_AutophoneStreamThreshold };
            return memoryTypeIDArray;
        }

        /// <summary>
        /// Gets a collection of indicator memory blocks defined in firmware. 
        /// </summary>
        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                // Items that do not match pass through in their inherited order.
                foreach (MemoryTypeID memory in base.IndicatorMemoryBlocks)
                {
                    if (ShouldRemoveIndicatorBlocks(memory))
                    {
                        continue;
                    }
                    yield return memory;
                }

                // Appended after every inherited item that survives the filter.
                // ShouldRemoveIndicatorBlocks is never applied to this appended ID.
                yield return MemoryTypeID.MDA_SectionID_0000_0000_BleHearingAidPeer_SetData;

                yield break;
            }
        }

        /// <summary>
        /// Matches by equality against five fixed IDs. Any other ID returns false and is kept.
        /// Listing an ID that the inherited sequence never yields has no effect.
        /// </summary>
        private bool ShouldRemoveIndicatorBlocks(MemoryTypeID memoryBlock)
        {
            return memoryBlock == MemoryTypeID.MDA_SectionID_0121_004F_ChargingTemperatureConfiguration
                || memoryBlock == MemoryTypeID.MDA_SectionID_0121_0064_BinauralQi
                || memoryBlock == MemoryTypeID.MDA_SectionID_0121_0066_BinauralQiTestModeConfiguration
                || memoryBlock == MemoryTypeID.MDA_SectionID_0121_0067_BinauralQiSoundLinkConfiguration
                || memoryBlock == MemoryTypeID.MDA_SectionID_0121_0065_BinauralQiStreamControl;
        }
    }
}
