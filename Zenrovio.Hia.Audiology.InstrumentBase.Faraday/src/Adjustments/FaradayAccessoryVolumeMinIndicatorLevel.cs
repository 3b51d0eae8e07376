/*
 * Sets the acoustic level of the accessory-volume-minimum indicator through the indicator-level
 * acoustic parameter of the global AV min memory block. It is tied to its frequency adjustment by
 * name.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeMinIndicatorLevel : HIABeepTonesLevelAdjustmentBase
    {
        public FaradayAccessoryVolumeMinIndicatorLevel()
        {
            m_name = "AccessoryVolumeMinIndicatorLevel";

            m_indicatorFrequencyAdjustmentName = "AccessoryVolumeMinIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_MIN;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
        }
    }
}
