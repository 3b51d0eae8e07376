/*
 * Binds the tinnitus max indicator's on/off adjustment to VCChimeMasterEnable in the
 * DefaultTinnitusControlMaximumIndicator block, and the base class reads and writes the value.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Handles the ON/OFF state of the tinnitus max indicator tones.
    /// </summary>
    public class TinnitusMaxIndicatorEnabledAdjustment : TinnitusMaxIndicatorTonesEnabledAdjustment
    {
        public TinnitusMaxIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.VCChimeMasterEnable;
            // The block is the only thing that separates this switch from the tinnitus home one,
            // which uses the same parameter.
            m_memoryTypeID = MemoryTypeID.DefaultTinnitusControlMaximumIndicator;
        }
    }
}
