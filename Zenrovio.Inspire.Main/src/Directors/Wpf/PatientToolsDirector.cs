/*
 * Shows a patient tools screen without fitting graphs. While it is shown, each valid side is
 * switched to its star normal memory, and on Hide each side goes back to the memory it was on when
 * the screen opened. CreateViewModel resolves the view model from a child container and forwards
 * any pending navigation subtype. Show forwards that subtype again on later visits. Activation
 * attaches the self-diagnosis manager to the self-check view model and binds the view;
 * deactivation detaches it. The two entry-memory fields carry state from Show to Hide and are
 * zeroed at the end of each Hide.
 */
using System;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.PatientTools;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class PatientToolsDirector : NonGraphFittingScreenDirector
    {
        private PatientToolsViewModel _viewModel;
        private PatientToolsView _mainView;
        /// <summary>
        /// Entry-memory indices recorded by Show and used as return targets by Hide. A side that is
        /// not valid keeps 0.
        /// </summary>
        private int _rightSideMemoryThatWasActiveUponEntering;
        private int _leftSideMemoryThatWasActiveUponEntering;

        public PatientToolsDirector(InspireFittingController fittingController)
            : base(fittingController)
        {
        }

        protected override string GetTitle()
        {
            return string.Empty;
        }

        protected override FrameworkElement CreateLowerContent()
        {
            // A NaN width and height means automatic sizing in WPF, so the view fills the space
            // its container gives it.
            _mainView = new PatientToolsView()
                        {
                            Width = double.NaN,
                            Height = double.NaN
                        };
            return _mainView;
        }

        /// <summary>
        /// This is null when the base holds no view model or one of another type, which is why
        /// activation and deactivation check it.
        /// </summary>
        private PatientToolsViewModel CurrentViewModel => base.CurrentViewModel as PatientToolsViewModel;

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            _viewModel = _Container.GetExportedValue<PatientToolsViewModel>();

            // None means no navigation was requested, so only a real subtype is passed on.
            if (_Controller.NavigateToFittingViewSubType != FittingViewSubType.None)
            {
                _viewModel.SetViewToNavigateTo(_Controller.NavigateToFittingViewSubType);
            }

            return _viewModel;
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.SelfCheckViewModel.SelfCheckManager = Controller.Model.FittingDataManager.SelfDiagnosisManager;
                CurrentViewModel.IsActive = true;
            }

            // The data context is assigned even when the view model is null, which leaves the view
            // unbound.
            _mainView.DataContext = CurrentViewModel;
        }

        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
                // The steps run in reverse of activation: the view model is made inactive before
                // its self-check manager is removed.
                CurrentViewModel.SelfCheckViewModel.SelfCheckManager = null;
            }

            base.DeActivateCurrentViewModel();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            return base.IsFeatureAvailable(feature);
        }

        protected override bool AreCircuitsIncompatible()
        {
            return false;
        }

        protected override bool BinauralAndCircuitsAreIncompatible()
        {
            return false;
        }

        public override void Show()
        {
            // This covers visits where the view model already exists, so a navigation request made
            // after creation still takes effect.
            if (_viewModel != null && _Controller.NavigateToFittingViewSubType != FittingViewSubType.None)
            {
                _viewModel.SetViewToNavigateTo(_Controller.NavigateToFittingViewSubType);
            }

            // With both sides valid, both memories are switched silently and a single binaural
            // memory-changed event is raised with the right side's index. For example, right on 2
            // and left on 3 with star normal 0 on both: 2 and 3 are stored, both sides move to 0,
            // and one event reports 0.
            if (State.RightContext.IsValidContext && State.LeftContext.IsValidContext)
            {
                _rightSideMemoryThatWasActiveUponEntering = State.RightContext.CurrentMemoryIndex;
                _leftSideMemoryThatWasActiveUponEntering = State.LeftContext.CurrentMemoryIndex;

                var starNormMemoryRight = State.RightContext.Instrument.FindStarNormalMemoryIndex();
                var starNormMemoryLeft = State.LeftContext.Instrument.FindStarNormalMemoryIndex();

                State.RightContext.SetCurrentMemoryWithoutEvents(starNormMemoryRight);
                State.LeftContext.SetCurrentMemoryWithoutEvents(starNormMemoryLeft);
                _State.FireMemoryChanged(starNormMemoryRight, Side.Binaural);
            }
            else if (State.RightContext.IsValidContext)
            {
                _rightSideMemoryThatWasActiveUponEntering = State.RightContext.CurrentMemoryIndex;
                State.RightContext.SetCurrentMemory(State.RightContext.Instrument.FindStarNormalMemoryIndex());
            }
            else if (State.LeftContext.IsValidContext)
            {
                _leftSideMemoryThatWasActiveUponEntering = State.LeftContext.CurrentMemoryIndex;
                State.LeftContext.SetCurrentMemory(State.LeftContext.Instrument.FindStarNormalMemoryIndex());
            }

            base.Show();
        }

        public override void Hide()
        {
            if (State.RightContext.IsValidContext)
            {
                // Position is null when the instrument has no such adjustment, and null == 0 is
                // false, so the entry memory is kept. When the position is 0 and the entry memory
                // is custom, the return target becomes memory 0. For example, entering on custom
                // memory 3 leads back to 0.
                var remoteProgAdjustment = State.RightFittingInstrument.GetAdjustment("CloudRemoteProgrammingEnabled")?.Position;
                bool isCustomMemFound = remoteProgAdjustment == 0 && State.RightFittingInstrument.Instrument.GetMemory(_rightSideMemoryThatWasActiveUponEntering).IsCustomMemory;

                if (isCustomMemFound)
                {
                    _rightSideMemoryThatWasActiveUponEntering = 0;
                }
            }

            if (State.LeftContext.IsValidContext)
            {
                var remoteProgAdjustment = State.LeftFittingInstrument.GetAdjustment("CloudRemoteProgrammingEnabled")?.Position;
                bool isCustomMemFound = remoteProgAdjustment == 0 && State.LeftFittingInstrument.Instrument.GetMemory(_leftSideMemoryThatWasActiveUponEntering).IsCustomMemory;

                if (isCustomMemFound)
                {
                    _leftSideMemoryThatWasActiveUponEntering = 0;
                }
            }

            // A shared binaural switch happens only when both sides return to the same index.
            // Otherwise each valid side is set to its own memory.
            if (State.RightContext.IsValidContext && State.LeftContext.IsValidContext &&_rightSideMemoryThatWasActiveUponEntering == _leftSideMemoryThatWasActiveUponEntering)
            {
                // Both sides are switched silently and then one binaural event is raised, as in
                // Show.
                State.RightContext.SetCurrentMemoryWithoutEvents(_rightSideMemoryThatWasActiveUponEntering);
                State.LeftContext.SetCurrentMemoryWithoutEvents(_leftSideMemoryThatWasActiveUponEntering);
                _State.FireMemoryChanged(_rightSideMemoryThatWasActiveUponEntering, Side.Binaural);
            }
            else if (State.RightContext.IsValidContext)
            {
                State.RightContext.SetCurrentMemory(_rightSideMemoryThatWasActiveUponEntering);
                if (State.LeftContext.IsValidContext)
                {
                    State.LeftContext.SetCurrentMemory(_leftSideMemoryThatWasActiveUponEntering);
                }
            }
            else if (State.LeftContext.IsValidContext)
            {
                State.LeftContext.SetCurrentMemory(_leftSideMemoryThatWasActiveUponEntering);
            }

            // Zeroing means a side that becomes valid only later does not return to a stale index.
            _rightSideMemoryThatWasActiveUponEntering = 0;
            _leftSideMemoryThatWasActiveUponEntering = 0;

            base.Hide();
        }
    }
}
