/*
 * Points the inherited enabled-state logic at a Tesla firmware enable parameter in the Balance
 * memory block. Everything else is inherited.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class BalanceHomeIndicatorEnabledAdjustment : BalanceHomeIndicatorTonesEnabledAdjustment
    {
        public BalanceHomeIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_Enable;
            m_memoryTypeID = MemoryTypeID.Balance;
        }
    }
}
