/*
 * Points the inherited Balance Min level logic at the OUTPUT_LEVEL acoustic parameter in the
 * BALANCE_MINLIM_TONE memory block. This is the block the Balance Min frequency adjustment also
 * uses. Both values are set after base(), so they override the base constructor.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Min Indicator Level Adjustment
    /// </summary>
    public class BalanceMinIndicatorLevelAdjustment : BalanceMinIndicatorTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceMinIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_memoryTypeID = MemoryTypeID.BALANCE_MINLIM_TONE;
        }
    }
}
