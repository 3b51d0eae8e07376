/*
 * Specializes the volume control view model so that reserve gain and volume control step size each
 * get one adjustment view model per ear. RefreshAdjustmentViewModels runs the base refresh first.
 * It then rebuilds four per-side view models through getters that return the instrument adjustment
 * for their own side and null for the other. A property change is raised after each one so
 * bindings pick up the new instance. Binaural view models are limited to SupportedSide, and
 * ShouldApplyChangesBinaurally decides whether changes reach both ears.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
	[Export]
	public class DualMonauralVolumeControlViewModel : VolumeControlViewModel
	{
		#region Public Properties
		public BinauralOptionAdjustmentCompositeViewModel LeftReserveGainAdjustment { get; private set; }
		public BinauralOptionAdjustmentCompositeViewModel RightReserveGainAdjustment { get; private set; }
		public BinauralOptionAdjustmentCompositeViewModel LeftVCStepSizeAdjustment { get; private set; }
		public BinauralOptionAdjustmentCompositeViewModel RightVCStepSizeAdjustment { get; private set; }
		#endregion Public Properties

		#region Constructors
		[ImportingConstructor]
		public DualMonauralVolumeControlViewModel(LaunchUserControlsSettingsViewModel launchUserControlsSettingsViewModel, IFittingViewModelContext context )
		    : base(context)
		{
		}
		#endregion Constructors

		#region Protected Methods
		/// <summary>
		/// Both overloads forward SupportedSide to the three-argument helper, so the created view
		/// model is limited to that side.
		/// </summary>
		protected override BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
		{
			return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, this.SupportedSide);
		}

		protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
		{
			return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, this.SupportedSide);
		}

		protected override Boolean ShouldApplyChangesBinaurally()
		{
			// Changes start out binaural when reserve gain and step size are available on both
			// sides, or when the base rule asks for it.
			bool applyBinaurally = CurrentReserveGainAndStepSizeAvailableSide == Side.Both ||
			         base.ShouldApplyChangesBinaurally();

			// We've yanked E2E off this monaural configuration for RC those sides can't be linked together
			// do make sure the base class abides by the linked rule for RC
			if (applyBinaurally && ViewModelContext.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(
						AudiologyFeature.RealCoreImplementation ) &&
			    ViewModelContext.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(
						AudiologyFeature.RealCoreImplementation ) && IsKeepingE2EInSync == false )
			{
				// The RealCore check can only turn a binaural result off. When both instruments
				// use it and E2E isn't kept in sync, the ears stay separate even if the first test
				// said Both.
				return false;
			}

			return applyBinaurally;
		}
        protected override OptionAdjustmentViewModelFactory GetReserveGainOptionAdjustmentViewModelFactory()
        {
            // The factory receives a lambda rather than a side value, so CurrentSide is read when
            // the factory calls it, not when it is built; the flatten prompt setting is copied
            // onto it.
            return new DualMonauralReserveGainOptionAdjustmentViewModelFactory( () => CurrentSide ){PromptToFlattenResponse = this.PromptToFlattenResponse};
        }
		protected override void RefreshAdjustmentViewModels()
		{
			base.RefreshAdjustmentViewModels();

			// Each assignment replaces the property, so the RaisePropertyChanged that follows is
			// what makes the view rebind. The step size pair below uses a plain factory instead of
			// the dual monaural one.
			LeftReserveGainAdjustment = RefreshAdjustmentViewModel(LeftReserveGainAdjustment, GetReserveGainOptionAdjustmentViewModelFactory(), GetLeftReserveGainAdjustment);
			RaisePropertyChanged(() => LeftReserveGainAdjustment);

			RightReserveGainAdjustment = RefreshAdjustmentViewModel(RightReserveGainAdjustment, GetReserveGainOptionAdjustmentViewModelFactory(), GetRightReserveGainAdjustment);
			RaisePropertyChanged(() => RightReserveGainAdjustment);

			LeftVCStepSizeAdjustment = RefreshAdjustmentViewModel(LeftVCStepSizeAdjustment, new OptionAdjustmentViewModelFactory(), GetLeftVCStepSizeAdjustment);
			RaisePropertyChanged(() => LeftVCStepSizeAdjustment);

			RightVCStepSizeAdjustment = RefreshAdjustmentViewModel(RightVCStepSizeAdjustment, new OptionAdjustmentViewModelFactory(), GetRightVCStepSizeAdjustment);
			RaisePropertyChanged(() => RightVCStepSizeAdjustment);
		}
		#endregion Protected Methods

		#region Private Methods
		private IAdjustment GetLeftReserveGainAdjustment(Side side)
		{
			// The side filter ties this getter to one ear. For example, a call with Right returns
			// null, so the left view model never gets the right instrument's adjustment.
			if (side != Side.Left)
				return null;

			// The adjustment is looked up by its name in the left instrument's collection.
			return GetInstrument(side).Instrument.Adjustments["ReserveGain"];
		}

		private IAdjustment GetRightReserveGainAdjustment(Side side)
		{
			if (side != Side.Right)
				return null;

			return GetInstrument(side).Instrument.Adjustments["ReserveGain"];
		}

		/// <summary>
		/// Same side filter as the reserve gain getters, but keyed on the step size adjustment.
		/// </summary>
		private IAdjustment GetLeftVCStepSizeAdjustment(Side side)
		{
			if (side != Side.Left)
				return null;

			return GetInstrument(side).Instrument.Adjustments["VolumeControlStepSize"];
		}

		private IAdjustment GetRightVCStepSizeAdjustment(Side side)
		{
			if (side != Side.Right)
				return null;

			return GetInstrument(side).Instrument.Adjustments["VolumeControlStepSize"];
		}
		#endregion Private Methods
	}
}
