using System;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.FittingViews.WPF.HearingAidTest;
using Zenrovio.Inspire.FittingViews;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Cloud.Data;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System.ComponentModel.Composition.ReflectionModel;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Director for the worn hearing aid test screen. While it is showing, State.IsInHAT is true
    /// and custom memories are swapped for the star-normal memory.
    /// </summary>
    public class HearingAidTestDirector : FittingMainDirector
    {
        //********************************************************************/
        public HearingAidTestDirector(InspireFittingController controller, bool isTinnitus = false)
            : base(controller)
        {
            _controller = controller;
        }


        //********************************************************************/
        protected override string GetTitle()
        {
            return "Hearing Aid Test";

        }


        //********************************************************************/
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _view = new Zenrovio.Inspire.FittingViews.WPF.HearingAidTest.HearingAidTestView();
            return _view;
        }


        //********************************************************************/
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // Each call makes a new child container and keeps only the latest one in _Container.
            _Container = _Controller.CreateFittingChildContainer();
            var viewModel = _Container.GetExportedValue<HearingAidTestViewModel>();
            return viewModel;
        }


        //********************************************************************/
        private HearingAidTestViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as HearingAidTestViewModel;
            }
        }


        //********************************************************************/
        protected override void ActivateCurrentViewModel()
        {            
            // The view model can be null when the base has none, so nothing is wired then.
            if (CurrentViewModel == null)
                return;

            _view.DataContext = CurrentViewModel;
            CurrentViewModel.IsActive = true;
            // The view model is told which graph decorator is in use because the memory button
            // handling differs between the two.
            CurrentViewModel.UsesLegacyMainGraphDecorator = _MainGraphDecorator is LegacyMainGraphDecorator;
            // The view model gets callbacks into the decorator rather than a reference to it, so
            // it can override memory button states per side.
            CurrentViewModel.SetMemoryStateOverride((currside, enabledState, doOverride) => _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(currside, enabledState, doOverride));
            CurrentViewModel.SetPerformAutoCenterAllSides(() => this.PerformAutoCenterAllSides());

            // The base activation runs last, after the view's DataContext and the callbacks are
            // set.
            base.ActivateCurrentViewModel();
        }


        //********************************************************************/
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel == null)
                return;

            CurrentViewModel.IsActive = false;
        }


        //********************************************************************/
        public override void Dispose()
        {
            // The view model is disposed before the base, while base.CurrentViewModel can still be
            // read.
            CurrentViewModel?.Dispose();
            base.Dispose();
        }


        //********************************************************************/
        public override void Show()
        {
            // Show raises the incompatible window count for the legacy decorator and Hide lowers
            // it, so the two must stay paired.
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            }

            // This runs before base.Show so the screen never opens on a custom memory.
            SetCurrentMemoryToStarNormalIfCustomMemory(State.RightContext);
            SetCurrentMemoryToStarNormalIfCustomMemory(State.LeftContext);

            // With the modernization of the graph and memory buttons, Inspire is no longer used Input Analysis to
            // determine which memory is associated with each user button individual style.
            // For the HAT balloon, the legacy graph can find the associated user button by using input analysis
            // but by using input analysis, no styles are selected
            // The modern P2 balloon requires "memory" values to know which user button to req
            // That memory value is also used to selected user button style.
            // Since input analysis is not available in HAT, set the balloons to use update with no memory numbers. This will cause
            // the gui to refresh no styles will show
            foreach (var side in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                // Passing true opens the balloons with no memory number, so no user button style
                // is selected.
                _MainGraphDecorator.ChangeMemoryBalloonShowMode(side, true);
            }

            // Normally, the memory buttons are disabled if the feature is not available
            // but in the HAT, it is ok to show a disabled button but allow the balloon to
            // show with no selection. Set the IsEnabled property explicitly
            if (_MainGraphDecorator is WPFMainGraphDecorator)
            {
                var wpfMainGraphDecorator = (WPFMainGraphDecorator)_MainGraphDecorator;
                wpfMainGraphDecorator.ExplicitlyDisableAutoStreamMemoryButton(true);
                wpfMainGraphDecorator.ExplicitlyDisableCustomMemoryButton(true);
            }

            // IsInHAT is set just before base.Show and cleared first in Hide, so it covers the
            // whole time the screen is visible.
            State.IsInHAT = true;

            base.Show();
        }


        //********************************************************************/
        private void SetCurrentMemoryToStarNormalIfCustomMemory(SideContext sideContext)
        {
            // An invalid context, such as a side with no instrument, is left unchanged.
            if (false == sideContext.IsValidContext)
            {
                return;
            }

            // Only a custom memory is replaced, and any other current memory is kept.
            if (sideContext.Instrument.GetMemory(sideContext.CurrentMemoryIndex).IsCustomMemory)
            {
                sideContext.SetCurrentMemory(sideContext.Instrument.FindStarNormalMemoryIndex());
            }
        }


        //********************************************************************/
        public override void Hide()
        {
            State.IsInHAT = false;

            // On Hide(), undo the explicit buffing of balloons being in a certain open mode
            foreach (var side in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                // This reverses the balloon show mode that Show set for this side.
                _MainGraphDecorator.ChangeMemoryBalloonShowMode(side, false);

                // On HAT Window close, explicitly enable all user buttons. This makes sure
                // the are no previous override states left over which may have been
                // activated as a result of user pressed buttons on the computer (ie: num up/down etc)
                // Do not remove. PWRINSP-21494
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(side, true, false);
            }

            // Now reset the normal buttons to the IsEnabled to
            // what the state requires
            if (_MainGraphDecorator is WPFMainGraphDecorator)
            {
                var wpfMainGraphDecorator = (WPFMainGraphDecorator)_MainGraphDecorator;
                wpfMainGraphDecorator.ExplicitlyDisableAutoStreamMemoryButton(false);
                wpfMainGraphDecorator.ExplicitlyDisableCustomMemoryButton(false);
            }

            base.Hide();

            // The count is lowered only after base.Hide, which mirrors the raise at the start of
            // Show.
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            }
        }


        //********************************************************************/
        protected override bool RequiresCompatibleFirmware()
        {
            // The test screen only opens against compatible firmware.
            return true;
        }


        //********************************************************************/
        protected override bool BinauralAndCircuitsAreIncompatible()
        {
            // The extra check adds to the base result and never clears an incompatibility the base
            // reported.
            bool result = base.BinauralAndCircuitsAreIncompatible();

            // In nFusion, if the sides are asymmetric and one side has 4 memories
            // the adjust button on each side is enabled
            // PWRCLOUD-2371
            if (State.CurrentSide == Side.Binaural
                && !result)
            {
                Memories leftMemories = State.GetHostInstrument(Side.Left).Memories;
                Memories rightMemories = State.GetHostInstrument(Side.Right).Memories;
                // For example, 4 left and 3 right memories count as incompatible, but 4 and 4, or
                // 3 and 2, do not.
                if ((leftMemories.Count >= 4
                    || rightMemories.Count >= 4)
                    && leftMemories.Count != rightMemories.Count)
                    return true;
            }

            return result;
        }


        //********************************************************************/
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                // These features are always off on this screen, whatever the base says.
                case FittingFeatures.Reports:
                case FittingFeatures.FrequencyScaling:
                case FittingFeatures.MicAndNoiseArrow:
                case FittingFeatures.HideCompleteButton:
                case FittingFeatures.DisableCompleteButton:
                case FittingFeatures.NfbInformationDialog:
                case FittingFeatures.NfbNotificationDialog:
                case FittingFeatures.PreferencesMenu:
                case FittingFeatures.ClientDependentData:
                case FittingFeatures.LegacyGraph:
                case FittingFeatures.UndoButton:
                case FittingFeatures.DifferencesFromModel:
                    return false;
                case FittingFeatures.ClassificationButton:
                    // Classification is refused while the screen is not showing. Otherwise the
                    // base decides.
                    if (false == IsShowing)
                        return false;
                    break;
            }
            return base.IsFeatureAvailable(feature);
        }


        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;
        private InspireFittingController _controller;
        private System.Windows.Controls.UserControl _view;
    }
}
