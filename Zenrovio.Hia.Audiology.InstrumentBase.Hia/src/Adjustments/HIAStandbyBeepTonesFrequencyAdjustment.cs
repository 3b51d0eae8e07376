/*
 * Sets up the standby beep frequency adjustment on TONE_FREQ_1 and the standby gain, tone and
 * speech parameters, with Type1 memory like the other standby adjustments. OnParentSet loads the
 * taper, builds performance strings with a translated synonym label rather than the fixed string
 * key the self-diag adjustments use, enables the control only for a multi-position taper and sizes
 * the voice flags; GetWarbleToneFrequencies returns a fixed two-value array.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAStandbyBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIAStandbyBeepTonesFrequencyAdjustment()
        {
            m_name = AudiologyAdjustmentType.StandbyBeepTonesFrequency.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAStandbyBeepTonesFrequencyAdjustmentToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.TONE_FREQ_1;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.STANDBY_BEEP_TMT_PHON_GAIN;
            m_asToneParameter = ParamIdentifier.STANDBY_TONE_AS_1;
            m_speechIndexParameter = ParamIdentifier.STANDBY_BEEP_TMT_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.STANDBY_BEEP_TMT_SPEECH_LEVEL;
            m_indicatorLevelAdjustmentName = AudiologyAdjustmentType.StandbyBeepTonesLevel.ToString();
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
            m_memoryTypeID = MemoryTypeID.Type1;
        }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // The label comes from the parent instrument's GetTranslatedSynonym, so the parent
            // must already be set when this runs.
            m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, new string[] { ParentInstrument.GetTranslatedSynonym(Synonyms.Name028) }, this.Taper);
            m_performanceString = (string)(m_performanceStringList.GetValue(0));
            this.m_performanceListFilled = true;

            // A taper Count of 1 gives false and disables the control; a Count of 2 or more
            // enables it.
            this.SetEnabled(this.Taper.Count > 1);
            // The flags are rebuilt from scratch, so their count equals the taper count and each
            // one is false.
            m_positionsForVoice.Clear();
            for (int i = 0; i < this.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Gets the popular frequencies for StandByBeepTone
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            int[] popularFreqs = new int[] { 1000, 2000 };

            return popularFreqs;
        }
    }
}
