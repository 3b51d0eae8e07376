/*
 * Extends the volume-control view model with single-sided reserve gain and volume-control step
 * size adjustments, and decides when edits go to both ears. Both adjustment-creation overrides
 * forward to overloads that also take SupportedSide. On refresh, the base view models are rebuilt
 * first and then the four single-sided composites; each composite gets a getter that returns its
 * own side's instrument adjustment and null for the other side. ShouldApplyChangesBinaurally
 * checks instrument features in a fixed order: ear-to-ear volume control first, then monaural
 * volume control, then the synced-editing features.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    using System.ComponentModel.Composition;
    using AdjustmentBinding;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using System.Linq.Expressions;

    /// <summary>
    /// Exported for MEF composition, and the importing constructor receives the fitting context
    /// from the container.
    /// </summary>
    [Export]
    public class DualMonauralVolumeControlViewModel : VolumeControlViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DualMonauralVolumeControlViewModel"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        [ImportingConstructor]
        public DualMonauralVolumeControlViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        #endregion Constructors

        #region Properties

        #region LowPower

        /// <summary>Gets a "Reserve Gain" control that is applied to the left</summary>
        public BinauralOptionAdjustmentCompositeViewModel LeftReserveGainAdjustment { get; private set; }

        /// <summary>Gets a "Reserve Gain" control that is applied to the right</summary>
        public BinauralOptionAdjustmentCompositeViewModel RightReserveGainAdjustment { get; private set; }

        #endregion LowPower

        #region VCStepSize

        /// <summary>Gets the volume control step size adjustment view model that is applied to the left</summary>
        public BinauralOptionAdjustmentCompositeViewModel LeftVCStepSizeAdjustment { get; private set; }

        /// <summary>Gets the volume control step size adjustment view model that is applied to the right</summary>
        public BinauralOptionAdjustmentCompositeViewModel RightVCStepSizeAdjustment { get; private set; }

        #endregion VCStepSize

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds SupportedSide to the call, so boolean adjustments are built with the same side
        /// restriction as option adjustments.
        /// </summary>
        protected override BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IBooleanAdjustmentViewModelFactory viewModelFactory, Framework.FittingLogicCore.GetAdjustment getAdjustment)
        {
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, SupportedSide);
        }

        /// <summary>
        /// Creates and returns a binaural option adjustment view model using the specified view model factory, includes logic for supporting specific sides for the viewmodel based on instrument type.
        /// </summary>
        protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
        {
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, SupportedSide);
        }

        /// <summary>
        /// Returns true in only two cases, and both need the entry condition. In the first, both
        /// instruments support ear-to-ear volume control and IsKeepingE2EInSync is set. In the
        /// second, the instruments support neither monaural volume control on both sides nor all
        /// four synced-editing features. For example, if both instruments support ear-to-ear
        /// control but the sync flag is off, control falls through to the final false.
        /// </summary>
        protected override bool ShouldApplyChangesBinaurally()
        {
            // If neither the shared reserve-gain/step-size side is Both nor the base asks for
            // binaural changes, no feature is checked and the result is false.
            if (this.CurrentReserveGainAndStepSizeAvailableSide == Side.Both || base.ShouldApplyChangesBinaurally())
            {
                // Both instruments must support the feature; if only one does, the else branch
                // handles the pair.
                if (this.ViewModelContext.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlEarToEarControl)
                    && this.ViewModelContext.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlEarToEarControl))
                {
                    if (this.IsKeepingE2EInSync)
                    {
                        return true;
                    }
                }
                else
                {
                    if (this.ViewModelContext.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralVolumeControl)
                       && this.ViewModelContext.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralVolumeControl))
                    {
                        /* Since it is Mono based we should NOT apply changes binaurally
                      * Reserve Gain and Step size is a special case when E2E is disabled */
                        return false;
                    }
                    else
                    {
                        // All four checks must pass, one per feature per side; if any one fails,
                        // the method returns true.
                        if (this.ViewModelContext.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReserveGainSyncedEditingActiveSidesOnly)
                            && this.ViewModelContext.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReserveGainSyncedEditingActiveSidesOnly)
                            && this.ViewModelContext.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlStepSizeSyncedEditing)
                            && this.ViewModelContext.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlStepSizeSyncedEditing))
                        {
                            /* Since it is MonoSynced based, all user changes are instantly binaural except reserve gain and steps size adjustments */
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each call builds a new factory. The lambda reads CurrentSide at the moment the factory
        /// uses it, while PromptToFlattenResponse is copied once, when the factory is built.
        /// </summary>
        protected override OptionAdjustmentViewModelFactory GetReserveGainOptionAdjustmentViewModelFactory()
        {
            return new DualMonauralReserveGainOptionAdjustmentViewModelFactory(() => this.CurrentSide)
            {
                PromptToFlattenResponse = PromptToFlattenResponse
            };
        }

        /// <summary>
        /// Each single-sided composite is reassigned and then announced, so bindings switch to the
        /// new instance; the base refresh runs first.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // Calls the factory method once per side, so the left and right reserve gain
            // composites do not share a factory.
            this.LeftReserveGainAdjustment = this.RefreshAdjustmentViewModel(this.LeftReserveGainAdjustment, this.GetReserveGainOptionAdjustmentViewModelFactory(), GetLeftReserveGainAdjustment);
            this.RaisePropertyChanged(() => this.LeftReserveGainAdjustment);
            this.RightReserveGainAdjustment = this.RefreshAdjustmentViewModel(this.RightReserveGainAdjustment, this.GetReserveGainOptionAdjustmentViewModelFactory(), this.GetRightReserveGainAdjustment);
            this.RaisePropertyChanged(() => this.RightReserveGainAdjustment);

            // Step size uses a plain OptionAdjustmentViewModelFactory, not the side-aware reserve
            // gain factory.
            this.LeftVCStepSizeAdjustment = this.RefreshAdjustmentViewModel(LeftVCStepSizeAdjustment, new OptionAdjustmentViewModelFactory(), GetLeftVCStepSizeAdjustment);
            this.RaisePropertyChanged(() => this.LeftVCStepSizeAdjustment);
            this.RightVCStepSizeAdjustment = this.RefreshAdjustmentViewModel(this.RightVCStepSizeAdjustment, new OptionAdjustmentViewModelFactory(), GetRightVCStepSizeAdjustment);
            this.RaisePropertyChanged(() => this.RightVCStepSizeAdjustment);
        }

        /// <summary>
        /// Returning null for the right side keeps this composite bound only to the left
        /// instrument's "ReserveGain" adjustment; the other three getters follow the same pattern
        /// for their own side and key.
        /// </summary>
        private IAdjustment GetLeftReserveGainAdjustment(Side side)
        {
            return side == Side.Left
                ? this.GetInstrument(side).Instrument.Adjustments["ReserveGain"]
                : null;
        }

        private IAdjustment GetRightReserveGainAdjustment(Side side)
        {
            return side == Side.Right
                ? this.GetInstrument(side).Instrument.Adjustments["ReserveGain"]
                : null;
        }

        private IAdjustment GetLeftVCStepSizeAdjustment(Side side)
        {
            return side == Side.Left
                ? this.GetInstrument(side).Instrument.Adjustments["VolumeControlStepSize"]
                : null;
        }

        private IAdjustment GetRightVCStepSizeAdjustment(Side side)
        {
            return side == Side.Right
                ? this.GetInstrument(side).Instrument.Adjustments["VolumeControlStepSize"]
                : null;
        }

        #endregion Methods
    }
}
