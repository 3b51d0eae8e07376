using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The span in dB of the digital volume control (taper e.g. 8, 12, 20, 40). The span is kept
    /// in the firmware as the two ends of the digital volume control: the initialization
    /// position and the output level limit counter, both positions of the digital volume
    /// control taper.
    /// </summary>
    public class HIADigitalVCRange : HIAInstrumentAdjustmentBase
    {
        public HIADigitalVCRange()
        {
            m_name = "DigitalVCRange";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Inspire_FittingReport_VCRangeOrReserveGain);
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
        /// The span is the distance in dB between the two ends of the digital volume control;
        /// the nearest taper position is taken.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            Taper digitalTaper = CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(instrument);
            int top = (int)instrument.GetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_INITIALIZATION_POSITION, 0);
            int bottom = (int)instrument.GetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_OUTPUT_LEVEL_LIMIT_COUNTER, 0);
            if (top < 0 || top >= digitalTaper.Count || bottom < 0 || bottom >= digitalTaper.Count)
            {
                return;
            }

            int newPosition = Taper.FindNearestPositionForValue(System.Math.Abs(digitalTaper[top] - digitalTaper[bottom]));
            if (newPosition != m_position)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
        }
    }
}
