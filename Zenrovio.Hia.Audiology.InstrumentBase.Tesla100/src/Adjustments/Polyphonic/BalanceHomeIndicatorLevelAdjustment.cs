/*
 * Points the inherited Balance Home level logic at the OUTPUT_LEVEL acoustic parameter in the
 * BALANCEND_HOME_TONE memory block. This is the block the Balance Home frequency adjustment also
 * uses. Both values are set after base(), so they override the base constructor.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Home Indicator Level Adjustment
    /// </summary>
    public class BalanceHomeIndicatorLevelAdjustment : BalanceHomeIndicatorTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceHomeIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_memoryTypeID = MemoryTypeID.BALANCEND_HOME_TONE;
        }
    }
}
