/*
 * Sets up one frequency adjustment tied to both the self-diag fail beep and the reminder beep. The
 * constructor pairs each firmware setting with a twin ending in 2, one per tone, and names both
 * level adjustments. OnParentSet then loads the taper, builds the performance strings, enables the
 * control only when there is a choice, and resets the per-position voice flags.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Start = Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIASelfDiagFailAndReminderBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIASelfDiagFailAndReminderBeepToneFrequency()
        {
            m_name = AudiologyAdjustmentType.SelfDiagFailAndReminderBeepToneFrequency.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailAndReminderBeepToneFrequencyToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_FREQ;
            m_frequencyFirmwareParameter2 = ParamIdentifier.REMINDER_BEEP_TMT_FREQ;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_PHON_GAIN;
            m_acousticLevelFirmwareParameter2 = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_ACO_GAIN;
            m_asToneParameter = ParamIdentifier.SELF_DIAG_FAIL_TONE_AS;
            m_asToneParameter2 = ParamIdentifier.REM_BEEP_TMT_AS;
            m_speechIndexParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_SPEECH_INDEX;
            m_speechIndexParameter2 = ParamIdentifier.REM_BEEP_TMT_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_SPEECH_LEVEL;
            m_speechLevelParameter2 = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_SPEECH_LEVEL;
            m_indicatorLevelAdjustmentName = AudiologyAdjustmentType.SelfDiagFailBeepToneLevel.ToString();
            m_indicatorLevelAdjustmentName2 = AudiologyAdjustmentType.ReminderBeepTonesLevel.ToString();
            m_adjustmentSupportsFrequencies = false;
            // The list is only created here; OnParentSet sizes it to the taper once the instrument
            // is known.
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // The performance strings are built from this adjustment's name, a single Watson2Hz
            // label and the taper, and the first entry becomes the starting performance string.
            m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, new string[] { (AudiologyTranslator.GetString(AudiologyStringKeys.Watson2Hz)) }, this.Taper);
            m_performanceString = (string)(m_performanceStringList.GetValue(0));
            this.m_performanceListFilled = true;

            // A taper with only one position offers no choice, so the control is disabled; two or
            // more positions enable it.
            this.SetEnabled(this.Taper.Count > 1);
            // Cleared first so a repeated OnParentSet does not append to old flags; a
            // three-position taper ends with three false entries.
            m_positionsForVoice.Clear();
            for (int i = 0; i < this.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {

            // The array is fixed and does not depend on the taper or the instrument.
            return new int[] { 500, 1000 };
        }
    }
}
