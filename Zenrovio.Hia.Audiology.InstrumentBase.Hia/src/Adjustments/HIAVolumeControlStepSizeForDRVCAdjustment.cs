/*
 * Step-size adjustment for digital rotary volume controls. On sync its position is fixed at 0, and
 * Taper[0] is pushed as the step size to reserve gain and, when present, to the volume-control
 * attenuation limit. Internal position changes update only this adjustment. External changes also
 * call ChangeThingsThatAffectOtherAdjustments, which is empty here and overridden by
 * HIAVolumeControlStepSizeAdjustment. Performance strings are built lazily from the taper named by
 * AdjustmentTaperName.
 */
using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Volume control step size adjustment for digital rotary volume controls.
    /// </summary>
    public class HIAVolumeControlStepSizeForDRVCAdjustment : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAVolumeControlStepSizeForDRVCAdjustment()
            : base()
        {
            m_name = "VolumeControlStepSize";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlStepSizeTooltip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlStepUndoText);
        }

        /// <summary>
        /// AdjustmentType
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return default(AdjustmentType); }
        }

        /// <summary>
        /// OnSetPositionInternally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Internal changes stop here and never propagate to other adjustments, which keeps
            // repositioning from cascading.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// OnSetPositionExternally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Taper filename to read from resource file.
        /// </summary>
        protected virtual string AdjustmentTaperName
        {
            get
            {
                // The digital rotary taper is chosen when any of these holds: the instrument has a
                // DigitalVolumeControl adjustment, the fitting MDA acts like a digital rotary VC,
                // or the DigitalVC feature is present and the circuit supports it. Otherwise the
                // taper is named after the adjustment itself.
                bool drvcFittingMda = m_parentInstrument.FittingMDA is IFittingMdaV2 
                    && ((IFittingMdaV2) m_parentInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC;
                
                bool drvcCircuit = m_parentInstrument.Has(AudiologyFeature.DigitalVC)
                    && m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl);

                if (m_parentInstrument.Adjustments.ContainsKey("DigitalVolumeControl")
                    || drvcFittingMda 
                    || drvcCircuit)
                {
                    return "VolumeControlStepSize_DRVC";
                }

                return m_name;
            }
        }

        /// <summary>
        /// OnSyncPositionWithParameters
        /// </summary>
        /// <param name="trusted"></param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            m_position = 0;
            CalculateAndSetPerformanceString(m_position);

            var reserveGainAdjustment = ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainForDRVCAdjustment;
            // Convert.ToInt32 rounds a fractional taper value to the nearest integer with ties to
            // even, so 2.5 becomes 2.
            reserveGainAdjustment.StepSize = Convert.ToInt32(Taper[m_position]);

            var vcAttenLimitAdjustment =
                ParentInstrument.Adjustments["VolumeControlAttenuationLimit"] as HIAVolumeControlAttenuationLimitAdjustment;
            // The attenuation limit is optional; when it is absent, only reserve gain receives the
            // step size.
            if (vcAttenLimitAdjustment != null)
            {
                vcAttenLimitAdjustment.StepSize = Convert.ToInt32(Taper[m_position]);
            }
        }

        /// <summary>
        /// OnParentSet
        /// </summary>
        protected override void OnParentSet()
        {
            // Always loads the digital rotary taper regardless of AdjustmentTaperName. The
            // adjustment starts disabled because the field is set directly.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("VolumeControlStepSize_DRVC");
            CalculateAndSetPerformanceString(m_position);

            m_enabled = false;
        }

        /// <summary>
        /// CalculateAndSetPerformanceString
        /// Moved out into function for poor-man's overloading. 
        /// </summary>
        /// <param name="position"></param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The list is built once and reused until m_performanceListFilled is cleared, as the
            // subclass does when it swaps tapers. The position must be a valid index into the
            // list.
            if (m_performanceListFilled == false)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                        AdjustmentTaperName, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// ChangeThingsThatAffectMyself
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The position is stored before the text is updated so that both reflect the same
            // change.
            m_position = e.NewPosition;
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// ChangeThingsThatAffectOtherAdjustments
        /// Do nothing
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e) { }
    }
}
