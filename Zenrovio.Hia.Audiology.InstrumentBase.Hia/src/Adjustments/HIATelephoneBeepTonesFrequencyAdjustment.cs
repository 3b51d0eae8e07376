using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIA Warble Tones Frequency Adjustment
    /// </summary>
    public class HIATelephoneBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public HIATelephoneBeepTonesFrequencyAdjustment()
        {
            m_name = "TelephoneBeepTonesFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentTelephoneBeepToneFrequency_ToolTip);
            // The frequency and acoustic level parameters here must stay in step with the ones the
            // telephone level adjustment uses.
            m_frequencyFirmwareParameter = ParamIdentifier.PerImageIndicatorGroup_2_VolumeNotes_2;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PerimagIndicatorGroup_2_VolumeACB_2;
            m_asToneParameter = ParamIdentifier.PerImageIndicatorGroup_2_VolumeNecessity_2;
            m_speechIndexParameter = ParamIdentifier.PerImageIndicatorGroup_2_VolumeNotes_3;
            m_speechLevelParameter = ParamIdentifierAcoustic.PerimagIndicatorGroup_2_VolumeACB_3;
            // This name must match the m_name of the telephone level adjustment so the two can
            // find each other.
            m_indicatorLevelAdjustmentName = "TelephoneBeepTonesLevel";
            m_adjustmentSupportsFrequencies = false; // this turns off Frequency feature in AdjustmentPicker for Level Pair
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Method to get the Taper after the parent instrument is set.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            // The taper must already be set before the performance strings are filled, because
            // Taper is passed in; the first entry becomes the displayed performance string.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.BeepsOnThePhoneFrequencyPickerLabel) }, Taper);
            m_performanceString = (string)(m_performanceStringList.GetValue(0));
            m_performanceListFilled = true;

            // A taper with a single step leaves nothing to choose, so the adjustment is disabled.
            SetEnabled(Taper.Count > 1);
            // The list is cleared first so that setting the parent again does not stack up extra
            // entries; afterwards it holds exactly one entry per taper position.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);  //Positions set to true will have voice on for negative levels
            }
        }

        /// <returns>The warble tone frequencies.</returns>
        public int[] GetWarbleToneFrequencies()
        {
            // The list holds four fixed frequencies, and a new array is returned on every call.
            int[] frequencies = { 500, 1000, 1500, 2000 };
            return frequencies;
        }
    }
}
