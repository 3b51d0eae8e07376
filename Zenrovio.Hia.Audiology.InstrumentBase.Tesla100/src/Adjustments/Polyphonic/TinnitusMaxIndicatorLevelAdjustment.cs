/*
 * Ties the tinnitus max indicator's level adjustment to the beep-tone acoustic level in the
 * DefaultTinnitusControlMaximumIndicator block, which the max enabled and frequency adjustments
 * also use.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusMaxIndicatorLevelAdjustment : TinnitusMaxIndicatorTonesLevelAdjustment
    {
        public TinnitusMaxIndicatorLevelAdjustment()
        {
            // The cast is needed because the level field is typed ParamIdentifierAcoustic.
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.BeepTonesAcousticLevel;
            m_memoryTypeID = MemoryTypeID.DefaultTinnitusControlMaximumIndicator;
        }
    }
}
