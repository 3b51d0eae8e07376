/*
 * Binds the base beep-tone frequency adjustment to the reminder tone. The constructor names the
 * frequency, level, tone-type and speech parameters, and the sibling level and alert adjustments,
 * and it switches off the base class's frequency support. OnParentSet loads the taper, fills the
 * performance strings, enables the adjustment only for more than one position, and sizes the voice
 * flag list to the taper.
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
    /// Frequency of the reminder tone for instruments where it is not shared with the self-diagnostic fail tone.
    /// </summary>
    public class HIAReminderBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIAReminderBeepToneFrequency()
        {
            m_name = "ReminderBeepToneFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailAndReminderBeepToneFrequencyToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.REMINDER_BEEP_TMT_FREQ;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_ACO_GAIN;
            m_asToneParameter = ParamIdentifier.REM_BEEP_TMT_AS;
            m_speechIndexParameter = ParamIdentifier.REM_BEEP_TMT_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_SPEECH_LEVEL;
            m_indicatorLevelAdjustmentName = "ReminderBeepTonesLevel";
            m_indicatorAlertAdjustmentName = "ReminderBeepToneAlert";
            // This clears the base class's frequency-support flag. The taper and the performance
            // strings are still built from the beep frequency string list.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // The performance strings come from the same beep frequency string list that the
            // power-on and phone alert tones use.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one position leaves nothing to choose.
            SetEnabled(Taper.Count > 1);
            // One false entry is added per taper position, after clearing, so a repeated
            // OnParentSet does not grow the list.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            // The fixed pair is returned as a new array on each call. The class implements no
            // device type list.
            return new int[] { 500, 1000 };
        }
    }
}
