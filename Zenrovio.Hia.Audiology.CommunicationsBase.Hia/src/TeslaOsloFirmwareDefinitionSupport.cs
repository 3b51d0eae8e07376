using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Handles memory blocks that use the std head/body format.
    /// </summary>
	public class TeslaOsloFirmwareDefinitionSupport : TeslaNapaFirmwareDefinitionSupport
    {
        /// <summary>
        /// Generates list of IndicatorMemoryBlocks
        /// </summary>
        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks 
        {
            // Yields all the base indicator blocks first, then adds the ANC battery life block at
            // the end.
            get
            {             
                foreach (MemoryTypeID mem in base.IndicatorMemoryBlocks)
                {
                    yield return mem;
                }
                yield return MemoryTypeID.AncBatteryLifeBlock_ABCD_EF;
            }
        }

        /// <summary>
        /// Creates/modifies the map of content types for this platform.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // Adds the ANC battery life content to the base mapping and leaves every other entry
            // as the base set it.
            MemoryTypeID[][] map = base.CreateContentTypeMapping();
            // This uses the same block that IndicatorMemoryBlocks adds, so reading this content
            // and reading the indicators cover the same memory.
            map[(int)InstrumentContentIdentifiers.AncBatteryLifeData] = new[] { MemoryTypeID.AncBatteryLifeBlock_ABCD_EF };
            return map;
        }
    }
}
