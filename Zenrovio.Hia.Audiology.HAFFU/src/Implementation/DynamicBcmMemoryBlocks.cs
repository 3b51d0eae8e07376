/*
 * Builds the BCM table of paired EEPROM memory blocks, keyed by name, for the dynamic CM3 block
 * lookup this class inherits. Each entry ties the active CM3 image to two memory types, so callers
 * can get either the copy for the running image or the other copy.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
    public class DynamicBcmMemoryBlocks : DynamicCm3MemoryBlocks
    {
        public DynamicBcmMemoryBlocks(ActiveCM3 activeCm3) : base(activeCm3)
        {
        }

        protected override Dictionary<string, DynamicCm3MemoryBlock> CreateCm3MemoryBlocks(ActiveCM3 activeCm3)
        {
            // There are three entries: static section, wireless configuration and wireless
            // information. Each passes the image-1 type first and the image-2 type second, which
            // is the order DynamicCm3MemoryBlock expects.
            return new Dictionary<string, DynamicCm3MemoryBlock>
            {
                {
                    "BCM_EEPROM_StaticSection",
                    new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_StaticSection1, MemoryTypeID.EEPROM_StaticSection2)
                },
                {
                    "BCM_EEPROM_WirelessConfiguration",
                    new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_WirelessConfiguration1, MemoryTypeID.EEPROM_WirelessConfiguration2)
                },
                {
                    "BCM_EEPROM_WirelessInformation",
                    new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_WirelessInformation1, MemoryTypeID.EEPROM_WirelessInformation2)
                }
            };
        }
    }
}
