/*
 * Extends the inherited firmware definition by overwriting a few slots of the content type mapping
 * and appending blocks to the indicator list. CreateContentTypeMapping takes the jagged array the
 * base builds and replaces the entries at indexes 97, 99, 101 and 102, leaving every other slot as
 * the base set it. IndicatorMemoryBlocks lazily yields every inherited indicator block first, then
 * twelve more in a fixed order.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    internal class FaradayQuebecFirmwareDefinitionSupport : FaradayProvidenceFirmwareDefinitionSupport
    {
        /// <summary>
        /// Created ContentTypeMapping for Quebec Firmware
        /// </summary>
        /// <returns>An array that contains all of the memory block IDs that the instrument is able to program per CSE/Metas.</returns>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            MemoryTypeID[][] memoryTypeIDArray = base.CreateContentTypeMapping();
            // Each assignment replaces the whole slot rather than merging with the base entry. The
            // indexes must lie inside the array the base returns, or the write throws
            // IndexOutOfRangeException.
            memoryTypeIDArray[97] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0041_IncludedFeatures };
            memoryTypeIDArray[102] = new MemoryTypeID[2]
            {
        MemoryTypeID.MDA_SectionID_0121_0046_TeleCoil_Config_Status,
        MemoryTypeID.MDA_SectionID_0121_0047_TeleCoil_Parameters
            };
            memoryTypeIDArray[99] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0043_IndicatorConfig };
            memoryTypeIDArray[101] = new MemoryTypeID[1]
            { MemoryTypeID.MDA_SectionID_0121_0045_FeatureConfiguration };
            return memoryTypeIDArray;
        }

        /// <summary>
        /// Gets a collection of indicator memory blocks defined in firmware. 
        /// </summary>
        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                // Inherited blocks come first, so a subclass that filters
                // base.IndicatorMemoryBlocks sees these twelve IDs too.
                foreach (MemoryTypeID memory in base.IndicatorMemoryBlocks)
                {
                    yield return memory;
                }

                // Because the getter is an iterator, the whole sequence, including the base walk,
                // is rebuilt on every enumeration. Nothing removes duplicates, so an ID the base
                // already yields would appear twice.
                yield return MemoryTypeID.MDA_SectionID_0121_0033_LogicFaultConfiguration;
                yield return MemoryTypeID.MDA_SectionID_0121_0035_ReceiverElectricalFaultsConfiguration;
                yield return MemoryTypeID.MDA_SectionID_0009_0005_AuditoryLowProgramBatteryNotificationsScheme;
                yield return MemoryTypeID.MDA_SectionID_0009_0003_AuditoryLowProgramBatteryDefinition;
                yield return MemoryTypeID.MDA_SectionID_0009_0006_AuditoryLowAlertBatteryNotificationsScheme;
                yield return MemoryTypeID.MDA_SectionID_0009_0004_AuditoryLowAlertBatteryDefinition;
                yield return MemoryTypeID.MDA_SectionID_0000_0000_BleHearingAidPeer_SetData;
                yield return MemoryTypeID.MDA_SectionID_0009_0006_AuditoryLowMainBatteryNotificationsScheme;
                yield return MemoryTypeID.MDA_SectionID_0009_0006_AuditoryLowMainBatteryDefinition;
                yield return MemoryTypeID.MDA_SectionID_0121_005A_FwCriticalFaultConfiguration;
                yield return MemoryTypeID.MDA_SectionID_0121_0062_AuditoryFittingReminderConfiguration;
                yield return MemoryTypeID.MDA_SectionID_0121_0061_VisibleFittingReminderConfiguration;
                yield break;
            }
        }
    }
}
