/*
 * Configures the generic fail beep's frequency adjustment by filling in the base class's firmware
 * parameter identifiers and the names of its level and alert companions. When attached to an
 * instrument it loads its taper, builds a single-entry performance string list, and enables itself
 * only if there is more than one position to choose from. It reports that speech is unavailable
 * and supplies a fixed pair of warble frequencies for sweeps.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Frequency of the warble tone to emit for a cue
    /// </summary>
    public class HIAGenericFailBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        #region Constructor

        public HIAGenericFailBeepToneFrequency()
        {
            m_name = "GenericFailBeepToneFrequency";

            m_ToolTipTextBase = "zzzGenericFailBeepToneFrequency";

            m_frequencyFirmwareParameter = ParamIdentifier.FwGenericBeepFreq;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.GenericBeepLevel;
            m_asToneParameter = ParamIdentifier.Fw_GenericBA_ASTone;
            m_speechIndexParameter = ParamIdentifier.FwGenericBeepSpeechID;
            m_speechLevelParameter = ParamIdentifierAcoustic.GenericBeepLevelSpeech;
            m_indicatorLevelAdjustmentName = "GenericFailBeepToneLevel";
            m_indicatorAlertAdjustmentName = "GenericFailBeepToneAlert";
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.GetAdjustmentTaper(m_name);
            // The list is built from one translated string, so the shown string is always taken
            // from index 0 rather than from the current position.
            m_performanceStringList = ((HIAInstrument)(m_parentInstrument)).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;

            // A taper with a single position leaves nothing to choose, so the adjustment is
            // disabled in that case.
            SetEnabled(Taper.Count > 1);

            // Cleared before refilling so that a repeated parent set does not append extra
            // entries, leaving one false per taper position; a taper of three positions gives
            // three false entries.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }
        #endregion

        /// <summary>
        /// Speech is not supported on this adjustment
        /// </summary>
        public Boolean IsSpeechAvailable
        {
            get {return false;}
        }

        /// <summary>
        /// Returns the two tones used by generic Fail beep. For diag sweeps
        /// </summary>
        /// <returns></returns>
        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new array is returned on every call, so a caller that changes it does not affect
            // later callers.
            return new[] { 500, 1000 };
        }
    }
}
