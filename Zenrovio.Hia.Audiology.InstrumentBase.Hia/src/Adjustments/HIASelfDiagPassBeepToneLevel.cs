/*
 * Sets up the self-diag pass beep level adjustment by naming its acoustic gain, its acoustic and
 * firmware speech-level parameters and the frequency adjustment it pairs with; the class adds no
 * overrides, so all behaviour comes from the beep level base class.
 */
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIASelfDiagPassBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIASelfDiagPassBeepToneLevel()
        {
            m_name = AudiologyAdjustmentType.SelfDiagPassBeepToneLevel.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailBeepToneLevel);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.SELF_DIAG_FIN_BEEP_TONE_PHON_GAIN;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SELF_DIAG_FIN_BEEP_TONE_SPEECH_LEVEL;
            m_speechLevelFirmwareParameter = ParamIdentifier.SELF_DIAG_FIN_BEEP_TONE_SPEECH_LEVEL;
            // Naming the frequency adjustment links this level to SelfDiagPassBeepToneFrequency,
            // which names this level back in its own constructor.
            m_indicatorFrequencyAdjustmentName = AudiologyAdjustmentType.SelfDiagPassBeepToneFrequency.ToString();
        }
    }
}
