/*
 * Fills in the firmware parameter and memory block that the inherited tinnitus minimum tone level
 * adjustment uses, without changing how it reads or writes them.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Tinnitus minimum tone level, kept in the fixed PTTinnAGGen3 block.
    /// </summary>
    public class TinnitusMinIndicatorLevelAdjustment : TinnitusMinIndicatorTonesLevelAdjustment
    {
        public TinnitusMinIndicatorLevelAdjustment()
            : base()
        {
            // These assignments run after the base constructor, so they replace any values the
            // base set.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTTinnAGGen3;
        }
    }
}
