/*
 * Points the inherited CROS stream start enabled logic at the PURE_TONE_INDICATOR_ENABLED firmware
 * parameter in the CROS_STREAM_UP_TONE memory block. The stream start frequency and level
 * adjustments use this same block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Cross Stream Start Indicator Enabled Adjustment
    /// </summary>
    public class CrosStreamStartIndicatorEnabledAdjustment : HIACrosStreamStartBeepTonesEnabled
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CrosStreamStartIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
            m_memoryTypeID = MemoryTypeID.CROS_STREAM_UP_TONE;
        }
    }
}
