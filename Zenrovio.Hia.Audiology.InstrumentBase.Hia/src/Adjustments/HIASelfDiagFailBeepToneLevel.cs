/*
 * Defines the level adjustment of the self-diagnostic fail tone by naming its tone level parameter
 * and its speech level, both as an acoustic parameter and as a plain one. All behaviour comes from
 * the beep tone level base.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Level of the self-diagnostic fail tone. Its frequency is the combined self-diagnostic fail and reminder adjustment.
    /// </summary>
    public class HIASelfDiagFailBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIASelfDiagFailBeepToneLevel()
        {
            m_name = "SelfDiagFailBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailBeepToneLevel);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_PHON_GAIN;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_SPEECH_LEVEL;
            m_speechLevelFirmwareParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_SPEECH_LEVEL;
            // The link is one-way. SelfDiagFailBeepToneFrequency names this adjustment as its
            // level, while this adjustment names a different frequency adjustment.
            m_indicatorFrequencyAdjustmentName = "SelfDiagFailAndReminderBeepToneFrequency";
        }
    }
}
