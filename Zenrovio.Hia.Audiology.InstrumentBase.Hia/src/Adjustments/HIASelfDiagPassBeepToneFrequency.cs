/*
 * Sets up the self-diag pass beep frequency adjustment, tied to the SELF_DIAG_FIN parameters, its
 * level adjustment and an alert adjustment. Once an instrument is attached, OnParentSet loads the
 * taper, builds the performance strings, enables the control only for a multi-position taper and
 * sizes the voice flags to match; GetWarbleToneFrequencies returns a fixed three-value array.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIASelfDiagPassBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIASelfDiagPassBeepToneFrequency()
        {
            m_name = AudiologyAdjustmentType.SelfDiagPassBeepToneFrequency.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIASelfDiagFailBeepToneFrequencyToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.SELF_DIAG_FIN_BEEP_TONE_FREQ;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.SELF_DIAG_FIN_BEEP_TONE_PHON_GAIN;
            m_asToneParameter = ParamIdentifier.SELF_DIAG_FIN_TONE_AS;
            m_speechIndexParameter = ParamIdentifier.SELF_DIAG_FIN_BEEP_TONE_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.SELF_DIAG_FIN_BEEP_TONE_SPEECH_LEVEL;
            m_indicatorLevelAdjustmentName = AudiologyAdjustmentType.SelfDiagPassBeepToneLevel.ToString();
            // Unlike the fail and reminder frequency adjustment, this one also names an alert
            // adjustment.
            m_indicatorAlertAdjustmentName = AudiologyAdjustmentType.SelfDiagPassBeepToneAlert.ToString();
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // Only the first entry of the built list is used as the starting performance string.
            m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, new string[] { (AudiologyTranslator.GetString(AudiologyStringKeys.Watson2Hz)) }, this.Taper);
            m_performanceString = (string)(m_performanceStringList.GetValue(0));
            this.m_performanceListFilled = true;
            this.SetEnabled(this.Taper.Count > 1);
            // Clearing before refilling keeps exactly one flag per taper position, all false, even
            // if the parent is set again.
            m_positionsForVoice.Clear();
            for (int i = 0; i < this.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 1000, 1500, 2000 };
        }
    }
}
