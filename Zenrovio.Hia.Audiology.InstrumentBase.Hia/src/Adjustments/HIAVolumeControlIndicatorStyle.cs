using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// How volume changes are announced: style 1 ("On/Off") plays the volume control indicators
    /// themselves; style 2 ("Volume level") plays the intermediate (level) indicator for each step
    /// up or down, written to the contextual output map of the volume steps.
    /// </summary>
    public class HIAVolumeControlIndicatorStyle : HIAInstrumentAdjustmentBase
    {
        public HIAVolumeControlIndicatorStyle()
        {
            m_name = "VolumeControlIndicatorStyle";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeLevel);
            m_ToolTipTextBase = m_undoText;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.DiscretePosition; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// The indicator whose sound is played for the given indicator under the current style.
        /// </summary>
        public IndicatorID DetermineUnderlyingIndicator(IndicatorID indicatorID)
        {
            return Value == 2 ? GetIndicatorAdjustmentConfigurationForScheme2(indicatorID).Item1 : indicatorID;
        }

        /// <summary>
        /// Under style 2: the indicator that sounds, the indicator whose level it uses, and the
        /// memory block its output map is written to. The step indicators sound as the
        /// intermediate indicator and go to the contextual output map of the volume steps; the
        /// others keep their own sound and block.
        /// </summary>
        public Tuple<IndicatorID, IndicatorID, MemoryTypeID> GetIndicatorAdjustmentConfigurationForScheme2(IndicatorID indicatorID)
        {
            switch (indicatorID)
            {
                case IndicatorID.VCIncrease:
                case IndicatorID.VCDecrease:
                    return Tuple.Create(IndicatorID.VCIntermediate, indicatorID, MemoryTypeID.OutputMapContextualTST0);
                default:
                    return Tuple.Create(indicatorID, indicatorID, MemoryTypeID.OutputMapContextual);
            }
        }

        /// <summary>
        /// The number of volume steps changed: the volume indicators are worked out again.
        /// </summary>
        public void UpdateIndicatorsForVCRangeChange()
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            CalculateAndSetPerformanceString(m_position);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CalculateAndSetPerformanceString(e.NewPosition);
            UpdateIndicatorsForVCRangeChange();
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
