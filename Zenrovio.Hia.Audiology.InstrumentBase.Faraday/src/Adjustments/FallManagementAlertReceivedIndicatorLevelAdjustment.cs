/*
 * Configures the level adjustment for the received-fall-alert indicator. Its constructor supplies
 * the adjustment's own name, the paired frequency adjustment's name, the FallAlertRcvdLevel and
 * speech level parameters, and the FallAlertReceivedAudioINDSettings memory type. All behaviour
 * comes from FallManagementIndicatorLevelAdjustmentBase.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertReceivedIndicatorLevelAdjustment : FallManagementIndicatorLevelAdjustmentBase
    {
        public FallManagementAlertReceivedIndicatorLevelAdjustment()
        {
            m_name = "FallManagementAlertReceivedIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "FallManagementAlertReceivedIndicatorFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.FallAlertRcvdLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.FallAlertReceivedAudioINDSettings;
        }
    }
}
