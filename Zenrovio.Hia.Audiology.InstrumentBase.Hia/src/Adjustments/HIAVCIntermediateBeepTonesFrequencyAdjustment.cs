/*
 * Configures the shared beep-tone frequency logic for the volume control's intermediate beep
 * tones. It names the firmware parameters, turns the sine generator on and unique tones off, and
 * marks that frequencies are supported. When the parent instrument is set, it loads the taper and
 * its performance strings and enables itself only when there is more than one position. It also
 * sizes the per-position voice flags to the taper, with every flag false.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// VC Intermediate Beep Tones Frequency.
    /// </summary>
    public class HIAVCIntermediateBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HIAVCIntermediateBeepTonesFrequencyAdjustment()
        {
            m_name = "VCIntermediateBeepTonesFrequency";

            m_frequencyFirmwareParameter = ParamIdentifier.VCIntermediateBeepTonesFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.VCIntermediateBeepTonesChanIndex;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.VCIntermediateBeepTonesSineGeneratorEnable;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.VCIntermediateBeepTonesUniqueToneEnable;
            m_asToneParameter = ParamIdentifier.HAVCIntermediateBeepToneAS;

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VCIntermediateBeepTonesAcousticLevel;

            // The sine generator is set on and the unique tone off; the unique flag is set to 0
            // again in OnParentSet.
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;

            // This list stays empty until OnParentSet resizes it to one flag per taper position.
            m_positionsForVoice = new List<bool>();

            AudiologyStringKeys toolTipKey = AudiologyStringKeys.APP_AdjustPanelVCIntermediateBeepTonesFrequency;
            m_ToolTipTextBase = AudiologyTranslator.GetString(toolTipKey);

            m_memoryTypeID = MemoryTypeID.MemHeaderInstrument;
        }

        /// <summary>
        /// When the parent is set.
        /// </summary>
        protected override void OnParentSet()
        {
            HIAInstrument hia = ParentInstrument as HIAInstrument;

            m_taper = hia.TaperLookup.GetAdjustmentTaper(Name);
            m_performanceStringList = hia.TaperLookup.FillPerformanceStringList(Name, Taper);
            // The display starts at the first string, which belongs to position 0.
            m_performanceString = (string)PerformanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A one-entry taper leaves nothing to choose, so the adjustment is disabled; a taper
            // with 3 entries, for example, enables it.
            SetEnabled(m_taper.Count > 1);

            m_positionsForVoice = Enumerable.Repeat<bool>(false, m_taper.Count).ToList();

            m_uniqueEnable = 0;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }

        /// <summary>
        /// Gets the container of warble tone frequencies.
        /// </summary>
        /// <returns>A container of integers.</returns>
        public virtual int[] GetWarbleToneFrequencies()
        {
            // Two fixed values are returned as a new array on each call; the method is virtual so
            // a derived adjustment may supply others.
            return new int[] { 1500, 2000 };
        }
    }
}
