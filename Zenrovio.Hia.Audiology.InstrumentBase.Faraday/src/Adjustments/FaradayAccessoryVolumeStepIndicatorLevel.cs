/*
 * Sets the acoustic level of the accessory-volume-step indicator through the indicator-level
 * acoustic parameter of the global AV step memory block. It is tied to its frequency adjustment by
 * name.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeStepIndicatorLevel : HIABeepTonesLevelAdjustmentBase
    {
        public FaradayAccessoryVolumeStepIndicatorLevel()
        {
            m_name = "AccessoryVolumeStepIndicatorLevel";

            m_indicatorFrequencyAdjustmentName = "AccessoryVolumeStepIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STEP;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
        }
    }
}
