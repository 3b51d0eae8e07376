/*
 * Adds one more layer to the content mapping. After all inherited slots are filled, the binaural
 * enhancement content is mapped to eight Spro blocks: two VAD blocks plus six sensor and network
 * abstraction mappings.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using Audiology.Communications;
    using Engineering.Firmware.Memory;
 
    internal class FaradayXanaduFirmwareDefinitionSupport : FaradayTulumFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The base is built first so that the Tulum and Sydney entries stay in place.
            MemoryTypeID[][] contentMapping = base.CreateContentTypeMapping();

            // The slot is replaced outright, so a binaural mapping set by any base class does not
            // survive.
            contentMapping[(int)InstrumentContentIdentifiers.BinauralEnhcMemory] = new[]
                                                                                    {
                                                                                        MemoryTypeID.Spro_VadAvbl, MemoryTypeID.Spro_VadAvbr,
                                                                                        MemoryTypeID.Spro_SensorBottomLeftAbstractionMapping, MemoryTypeID.Spro_NetworkBottomRightAbstractionMapping,
                                                                                        MemoryTypeID.Spro_NetworkBottomLeftAbstractionMapping, MemoryTypeID.Spro_SensorBottomRightAbstractionMapping,
                                                                                        MemoryTypeID.Spro_SensorTopLeftAbstractionMapping,     MemoryTypeID.Spro_SensorTopRightAbstractionMapping
                                                                                    };
            
            return contentMapping;
        }
    }
}
