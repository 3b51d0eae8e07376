/*
 * Drives the user controls fitting screen. Its view model comes from a child composition container
 * seeded with ShowSelfCheckAdjustment set to false. When neither instrument supports expert mode,
 * a legacy dual monaural volume control configuration is added, and the view model is told it is
 * not shown as a dialog and which view to open first. Activation hides the side buttons when
 * either fitting instrument supports a wireless feature, and it sets the circuit compatibility
 * flag and a print command; deactivation restores the saved visibility. When the view model
 * disallows side changes, Show switches to binaural and Hide returns to the side that was active
 * on entry.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class UserControlsDirector : NonGraphFittingScreenDirector
    {
        private UserControlsView _mainView;
        /// <summary>
        /// Used as the default view unless the second constructor supplies another.
        /// </summary>
        private FittingViewType _viewToShow = FittingViewType.UserControls;
        private bool _SavedAreSideButtonsVisible;
        /// <summary>
        /// Recorded by Show only when side changes are disallowed, and read by Hide to return to
        /// that side.
        /// </summary>
        private Side _sideThatWasActiveUponEnteringUserControls;

        #region Constructors
        public UserControlsDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        public UserControlsDirector(InspireFittingController controller, FittingViewType viewToShow)
            : base(controller)
        {
            _viewToShow = viewToShow;
        }
        #endregion

        protected override string GetTitle()
        {
            return "zUser Controls";
        }

        protected override FrameworkElement CreateLowerContent()
        {
            _mainView = new UserControlsView();
            
            return _mainView;
        }

        protected override object CreateViewModel(System.IServiceProvider serviceProvider)
        {
            // Kept in the inherited _Container field; a provider that is not a
            // DataContextServiceProvider arrives as null through the as cast.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

            // Registered before the view model is resolved, so any import under this contract name
            // receives false.
            AttributedModelServices.ComposeExportedValue(_Container, "ShowSelfCheckAdjustment",false);
            var viewModel = _Container.GetExportedValue<UserControlsViewModel>();
			// The legacy configuration is added only when neither the left nor the right
			// instrument supports expert mode.
			if (!DoesEitherSideSupportFeature(AudiologyFeature.ExpertMode))
			{
				FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.DualMonauralVolumeControlViewModel legacyConfig = _Container.GetExportedValue<FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.DualMonauralVolumeControlViewModel>();
				viewModel.CreateLegacyConfigurationViewModel(legacyConfig);
			}

			viewModel.ShowingAsDialog = false;
			// Guarded because the legacy configuration view model may be absent.
			if (viewModel.LegacyConfigurationViewModel != null)
			{
				viewModel.LegacyConfigurationViewModel.ShowingAsDialog = false;
			}

            viewModel.DefaultView = _viewToShow;

            return viewModel;
        }

        /// <summary>
        /// A side with no instrument counts as not supporting the feature; for example, no left
        /// instrument and a right one that supports it still gives true.
        /// </summary>
        private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            return (_Controller.LeftInstrument.Instrument != null && _Controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature)) ||
                (_Controller.RightInstrument.Instrument != null && _Controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature));
        }

        /// <summary>
        /// The parameter is ignored; each call creates a new print menu item and runs its action.
        /// </summary>
        private void ExecutePrint(object paramater)
        {
            var print = new MenuItem_Zenrovio_Print();
            print.Action();
        }

        private UserControlsViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as UserControlsViewModel; }
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }
            // Saved before being overwritten so that deactivation can restore it.
            _SavedAreSideButtonsVisible = FittingScreenViewModel.AreSideButtonsVisible;

            // True when either side supports any of the three wireless features checked below; for
            // example, a left instrument with ComlinkWireless and a right one with none gives
            // true, which hides the side buttons.
            bool supportsWireless = DoesFittingInstrumentSupportWireless(Controller.FittingModel.LeftFittingInstrument) || DoesFittingInstrumentSupportWireless(Controller.FittingModel.RightFittingInstrument);

            FittingScreenViewModel.AreSideButtonsVisible = !supportsWireless;

            if (CurrentViewModel != null)
            {
                // Uses the override below, which treats binaural expert-mode fittings as
                // compatible.
                CurrentViewModel.CircuitsAreIncompatible = AreCircuitsIncompatible();
                CurrentViewModel.ConfigurationViewModel.PrintCommand = new DelegateCommand(ExecutePrint);
            }

            _mainView.DataContext = CurrentViewModel;

            base.ActivateCurrentViewModel();
        }

        protected override void DeActivateCurrentViewModel()
        {
            FittingScreenViewModel.AreSideButtonsVisible = _SavedAreSideButtonsVisible;

            if (CurrentViewModel != null)
            {
                CurrentViewModel.ConfigurationViewModel.PrintCommand = null;
                CurrentViewModel.IsActive = false;
            }
        }

        public override void Show()
        {
            //Fix for DP-6001            
            if(CurrentViewModel != null && !CurrentViewModel.AllowSideChange)
            {
                // Stored before the side is switched, so that Hide knows which single side to
                // return to.
                _sideThatWasActiveUponEnteringUserControls = State.CurrentSide;

                // Only a left or right side triggers the switch to binaural; any other current
                // side is left unchanged.
                switch (State.CurrentSide)
                {
                    case Side.Right:
                    case Side.Left:
                        Controller.Gesture_SelectBinauralSideButtonClicked();
                        break;
                }
            }
            base.Show();
        }

        public override void Hide()
        {
            // Switches back only if the side was changed while this screen was shown.
            if (CurrentViewModel != null && !CurrentViewModel.AllowSideChange && (_sideThatWasActiveUponEnteringUserControls != State.CurrentSide))
            {
                // A remembered side other than left or right leads to no gesture.
                switch (_sideThatWasActiveUponEnteringUserControls)
                {
                    case Side.Left:
                        Controller.Gesture_SelectLeftSideButtonClicked();
                        break;
                    case Side.Right:
                        Controller.Gesture_SelectRightSideButtonClicked();
                        break;
                }
            }

            base.Hide();
        }

		public override bool IsFeatureAvailable(FittingFeatures feature)
		{
			return base.IsFeatureAvailable(feature);
		}

        private bool DoesFittingInstrumentSupportWireless(FittingInstrument fi)
        {
            // A missing fitting instrument or instrument counts as no wireless support.
            if (fi == null || fi.Instrument == null) return false;

            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ComlinkWireless) ||
                fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PocketProcessor) ||
                fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UnilateralWireless);

        }

        protected override bool AreCircuitsIncompatible()
        {
            //EN_DP_4469 - If we are in bi-monaural mode then there are two monaural volume controls for both sides, therefore it should
            //never be incompatible.
            if (State.SupportedSide == Side.Binaural &&
                State.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExpertMode) &&
                State.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExpertMode))
            {
                return false;
            }

            // For example, a binaural fitting where only the right instrument supports expert mode
            // fails the check above and gets the base result.
            return base.AreCircuitsIncompatible();
        }
    }
}
