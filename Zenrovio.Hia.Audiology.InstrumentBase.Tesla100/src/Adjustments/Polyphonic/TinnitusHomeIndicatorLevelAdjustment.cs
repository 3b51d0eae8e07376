/*
 * Ties the tinnitus home indicator's level adjustment to the beep-tone acoustic level in the
 * TinnitusControlIndicator block, which its enabled and frequency counterparts share.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusHomeIndicatorLevelAdjustment : TinnitusHomeIndicatorTonesLevelAdjustment
    {
        public TinnitusHomeIndicatorLevelAdjustment()
        {
            // The cast is needed because the field holds a ParamIdentifierAcoustic.
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.BeepTonesAcousticLevel;
            m_memoryTypeID = MemoryTypeID.TinnitusControlIndicator;
        }
    }
}
