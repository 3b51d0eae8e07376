/*
 * Builds on the parent support type by filling three more content slots, Telehear, CMT and split
 * memory, with one Spro block each after the inherited mapping is built.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System.Collections.Generic;
    using Audiology.Communications;
    using Engineering.Firmware.Memory;

    internal class FaradayTulumFirmwareDefinitionSupport : FaradaySydneyFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            MemoryTypeID[][] contentMapping = base.CreateContentTypeMapping();

            contentMapping[(int)InstrumentContentIdentifiers.TelehearMemory] = new[] { MemoryTypeID.Spro_TelehearRwa };
            contentMapping[(int)InstrumentContentIdentifiers.CmtMemory]      = new[] { MemoryTypeID.Spro_CmtState };
            contentMapping[(int)InstrumentContentIdentifiers.SplitMemory]    = new[] { MemoryTypeID.Spro_SplitState };
            
            return contentMapping;
        }

        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                // This yields exactly the base sequence with nothing added, so the indicator
                // blocks match the parent's and still end with the AcouSense LED block.
                foreach (MemoryTypeID memoryType in base.IndicatorMemoryBlocks)
                {
                    yield return memoryType;
                }
            }
        }
    }
}
