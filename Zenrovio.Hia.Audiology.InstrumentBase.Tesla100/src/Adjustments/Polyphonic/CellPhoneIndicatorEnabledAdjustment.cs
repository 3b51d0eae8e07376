/*
 * Points the inherited phone-alert enabled logic at the PURE_TONE_INDICATOR_ENABLED firmware
 * parameter in the CELL_PHONE_ALERT_TONE memory block. The phone-alert frequency and level
 * adjustments use this same block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Cell Phone Indicator Enabled Adjustment
    /// </summary>
    public class CellPhoneIndicatorEnabledAdjustment : HIAPhoneAlertIndicatorToneEnabled
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CellPhoneIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
            m_memoryTypeID = MemoryTypeID.CELL_PHONE_ALERT_TONE;
        }
    }
}
