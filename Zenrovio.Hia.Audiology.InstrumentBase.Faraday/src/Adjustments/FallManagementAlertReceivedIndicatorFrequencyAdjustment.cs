/*
 * Configures the frequency adjustment for the received-fall-alert indicator by passing
 * IndicatorID.AlertReceived to FallManagementIndicatorFrequencyAdjustmentBase and filling in its
 * fields. It names the paired level adjustment and the tone, channel, tone specification, speech
 * and level parameters. All of these belong to the FallAlertReceivedAudioINDSettings memory type.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertReceivedIndicatorFrequencyAdjustment : FallManagementIndicatorFrequencyAdjustmentBase
    {
        public FallManagementAlertReceivedIndicatorFrequencyAdjustment() : base(IndicatorID.AlertReceived)
        {
            m_name = "FallManagementAlertReceivedIndicatorFrequency";
            // Frequencies are marked as unsupported for this indicator, while the tone and speech
            // parameter identifiers are still assigned below.
            m_adjustmentSupportsFrequencies = false;
            m_indicatorLevelAdjustmentName = "FallManagementAlertReceivedIndicatorLevel";
            m_frequencyFirmwareParameter = ParamIdentifier.PrimaryToneFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.ChanIndex;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.FallAlertRcvdLevel;
            m_asToneParameter = ParamIdentifier.AsTone;
            m_speechIndexParameter = ParamIdentifier.SpeechIndex;
            m_speechLevelParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.FallAlertReceivedAudioINDSettings;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ToneSpecificationIndex;
        }
    }
}
