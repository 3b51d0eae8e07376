/*
 * Sets the acoustic level of the accessory-volume-maximum indicator through the indicator-level
 * acoustic parameter of the global AV max memory block. It is tied to its frequency adjustment by
 * name.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeMaxIndicatorLevel : HIABeepTonesLevelAdjustmentBase
    {
        public FaradayAccessoryVolumeMaxIndicatorLevel()
        {
            m_name = "AccessoryVolumeMaxIndicatorLevel";

            m_indicatorFrequencyAdjustmentName = "AccessoryVolumeMaxIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_MAX;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
        }
    }
}
