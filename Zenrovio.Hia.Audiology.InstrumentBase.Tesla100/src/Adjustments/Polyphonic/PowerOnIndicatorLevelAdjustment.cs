/*
 * Configures the shared power-on beep level adjustment to use the acoustic level parameter in the
 * CONTROL block. Both speech parameters are marked invalid or undefined, so only the acoustic
 * level identifier and CONTROL block are given for the base class to use.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Power On Beep Level.
    /// </summary>
    public class PowerOnIndicatorLevelAdjustment : HIAPowerOnBeepTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PowerOnIndicatorLevelAdjustment()
        {
            // These identifiers are consumed by the base level adjustment.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.InvalidType;
            m_speechLevelFirmwareParameter = ParamIdentifier.ENUM_UNDEFINED;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_CONTROL;
        }
    }
}
