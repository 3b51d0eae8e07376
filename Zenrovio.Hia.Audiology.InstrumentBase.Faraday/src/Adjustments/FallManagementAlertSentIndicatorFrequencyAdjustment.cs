/*
 * Configures the frequency adjustment for the sent-fall-alert indicator by passing
 * IndicatorID.AlertSent to FallManagementIndicatorFrequencyAdjustmentBase and filling in its
 * fields. It names the paired level adjustment and the tone, channel, tone specification, speech
 * and level parameters. All of these belong to the FallAlertSentAudioINDSettings memory type.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertSentIndicatorFrequencyAdjustment : FallManagementIndicatorFrequencyAdjustmentBase
    {
        public FallManagementAlertSentIndicatorFrequencyAdjustment() : base(IndicatorID.AlertSent)
        {
            m_name = "FallManagementAlertSentIndicatorFrequency";
            // Frequencies are marked as unsupported for this indicator, while the tone and speech
            // parameter identifiers are still assigned below.
            m_adjustmentSupportsFrequencies = false;
            m_indicatorLevelAdjustmentName = "FallManagementAlertSentIndicatorLevel";
            m_frequencyFirmwareParameter = ParamIdentifier.PrimaryToneFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.ChanIndex;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.FallAlertSentLevel;
            m_asToneParameter = ParamIdentifier.AsTone;
            m_speechIndexParameter = ParamIdentifier.SpeechIndex;
            m_speechLevelParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.FallAlertSentAudioINDSettings;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ToneSpecificationIndex;
        }
    }
}
