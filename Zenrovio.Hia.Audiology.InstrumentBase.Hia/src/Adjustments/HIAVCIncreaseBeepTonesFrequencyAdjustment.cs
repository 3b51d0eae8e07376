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
    /// HIAVCIncreaseBeepTonesFrequencyAdjustment determines the frequency of the audible tone of the VC Increase alert.
    /// </summary>
	public class HIAVCIncreaseBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        // **************************************************************
        //  Public HIAVCIncreaseBeepTonesFrequencyAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCIncreaseBeepTonesFrequencyAdjustment class.
        /// </summary>
        public HIAVCIncreaseBeepTonesFrequencyAdjustment()
        {
            m_name = "VCIncreaseBeepTonesFrequency";
            // This parameter selects the tone for the VC increase alert.
            m_asToneParameter = ParamIdentifier.PERFORM_VC_INC_FREQ;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCIncreaseBeepTonesFrequencyToolTip);
            
            // Defaults until values are determined
            m_frequencyFirmwareParameter = ParamIdentifier.SIGNAL_TONE_VAL_8;
            // This level parameter is shared with the increase level adjustment.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_INC_ALERT_SPL;
            m_indicatorLevelAdjustmentName = "VCIncreaseBeepTonesLevel";

            // The frequencies are not adjustable, and no position is a voice prompt.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Initializes the Taper form the Audiology Ruleset file.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // The strings are built once with the "Tone" label, and position 0 is shown first.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.Tone) }, Taper);
            m_performanceString = (string) m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // With a single taper entry there is nothing to choose, so the adjustment is disabled.
            SetEnabled(Taper.Count > 1);

            m_positionsForVoice.Clear();
            // Adds one false flag per taper position.
            for (int index = 0; index < Taper.Count; index++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Use the default warble tones since this adjustment doesn't warble.
        /// </summary>
        /// <returns>The warble tones.</returns>
        public int[] GetWarbleToneFrequencies()
        {
            // This is a new two-element array on each call, unlike the three-element sets of the
            // max and min alerts.
            int[] warbleTones = { 1500, 2000 };
            return warbleTones;
        }
    }
}
