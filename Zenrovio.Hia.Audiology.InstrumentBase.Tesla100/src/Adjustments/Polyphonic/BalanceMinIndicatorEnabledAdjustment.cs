/*
 * Points the inherited Balance Min enabled logic at the PURE_TONE_INDICATOR_ENABLED firmware
 * parameter in the BALANCE_MINLIM_TONE memory block. The Balance Min frequency and level
 * adjustments use this same block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Min Indicator Enabled Adjustment
    /// </summary>
    public class BalanceMinIndicatorEnabledAdjustment : BalanceMinIndicatorTonesEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceMinIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
            m_memoryTypeID = MemoryTypeID.BALANCE_MINLIM_TONE;
        }
    }
}
