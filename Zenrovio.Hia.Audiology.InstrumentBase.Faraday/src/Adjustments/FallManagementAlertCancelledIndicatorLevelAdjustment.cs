/*
 * Configures the level adjustment for the indicator played when a fall alert is cancelled. Its
 * constructor fills the base fields: its own name, the paired frequency adjustment's name, the
 * acoustic level and speech level parameters, and the FallAlertCanceledAudioINDSettings memory
 * type. All behaviour comes from FallManagementIndicatorLevelAdjustmentBase.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertCancelledIndicatorLevelAdjustment : FallManagementIndicatorLevelAdjustmentBase
    {
        public FallManagementAlertCancelledIndicatorLevelAdjustment()
        {
            m_name = "FallManagementAlertCancelledIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "FallManagementAlertCancelledIndicatorFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.FallAlertCanceledLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.FallAlertCanceledAudioINDSettings;
        }
    }
}
