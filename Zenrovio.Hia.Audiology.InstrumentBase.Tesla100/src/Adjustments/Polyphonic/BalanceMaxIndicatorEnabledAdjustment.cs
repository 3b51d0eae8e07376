/*
 * Points the inherited Balance Max enabled logic at the PURE_TONE_INDICATOR_ENABLED firmware
 * parameter in the BALANCE_PRESETLIM_TONE memory block. The Balance Max frequency and level
 * adjustments use this same block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Max Indicator Enabled Adjustment
    /// </summary>
    public class BalanceMaxIndicatorEnabledAdjustment : BalanceMaxIndicatorTonesEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceMaxIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
            m_memoryTypeID = MemoryTypeID.BALANCE_PRESETLIM_TONE;
        }
    }
}
