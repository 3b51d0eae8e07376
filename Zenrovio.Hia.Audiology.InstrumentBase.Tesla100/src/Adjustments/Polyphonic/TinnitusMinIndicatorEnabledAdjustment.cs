/*
 * Configures the tinnitus minimum indicator's enabled switch to use the pure-tone minimum enabled
 * firmware parameter, stored in the PTTinnAGGen3 memory block.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusMinIndicatorEnabledAdjustment : TinnitusMinIndicatorTonesEnabledAdjustment
    {
        public TinnitusMinIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PureToneIndMinIsEnabledFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTTinnAGGen3;
        }
    }
}
