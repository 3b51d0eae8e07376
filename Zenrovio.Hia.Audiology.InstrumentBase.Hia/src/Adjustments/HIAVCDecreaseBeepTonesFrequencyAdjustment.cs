using System.Collections.Generic;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCDecreaseBeepTonesFrequencyAdjustment determines the frequency of the audible tone of the VC Decrease alert.
    /// </summary>
    public class HIAVCDecreaseBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        // **************************************************************
        //  Public HIAVCDecreaseBeepTonesFrequencyAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCDecreaseBeepTonesFrequencyAdjustment class.
        /// </summary>
        public HIAVCDecreaseBeepTonesFrequencyAdjustment()
        {
            m_name = "VCDecreaseBeepTonesFrequency";
            // This parameter selects the tone for the VC decrease alert.
            m_asToneParameter = ParamIdentifier.PERFORM_VC_DSC_FREQ;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCDecreaseBeepTonesFrequencyToolTip);

            // Defaults until values are determined
            m_frequencyFirmwareParameter = ParamIdentifier.SIGNAL_TONE_VAL_4;
            // The acoustic level parameter is the same one the decrease level adjustment uses, so
            // both describe one alert.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_DEC_ALERT_SPL;
            m_indicatorLevelAdjustmentName = "VCDecreaseBeepTonesLevel";
            
            // The frequencies are not adjustable, and positions are never treated as voice
            // prompts.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Initializes the Taper form the Audiology Ruleset file.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // The strings are built once here with the "Tone" label, and position 0 is shown
            // first.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.Tone) }, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one or zero entries leaves nothing to choose, so the adjustment is
            // disabled.
            SetEnabled(Taper.Count > 1);

            m_positionsForVoice.Clear();
            // Adds one false entry per taper position, so indexing by position stays inside the
            // list.
            for (int index = 0; index < Taper.Count; index++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Use the default warble tones since this adjustment doesn't warble.
        /// </summary>
        /// <returns>The warble tones.</returns>
        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new array is returned on each call, so callers can change it without side effects.
            int[] warbleTones = { 1500, 2000 };
            return warbleTones;
        }
    }
}
