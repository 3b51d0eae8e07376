/*
 * Defines the frequency adjustment of the self-diagnostic fail tone. The constructor points the
 * base class at the firmware parameters for tone frequency, acoustic level, AS tone, speech phrase
 * index and speech level, and names the matching level and alert adjustments. Once the parent is
 * set, OnParentSet loads the taper, fills the performance strings and enables the control only
 * when there is a choice. It also sizes the voice position flags to the taper.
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
    /// Frequency of the self-diagnostic fail tone when it has its own frequency (not shared with the reminder).
    /// </summary>
    public class HIASelfDiagFailBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIASelfDiagFailBeepToneFrequency()
        {
            m_name = "SelfDiagFailBeepToneFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailBeepToneFrequencyToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_FREQ;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_PHON_GAIN;
            m_asToneParameter = ParamIdentifier.SELF_DIAG_FAIL_TONE_AS;
            m_speechIndexParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.SD_FAIL_BEEP_TONE_SPEECH_LEVEL;
            m_indicatorLevelAdjustmentName = "SelfDiagFailBeepToneLevel";
            m_indicatorAlertAdjustmentName = "SelfDiagFailBeepToneAlert";
            // The base class is told that this adjustment does not support frequencies; the
            // shutdown tone frequency leaves this field untouched.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            // Before any position change, the display shows the string for position 0.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one position leaves nothing to choose.
            SetEnabled(Taper.Count > 1);
            // The list holds one false flag per taper position, so no position is marked as voice.
            // It is rebuilt on each OnParentSet so its count follows the taper.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// A new array is made on each call, so a caller may change it without affecting later
        /// calls. Products can override the pair of 500 and 1000.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 500, 1000 };
        }
    }
}
