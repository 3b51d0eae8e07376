/*
 * Drives the SoundPoint fitting screen, which works either for amplification or for tinnitus.
 * CreateLowerContent builds the view, and CreateViewModel then uses it to build the view model, a
 * child composition container and a warnings launch-button view model whose kind follows the
 * tinnitus flag. Activation switches these view models on, hides the fitting screen's side buttons
 * after saving their visibility, listens for type changes and picks the graph set. Deactivation
 * undoes each of these steps and returns to the standard graphs. A type change swaps the warnings
 * view model for the other kind and picks the graph set again.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.SoundPoint;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.FittingPanels;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class SoundPointDirector : FittingMainDirector
    {
        private UserControl _view;
        private CompositionContainer _Container;
        private InspireFittingController _controller;
        private bool _isTinnitus;

        private bool _SavedAreSideButtonsVisible;

        /// <summary>
        /// With the default false, the screen starts in amplification mode and gets the compression
        /// warnings view model.
        /// </summary>
        public SoundPointDirector(InspireFittingController controller, bool isTinnitus = false)
            : base(controller)
        {
            _controller = controller;
            _isTinnitus = isTinnitus;
        }

        protected override string GetTitle()
        {
            return @"SoundPoint";
        }

        protected override FrameworkElement CreateLowerContent()
        {
            _view = new SoundPointView();
            return _view;
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // Depends on CreateLowerContent having run first, because _view receives this view
            // model as its DataContext below.
            var viewModel = new SoundPointViewModel(_controller);

            if (_isTinnitus)
            {
                viewModel.IsForTinnitus = true;
            }

            // Must be created before CreateWarningsViewModel, which resolves from it; a provider
            // that is not a DataContextServiceProvider arrives as null through the as cast.
            _Container = _controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

            viewModel.WarningsVM = CreateWarningsViewModel(_isTinnitus);

            _view.DataContext = viewModel;

            return viewModel;
        }

        /// <summary>
        /// Resolves the tinnitus or the compression launch-button view model from _Container, so it
        /// is only usable after CreateViewModel has set that container.
        /// </summary>
        protected SubjectiveSpaceLaunchButtonViewModel CreateWarningsViewModel(bool isForTinnitus)
        {
            if (isForTinnitus)
            {
                return _Container.GetExportedValue<TinnitusSubjectiveSpaceLaunchButtonViewModel>();
            }
            else
            {
                return _Container.GetExportedValue<CompressionSubjectiveSpaceLaunchButtonViewModel>();
            }
        }

        /// <summary>
        /// Null when the base holds no view model or one of another type.
        /// </summary>
        private SoundPointViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as SoundPointViewModel; }
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel == null)
            {
                return;
            }

            CurrentViewModel.IsActive = true;
            CurrentViewModel.WarningsVM.IsActive = true;
            _view.DataContext = CurrentViewModel;
            
            // Saved before being overwritten so that DeActivateCurrentViewModel can put back the
            // value the screen had.
            _SavedAreSideButtonsVisible = FittingScreenViewModel.AreSideButtonsVisible;
            FittingScreenViewModel.AreSideButtonsVisible = false;

            // Subscribed here and removed on deactivation, so repeated show and hide cycles do not
            // stack handlers.
            CurrentViewModel.SoundPointTypeChanged += CurrentViewModel_SoundPointTypeChanged;

            base.ActivateCurrentViewModel();
            UpdateGraphs();
        }

        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
                CurrentViewModel.WarningsVM.IsActive = false;
                CurrentViewModel.SoundPointTypeChanged -= CurrentViewModel_SoundPointTypeChanged;
            }

            // Runs even without a current view model; the value restored is then the last one
            // saved, or false if activation never got past its guard.
            FittingScreenViewModel.AreSideButtonsVisible = _SavedAreSideButtonsVisible; 

			((WPFMainGraphDecorator)_MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.Graph);
		}

        private void CurrentViewModel_SoundPointTypeChanged(object sender, EventArgs e)
        {
            // Keeps the field in step with the view model, so later warnings lookups follow the
            // type the user picked.
            _isTinnitus = CurrentViewModel.IsForTinnitus;
            // The old warnings view model is turned off before being replaced, so only the new one
            // stays active.
            CurrentViewModel.WarningsVM.IsActive = false;
            CurrentViewModel.WarningsVM = CreateWarningsViewModel(_isTinnitus);
            CurrentViewModel.WarningsVM.IsActive = true;

            UpdateGraphs();
        }

        private void UpdateGraphs()
        {
            // Amplification shows the standard graphs; any other type shows the tinnitus graphs.
            if (CurrentViewModel.IsForAmplification)
            {
				((WPFMainGraphDecorator)_MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.Graph);
			}
            else
            {
				((WPFMainGraphDecorator)_MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.Tinnitus);
			}
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Turns off auto gain and the REM wizard on this screen; every other feature is decided by
        /// the base director.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                case FittingFeatures.AutoGain:
                    return false;
                case FittingFeatures.LaunchREMWizard:
                    return false;
            }

            return base.IsFeatureAvailable(feature);
        }
    }
}
