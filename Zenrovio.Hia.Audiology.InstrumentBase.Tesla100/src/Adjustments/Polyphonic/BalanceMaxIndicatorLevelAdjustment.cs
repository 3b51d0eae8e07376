/*
 * Points the inherited Balance Max level logic at the OUTPUT_LEVEL acoustic parameter in the
 * BALANCE_PRESETLIM_TONE memory block. This is the block the Balance Max frequency adjustment also
 * uses. Both values are set after base(), so they override the base constructor.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Max Indicator Level Adjustment
    /// </summary>
    public class BalanceMaxIndicatorLevelAdjustment : BalanceMaxIndicatorTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceMaxIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_memoryTypeID = MemoryTypeID.BALANCE_PRESETLIM_TONE;
        }
    }
}
