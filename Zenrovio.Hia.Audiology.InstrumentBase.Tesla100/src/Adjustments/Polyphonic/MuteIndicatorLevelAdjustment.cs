/*
 * Configures the standby level adjustment for the mute tone in the ADVANCED block. When the parent
 * is attached, it selects ADVANCED_M as the mirror for NFMI receivers and UNDEFINED for all
 * others. The mirror field is assigned before the base OnParentSet runs.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Standby Alert Level.
    /// </summary>
    public class MuteIndicatorLevelAdjustment : HIAStandbyBeepTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MuteIndicatorLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.InvalidType;
            m_speechLevelFirmwareParameter = ParamIdentifier.ENUM_UNDEFINED;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED;
        }

        /// <summary>
        /// The instrument type is only known once the parent is set, which is why the mirror is
        /// decided here and not in the constructor.
        /// </summary>
        protected override void OnParentSet()
        {
            m_mirrorMemoryTypeID = m_parentInstrument.IsNFMIReceiver() 
                ? MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_M
                : MemoryTypeID.UNDEFINED;

            base.OnParentSet();
        }
    }
}
