/*
 * Configures the level adjustment for the sent-fall-alert indicator. Its constructor supplies the
 * adjustment's own name, the paired frequency adjustment's name, the FallAlertSentLevel and speech
 * level parameters, and the FallAlertSentAudioINDSettings memory type. All behaviour comes from
 * FallManagementIndicatorLevelAdjustmentBase.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertSentIndicatorLevelAdjustment : FallManagementIndicatorLevelAdjustmentBase
    {
        public FallManagementAlertSentIndicatorLevelAdjustment()
        {
            m_name = "FallManagementAlertSentIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "FallManagementAlertSentIndicatorFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.FallAlertSentLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.FallAlertSentAudioINDSettings;
        }
    }
}
