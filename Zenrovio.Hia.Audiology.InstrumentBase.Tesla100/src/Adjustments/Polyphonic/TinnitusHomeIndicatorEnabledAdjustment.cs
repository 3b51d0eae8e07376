/*
 * Binds the tinnitus home indicator's on/off adjustment to the VCChimeMasterEnable parameter in
 * the TinnitusControlIndicator memory block, and the base class reads and writes it there.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Handles the ON/OFF state of the tinnitus home indicator tones.
    /// </summary>
    public class TinnitusHomeIndicatorEnabledAdjustment : TinnitusHomeIndicatorTonesEnabledAdjustment
    {
        public TinnitusHomeIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.VCChimeMasterEnable;
            // Tinnitus max and both volume indicators use the same enable parameter, so this
            // memory block alone decides which indicator is switched.
            m_memoryTypeID = MemoryTypeID.TinnitusControlIndicator;
        }
    }
}
