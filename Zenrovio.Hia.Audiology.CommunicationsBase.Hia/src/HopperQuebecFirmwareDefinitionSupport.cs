/*
 * Extends the Providence support type with mappings for AirPhone content and two extra indicator
 * blocks. Five content slots are set after the base map is built: left status, right status, the
 * sleep detectors, the conflict resolver and the connection monitor.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System.Collections.Generic;
    using Audiology.Communications;
    using Engineering.Firmware.Memory;

    internal class HopperQuebecFirmwareDefinitionSupport : FaradayProvidenceFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            MemoryTypeID[][] contentMapping = base.CreateContentTypeMapping();

            // The left and right slots each pair that side's pendant status block with its patient
            // service block.
            contentMapping[(int)InstrumentContentIdentifiers.AirPhoneLeft]              = new[] { MemoryTypeID.Spro_StatusLeftTypePendant,     MemoryTypeID.Spro_PatientServiceLeftBao };
            contentMapping[(int)InstrumentContentIdentifiers.AirPhoneRight]             = new[] { MemoryTypeID.Spro_StatusRightTypePendant,    MemoryTypeID.Spro_PatientServiceRightBao };
            // The sleep detector blocks for both sides share a single content slot.
            contentMapping[(int)InstrumentContentIdentifiers.AirPhoneSleepDetector]     = new[] { MemoryTypeID.Spro_AirPhoneLeftSleepDetector, MemoryTypeID.Spro_AirPhoneRightSleepDetector };
            contentMapping[(int)InstrumentContentIdentifiers.AirPhoneConflictResolver]  = new[] { MemoryTypeID.Spro_AirPhoneConflictResolver };
            contentMapping[(int)InstrumentContentIdentifiers.AirPhoneConnectionMonitor] = new[] { MemoryTypeID.Spro_AirPhoneConnectionMonitor };        
            
            return contentMapping;
        }

        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                foreach (MemoryTypeID memoryType in base.IndicatorMemoryBlocks)
                {
                    yield return memoryType;
                }

                // These are appended after all inherited blocks, right before left.
                yield return MemoryTypeID.Spro_ConnectionStatusRight;
                yield return MemoryTypeID.Spro_ConnectionStatusLeft;
            }
        }
    }
}
