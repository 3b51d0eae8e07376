namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Firmware;

    /// <summary>
    /// Provides an implementation of the IAdjustment interface that controls whether or not
    /// frequency translation is enabled
    /// </summary>
    public class HIAFrequencyTranslationEnabledAdjustment : HIAFrequencyTranslationBase
    {
        private const string _binauralNoiseReductionEnabledAdjustment = "BinauralNoiseReductionEnabled";

        /// <summary>
        /// Initializes a new instance of the HIAFrequencyTranslationEnabledAdjustment class.
        /// </summary>
        public HIAFrequencyTranslationEnabledAdjustment()
            : base()
        {
            m_name = "FrequencyTranslationEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FrequencyTranslationEnabled);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FrequencyTranslation);
            m_undoTextType = UndoTextType.EnableDisable;
            ParamIdentifier = ParamIdentifier.eltTransDataValid;
        }

        #region Memory Adjusment  overrides
        /// <summary>
        /// Called when the value used to set the parent objects is
        /// assigned to those objects.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Raised at once so listeners see this memory's frequency translation state as soon as
            // the parent is set.
            OnFrequencyTranslationChanged();
        }

        /// <summary>
        /// Synchronizes the position of this adjustment with its parameters.
        /// </summary>
        /// <param name="trusted">true if the parameter values are trusted; otherwise, false.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            base.OnSyncPositionWithParameters(trusted);
            // Position 1 means on; gain and range are enabled only while translation is on.
            UpdateFTAdjustmentEnabledState(Position == 1);
            // Off with vent cancellation mic mode: this control itself is greyed out as well.
            if (Position == 0 && ParentMemory.MicMode == MicMode.VentCancellation)
            {
                SetEnabledInternal(false);
            }
        }

        /// <summary>
        /// Changes things that affect this adjustment when the position of this adjustment
        /// has been changed internally, and we need to change other adjustments.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself(e);

            // Turning on re-enables this control, which the vent cancellation case may have
            // disabled.
            if (e.NewPosition == 1)
            {
                SetEnabled(true);
            }
        }
        #endregion

        /// <summary>
        /// Changes things that affect other adjustments when the position of this adjustment
        /// has been changed internally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            UpdateFTAdjustmentEnabledState(e.NewPosition == 1);

            // move FT gain and FT range to best fit values when turning FT on
            UpdateFTAdjustmentPositions(e);

            // Switching translation on turns spatial hearing and binaural noise reduction off when
            // those adjustments exist.
            IMemoryAdjustment spatialHearingAdjustment = ParentMemory?.Adjustments["SpatialHearingEnabled"];
            if (e.NewPosition == 1 && spatialHearingAdjustment != null)
            {
                spatialHearingAdjustment.Position = 0;
            }

            // m_parentMemory is not null-checked here, unlike ParentMemory above.
            var binauralNoiseReduction = m_parentMemory.Adjustments[_binauralNoiseReductionEnabledAdjustment];
            if (e.NewPosition == 1 && binauralNoiseReduction != null && binauralNoiseReduction.Position > 0)
            {
                binauralNoiseReduction.Position = 0;
            }
        }

        /// <summary>
        /// Set FT Enable/disable state.  Handles enabling/disabling linked FT adjustments, but doesn't
        /// call SetEnabled(bool) on this object because that would cause an infinite loop.
        /// </summary>
        /// <param name="enabled">New enable state</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Enabled", Justification = "Enabled is the appropriate word.")]
        public void SetEnabledState(bool enabled)
        {
            this.SetEnabledInternal(enabled);
        }

        private void UpdateFTAdjustmentEnabledState(bool newEnableState)
        {
            HIAMemoryAdjustmentBase ftGainAdjustment = ParentMemory.Adjustments["FrequencyTranslationGain"] as HIAMemoryAdjustmentBase;
            if (ftGainAdjustment != null)
            {
                ftGainAdjustment.SetEnabledInternal(newEnableState);
            }

            HIAMemoryAdjustmentBase ftRangeAdjustment = ParentMemory.Adjustments["FrequencyTranslationRange"] as HIAMemoryAdjustmentBase;
            if (ftRangeAdjustment != null)
            {
                ftRangeAdjustment.SetEnabledInternal(newEnableState);
            }
        }

        private void UpdateFTAdjustmentPositions(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.OldPosition != 0 || e.NewPosition != 1)
            {
                return;
            }

            IAdjustment ftGainAdjustment = ParentMemory.Adjustments["FrequencyTranslationGain"];
            IAdjustment ftRangeAdjustment = ParentMemory.Adjustments["FrequencyTranslationRange"];

            // Either control away from 0 means someone already set it, so the best-fit values are
            // not applied.
            if (ftGainAdjustment.Position != 0 || ftRangeAdjustment.Position != 0)
            {
                return;
            }

            IFittingMdaV1 fittingMda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            Audiogram audiogram = fittingMda.GetAudiogramCopy(true);
            FittingFormula fittingFormula1 = fittingMda.FittingFormula;

            IAudiologyInstrument otherSide = m_parentInstrument.GetOtherSideInstrument();
            // Without an other-side instrument, this side's formula is passed for both sides.
            FittingFormula fittingFormula2 = otherSide != null
                ? ((IFittingMdaV1)otherSide.FittingMDA).FittingFormula
                : fittingFormula1;

            Curve newATL = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(m_parentInstrument.Side));
            AudiogramCurve otherCurve = null;
            IAudiologyInstrument otherInstrument = m_parentInstrument.GetOtherSideInstrument();

            // The other side's audiogram curve is passed only when that instrument is not SaSSI;
            // otherwise null goes to the candidate checks.
            if (otherInstrument != null && !otherInstrument.FirmwareConfig.IsSaSSI)
            {
                IFittingMdaV1 otherFittingMdaInstance = (IFittingMdaV1)otherInstrument.FittingMDA;

                Audiogram otherAudiogram = otherFittingMdaInstance.GetAudiogramCopy(true);
                otherCurve = otherAudiogram.GetATLCurve(otherInstrument.Side);
            }

            bool isNormalCandidate = FrequencyTranslation.IsNormalBestFitCandidate(
                    newATL,
                    fittingMda.PediatricGroup,
                    otherCurve,
                    fittingFormula1,
                    fittingFormula2);
            bool isBorderlineCandidate = FrequencyTranslation.IsBorderlineBestFitCandidate(
                    newATL,
                    fittingMda.PediatricGroup,
                    otherCurve,
                    fittingFormula1,
                    fittingFormula2);

            // A normal candidate takes precedence over a borderline one; when neither applies,
            // gain and range stay at 0.
            if (isNormalCandidate)
            {
                ftGainAdjustment.Position = FrequencyTranslation.BestFitGainPosition;
                ftRangeAdjustment.Position = FrequencyTranslation.BestFitNormalCandidateRangePosition;
            }
            else if (isBorderlineCandidate)
            {
                ftGainAdjustment.Position = FrequencyTranslation.BestFitGainPosition;
                ftRangeAdjustment.Position = FrequencyTranslation.BestFitBorderlineCandidateRangePosition;
            }
        }
    }
}
