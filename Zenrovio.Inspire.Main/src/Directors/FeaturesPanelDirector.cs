/*
 * Hosts a features screen that has no graph and drives live signal data on it. The view model is
 * built from the sides whose instrument can stream real-time data. While the screen is shown, the
 * director listens for memory, memory-enabled and live-disconnected changes, and Hide removes the
 * same three handlers, so Show and Hide must stay paired. Activation starts demo-room streaming
 * for the current side and feeds each sample to the view model; deactivation stops it on every
 * supported side. Feature selections (directional, speech, acoustic signatures) are cleared when
 * the memory changes or is hidden, and carried across when the user switches sides.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Features;
using System;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{
    class FeaturesPanelDirector : NonGraphFittingScreenDirector
    {
        /// <summary>
        /// Set in CreateLowerContent and then read by Show, Hide and every handler to close or
        /// refresh balloons and mirror the memory-enabled flag.
        /// </summary>
        private FeaturesView _MainPanel;
        /// <summary>
        /// Starts at -1 so no real memory index matches before Show copies the state's index;
        /// State_MemoryChanged compares against it to decide whether selections must be cleared.
        /// </summary>
        private int _currentMemoryIndex = -1;

        public FeaturesPanelDirector(InspireFittingController controller) : base(controller) { }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.Features_Title);
        }

        /// <summary>
        /// Each call builds a new view and stores it, replacing whatever panel the other members
        /// were using.
        /// </summary>
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new FeaturesView();
            // Set the Width to NaN to allow the LowerContent control to define the width
            _MainPanel.Height = double.NaN;
            _MainPanel.Width = double.NaN;
            return _MainPanel;
        }

        public override void ShowCompletely()
        {
            base.ShowCompletely();
        }

        public override void Show()
        {
            // These subscriptions are undone in Hide; the removal there matches by method and
            // target, so the new delegate instances created there remove these handlers.
            State.MemoryChanged += new Zenrovio.Inspire.Framework.MVC.FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
            State.CurrentMemoryEnabledChanged += new EventHandler(State_CurrentMemoryEnabledChanged);
            Controller.CommServices.GetInterface<IConnectionStatusServices>().LiveDisconnectedModeChanged += new Framework.Communications.LiveDisconnectedModeChangedEventHandler(Instance_LiveDisconnectedModeChanged);
            base.Show();
            
            // These steps come after base.Show. Storing the current memory index here means a
            // later MemoryChanged event for the same memory does not clear the user's selections.
            _MainPanel.IntializeBalloons();
            this._MainPanel.IsCurrentMemoryEnabled = State.IsCurrentMemoryEnabled;
            this._currentMemoryIndex = State.CurrentMemoryIndex;
            if (_MainPanel != null)
                _MainPanel.ResizeUpperAndLowerPanels();
        }

        /// <summary>
        /// Forwards the side and its live-disconnected mode to the view model; the event is dropped
        /// when there is no FeaturesViewModel.
        /// </summary>
        private void Instance_LiveDisconnectedModeChanged(Side side, bool inLiveDisconnectedMode)
        {
            if (CurrentViewModel != null)
                CurrentViewModel.OnLiveDisconnectedModeChanged(side, inLiveDisconnectedMode);
        }
        /// <summary>
        /// Selections are reset only when the memory differs or the binaural circuits are
        /// incompatible; e.g. stored index 2, event for 2 with compatible circuits, so nothing is
        /// cleared and only OnMemoryChanged runs. The view model is notified in every case.
        /// </summary>
        private void State_MemoryChanged(int memoryIndex, Side side)
        {
            if (memoryIndex != this._currentMemoryIndex || State.BinauralCircuitsIncompatible)
            {
                this._currentMemoryIndex = memoryIndex;
                UnselectCurrentFeature();
                this._MainPanel.CloseBalloons();
                _MainPanel.IsCurrentMemoryEnabled = State.IsCurrentMemoryEnabled;
            }

            if (CurrentViewModel != null)
            {
                CurrentViewModel.OnMemoryChanged();
            }
        }
        /// <summary>
        /// Unlike a memory change, any enabled-state change closes balloons and clears selections
        /// without checking the memory index.
        /// </summary>
        private void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
        {
            _MainPanel.CloseBalloons();
            UnselectCurrentFeature();
            _MainPanel.IsCurrentMemoryEnabled = State.IsCurrentMemoryEnabled;
        }
        /// <summary>
        /// Clears the directional and speech selections and every acoustic signature's IsSelected;
        /// does nothing when there is no view model.
        /// </summary>
        private void UnselectCurrentFeature()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsDirectionalSelected = false;
                CurrentViewModel.IsSpeechSelected = false;
                foreach (FeaturesViewModel.AcousticSignatureViewModel vm in CurrentViewModel.AcousticSignatures)
                {
                    vm.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// After unsubscribing and base.Hide, stops the animation, closes balloons and clears
        /// selections, so the screen reopens with nothing selected.
        /// </summary>
        public override void Hide()
        {
            State.MemoryChanged -= new Zenrovio.Inspire.Framework.MVC.FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
            State.CurrentMemoryEnabledChanged -= new EventHandler(State_CurrentMemoryEnabledChanged);
            Controller.CommServices.GetInterface<IConnectionStatusServices>().LiveDisconnectedModeChanged -= new Framework.Communications.LiveDisconnectedModeChangedEventHandler(Instance_LiveDisconnectedModeChanged);
            base.Hide();

            _MainPanel.StopAnimation();
            _MainPanel.CloseBalloons();
            UnselectCurrentFeature();
        }

        /// <summary>
        /// Casts with "as", so it yields null when the base has no view model or one of another
        /// type; the callers here check for that.
        /// </summary>
        private FeaturesViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as FeaturesViewModel;
            }
        }
        /// <summary>
        /// Collects the real-time sides: a live-disconnected side counts only if it has an
        /// instrument whose definition supports the RealTime feature, any other side only if the
        /// real-time manager supports it. E.g. left live-disconnected with a supporting instrument
        /// and right connected but unsupported gives Left alone.
        /// </summary>
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            SideHelper realTimeSides = new SideHelper();
            foreach (Side side in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                FittingInstrument fittedInstrument = State.FittingDataManager.GetInstrument(side);
                if (fittedInstrument.Source == FittingInstrumentSource.LiveDisconnected)
                {
                    if (fittedInstrument.Instrument != null &&
                        fittedInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealTime))
                        realTimeSides.Add(side);
                }
                else
                {
                    if (State.FittingDataManager.RealTimeManager.IsRealTimeSupported(side))
                        realTimeSides.Add(side);
                }
            }
            // The "as" cast passes null to the view models if the provider is of another type.
            DataContextServiceProvider dataContextServiceProvider =  serviceProvider as DataContextServiceProvider;
            FeaturesViewModel currentViewModel = new FeaturesViewModel(realTimeSides.Side,
                new AFIViewModel(dataContextServiceProvider),
                new SelfCheckViewModel(dataContextServiceProvider),
                dataContextServiceProvider);
            return currentViewModel;
        }

        /// <summary>
        /// Marks the view model active, listens for real-time samples and starts streaming for the
        /// current side; a side that is not valid counts as not simulated, so IsSideSimulated is
        /// asked only about valid sides. DataContext is set even when the view model is null.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
                // Paired with the removal in DeActivateCurrentViewModel; the handler only forwards
                // samples while a view model exists.
                State.FittingDataManager.RealTimeManager.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(RealTimeManager_RealTimeDataAvailable);
                StartRealTimeForCurrentSide();

                bool leftSideSimulated = false;
                if (State.IsSideValid(Side.Left))
                {
                    leftSideSimulated = State.IsSideSimulated(Side.Left);
                }
                bool rightSideSimulated = false;
                if (State.IsSideValid(Side.Right))
                {
                    rightSideSimulated = State.IsSideSimulated(Side.Right);
                }
                CurrentViewModel.SetIsSimulated(leftSideSimulated, rightSideSimulated);
            }
            _MainPanel.DataContext = CurrentViewModel;
        }
        /// <summary>
        /// Reverses activation: stops listening, stops streaming on every supported side rather
        /// than just the current one, then marks the view model inactive before the base runs.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                State.FittingDataManager.RealTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(RealTimeManager_RealTimeDataAvailable);
                StopRealTimeForAllSides();
                CurrentViewModel.IsActive = false;
            }
            base.DeActivateCurrentViewModel();
        }
        /// <summary>
        /// Moves each selection from the old side's view model to this one. If the new side
        /// supports the feature the selection is transferred, otherwise it is only cleared.
        /// Acoustic signatures are paired by GainReductionAdjustmentName using the first match, and
        /// unmatched ones are left alone. E.g. directional selected on the old side but unsupported
        /// here clears it and closes balloons.
        /// </summary>
        protected override void CopySettingsFromOtherSideViewModel(object oldViewModel)
        {
            if (CurrentViewModel != null)
            {
                // The old view model must be a FeaturesViewModel; the direct cast throws
                // otherwise.
                FeaturesViewModel oldCurrentViewModel = (FeaturesViewModel)oldViewModel;

                bool isControlDisabledResult = false;
                bool isControlTransferedResult = false;
                if (oldCurrentViewModel.IsDirectionalSelected && CurrentViewModel.IsDirectionalSupported)
                {
                    isControlTransferedResult = true;
                    CurrentViewModel.IsDirectionalSelected = true;
                    oldCurrentViewModel.IsDirectionalSelected = false;
                }
                else if (oldCurrentViewModel.IsDirectionalSelected && !CurrentViewModel.IsDirectionalSupported)
                {
                    isControlDisabledResult = true;
                    oldCurrentViewModel.IsDirectionalSelected = false;
                }
                if (oldCurrentViewModel.IsSpeechSelected && CurrentViewModel.IsSpeechSupported)
                {
                    isControlTransferedResult = true;
                    CurrentViewModel.IsSpeechSelected = true;
                    oldCurrentViewModel.IsSpeechSelected = false;
                }
                else if (oldCurrentViewModel.IsSpeechSelected && !CurrentViewModel.IsSpeechSupported)
                {
                    isControlDisabledResult = true;
                    oldCurrentViewModel.IsSpeechSelected = false;
                }
                // Each current signature scans the old list for the same name, so the work grows
                // with the product of both list lengths.
                foreach (FeaturesViewModel.AcousticSignatureViewModel currentViewModelsVm in CurrentViewModel.AcousticSignatures)
                {
                    FeaturesViewModel.AcousticSignatureViewModel oldViewModelsVm = null;
                    foreach (FeaturesViewModel.AcousticSignatureViewModel oldViewModelVM in oldCurrentViewModel.AcousticSignatures)
                    {
                        if (currentViewModelsVm.GainReductionAdjustmentName.Equals(oldViewModelVM.GainReductionAdjustmentName))
                        {
                            oldViewModelsVm = oldViewModelVM;
                            break;
                        }
                    }

                    if (oldViewModelsVm != null)
                    {
                        if (oldViewModelsVm.IsSelected && currentViewModelsVm.HasAdjustmentChoices)
                        {
                            isControlTransferedResult = true;
                            currentViewModelsVm.IsSelected = true;
                            oldViewModelsVm.IsSelected = false;
                        }
                        else if (oldViewModelsVm.IsSelected && !currentViewModelsVm.HasAdjustmentChoices)
                        {
                            isControlDisabledResult = true;
                            oldViewModelsVm.IsSelected = false;
                        }
                    }
                }
                // Both flags can be set in one call; balloons are closed before the current one is
                // refreshed.
                if (isControlDisabledResult)
                    _MainPanel.CloseBalloons();

                if (isControlTransferedResult)
                    _MainPanel.RefreshCurrentBalloon();
            }
        }
        /// <summary>
        /// Iterates the single sides of the current side, both for a binaural selection, and starts
        /// demo-room streaming only where real time is supported.
        /// </summary>
        private void StartRealTimeForCurrentSide()
        {
            RealTimeManager realTimeManager = State.FittingDataManager.RealTimeManager;
            foreach (Side monauralSide in new SideHelper(State.CurrentSide).SingleSideIterator)
            {
                if (realTimeManager.IsRealTimeSupported(monauralSide))
                    realTimeManager.StartRealTimeForDemoRoom(monauralSide);
            }
        }
        /// <summary>
        /// Calls stop on every supported side without a support check.
        /// </summary>
        private void StopRealTimeForAllSides()
        {
            foreach (Side monauralSide in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                State.FittingDataManager.RealTimeManager.StopRealTimeForDemoRoom(monauralSide);
            }
        }
        /// <summary>
        /// Passes the sample's side and data straight to the view model when one exists.
        /// </summary>
        private void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            if (CurrentViewModel != null)
                CurrentViewModel.SetLatestRealTime(e.Side, e.Data);
        }
        /// <summary>
        /// After the base handles the switch, streaming is restarted so only the new current side
        /// streams. The view model is told the new side, and a directional selection the new side
        /// cannot support is dropped with its balloon closed.
        /// </summary>
        protected override void State_SideChanged(object sender, EventArgs e)
        {
            base.State_SideChanged(sender, e);
            
            StopRealTimeForAllSides();
            StartRealTimeForCurrentSide();

            if (CurrentViewModel != null)
            {
                CurrentViewModel.OnSideChanged(State.CurrentSide);
                if (CurrentViewModel.IsDirectionalSelected && !CurrentViewModel.IsDirectionalSupported)
                {
                    _MainPanel.CloseBalloons();
                    CurrentViewModel.IsDirectionalSelected = false;
                }
                
            }
            _MainPanel.IsCurrentMemoryEnabled = State.IsCurrentMemoryEnabled;
            _MainPanel.RefreshCurrentBalloon();
        }

        /// <summary>
        /// ImportCogniHearConfig is never offered on this screen; every other feature is decided by
        /// the base.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            if (feature == FittingFeatures.ImportCogniHearConfig)
            {
                return false;
            }
            return base.IsFeatureAvailable(feature);
        }
    }

}
