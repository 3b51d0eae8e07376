using System.Collections.Generic;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCMaxBeepTonesFrequencyAdjustment determines the frequency of the audible tone of the max limit alert.
    /// </summary>
    public class HIAVCMaxBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        // **************************************************************
        //  Public HIAVCMaxBeepTonesFrequencyAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCMaxBeepTonesFrequencyAdjustment class.
        /// </summary>
        public HIAVCMaxBeepTonesFrequencyAdjustment()
        {
            m_name = "VCMaxBeepTonesFrequency";
            // This parameter selects the tone for the max alert.
            m_asToneParameter = ParamIdentifier.PERFORM_VC_MAX_FREQ;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCMaxBeepTonesFrequencyToolTip);

            // Defaults until values are determined
            m_frequencyFirmwareParameter = ParamIdentifier.MAX_TONE_FREQ;
            // This level parameter is shared with the max level adjustment.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_MAX_ALERT_SPL;
            m_indicatorLevelAdjustmentName = "VCMaxBeepTonesLevel";

            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
            // This memory type matches the max enabled and level adjustments.
            m_memoryTypeID = MemoryTypeID.LASTTARGET_F1000;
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
            // Disabled when the taper offers only one entry.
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
        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new array of three frequencies is returned on each call, unlike the two of the
            // increase and decrease alerts.
            int[] warbleTones = { 500, 1500, 2000 };
            return warbleTones;
        }
    }
}
