namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.FittingViews.WPF.Audiometer;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.MVC;
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Windows;
    using System.Windows.Controls;
    using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

    /// <summary>
    /// Director for the audiometer.
    /// </summary>
    public class AudiometerDirector : FittingMainDirector {
        private CompositionContainer _container = null;

        // Panel for the audiometer
        protected UserControl _mainPanel = null;

        /// <summary>
        /// Snapshot of the side, star memories and mute flags taken in Show. Hide uses it to put
        /// the fitting back as it was, then resets the side to None and both memory indices to 0.
        /// </summary>
        private Side _sideThatWasActiveUponEnteringAudiometer = Side.None;
        private Int32 _rightSideMemoryThatWasActiveUponEnteringAudiometer = 0;
        private Int32 _leftSideMemoryThatWasActiveUponEnteringAudiometer = 0;
        private Boolean _rightSideMutedUponEnteringAudiometer = false;
        private Boolean _leftSideMutedUponEnteringAudiometer = false;

        /// <summary>
        /// Either manager stays null when its side is not in the supported side, so every use has
        /// to tolerate null.
        /// </summary>
        private InSituAudiometerManager _leftAudiometerManager;
        private InSituAudiometerManager _rightAudiometerManager;

        /// <summary>
        /// Remembers whether the screen was showing when a pre-instrument-change hide happened, so
        /// the post-change handler can show it again.
        /// </summary>
        private Boolean _overriddenIsShowing;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiometerDirector"/> class.
        /// </summary>
        /// <param name="controller">
        /// The inspire fitting controller.
        /// </param>
        public AudiometerDirector(InspireFittingController controller) : base(controller) {
            // The child container lives as long as this director and is disposed in Dispose.
            this._container = controller.CreateFittingChildContainer();
            var currentSideProvider = this._container.GetExportedValue<ICurrentSideProvider>();

            // An ear only gets an in-situ audiometer manager when the supported side includes it.
            if (State.SupportedSide.IsSideIncluded(Side.Left)) {
                this._leftAudiometerManager = new InSituAudiometerManager(controller.FittingModel.FittingDataManager, Side.Left, currentSideProvider);
            }

            if (State.SupportedSide.IsSideIncluded(Side.Right)) {
                this._rightAudiometerManager = new InSituAudiometerManager(controller.FittingModel.FittingDataManager, Side.Right, currentSideProvider);
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        protected override String GetTitle() {
            return "zAudiometer";
        }

        /// <summary>
        /// Shows the panel then sets the side to the active side.
        /// </summary>
        public override void Show() {

            // Recorded before any side gesture below changes the current side, so Hide can return
            // to the side the user came from.
            this._sideThatWasActiveUponEnteringAudiometer = this.State.CurrentSide;

            this.State.ShowingMonauralOnlyScreen = true;

            this._MainGraphDecorator.SetBinauralSelectEnabled(false);

            // Each side's manager is registered together with the other side's manager. The
            // counterpart can be null on a monaural fitting.
            this._MainGraphDecorator.SetAudiometerManager(this._leftAudiometerManager, Side.Left, this._rightAudiometerManager);
            this._MainGraphDecorator.SetAudiometerManager(this._rightAudiometerManager, Side.Right, this._leftAudiometerManager);
            this._leftAudiometerManager?.AddEstimatedPointOnATLCurve();
            this._rightAudiometerManager?.AddEstimatedPointOnATLCurve();

            // The audiometer is monaural only, so a binaural selection is narrowed to one ear.
            // Which ear depends on CROS devices, in-situ support, the R3_3 left firmware and
            // open-ear plumbing.
            switch (this.State.CurrentSide) {
                case Side.Both:
                    // A CROS device on one side selects that side. The right side is checked
                    // first.
                    if (this.State.RightContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros) {
                        this.Controller.Gesture_SelectRightSideButtonClicked();
                    } else if (this.State.LeftContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros) {
                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                    } else {
                        // The right ear is preferred when it supports in-situ or the application
                        // is not in full mode. Otherwise the left ear is selected.
                        if (this.State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InSitu) ||
                            !AppController.Instance.InspireIsInFullMode) {
                            if (!this.State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.IsOpenEar) {
                                this.Controller.Gesture_SelectRightSideButtonClicked();
                            } else {
                                // When the right ear is open, the left ear is used only if it runs
                                // R3_3, can do in-situ and is not open. In every other case the
                                // right ear is kept.
                                if ((this.State.LeftContext.Instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.R3_3) &&
                                    (this.State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InSitu) ||
                                    !AppController.Instance.InspireIsInFullMode)) {
                                    if (!this.State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.IsOpenEar) {
                                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                                    } else {
                                        this.Controller.Gesture_SelectRightSideButtonClicked();
                                    }
                                } else {
                                    this.Controller.Gesture_SelectRightSideButtonClicked();
                                }
                            }
                        } else {
                            this.Controller.Gesture_SelectLeftSideButtonClicked();
                        }
                    }
                    break;
                case Side.Right:
                    // A single-ear selection is switched to the other ear only when the fitting is
                    // binaural, the current ear cannot show the in-situ view and the other ear
                    // can.
                    if (this.State.SupportedSide == Side.Both && !this.IsInSituViewAvailable(this.State.RightContext) &&
                        this.IsInSituViewAvailable(this.State.LeftContext)) {
                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                    }
                    break;
                case Side.Left:
                    if (this.State.SupportedSide == Side.Both && !this.IsInSituViewAvailable(this.State.LeftContext) &&
                        this.IsInSituViewAvailable(this.State.RightContext)) {
                        this.Controller.Gesture_SelectRightSideButtonClicked();
                    }
                    break;
            }

            // Runs after the side gestures so the side rules apply to the final ear choice.
            this.EnforceSideRules();

            // Keeps the chosen ear from being changed by an instrument connection while the
            // audiometer is open. Hide clears this first.
            this.State.LockCurrentSideOnInstrumentConnect = true;

            this._MainGraphDecorator.SetBestFitTargetMatchVisible(false);

            // disable star memory button. Save off the current star memory to restore it later
            if (this.State.RightContext.IsValidContext) {
                // The current memory is saved before switching to the star normal memory, and the
                // memory buttons stay disabled until Hide.
                this._rightSideMemoryThatWasActiveUponEnteringAudiometer = this.State.RightContext.CurrentMemoryIndex;
                this.State.RightContext.SetCurrentMemory(this.State.RightContext.Instrument.FindStarNormalMemoryIndex());
                this._MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Right, false);
                this._MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Right, false, false);
            }
            if (this.State.LeftContext.IsValidContext) {
                this._leftSideMemoryThatWasActiveUponEnteringAudiometer = this.State.LeftContext.CurrentMemoryIndex;
                this.State.LeftContext.SetCurrentMemory(this.State.LeftContext.Instrument.FindStarNormalMemoryIndex());
                this._MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Left, false);
                this._MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Left, false, false);

            }

            // Every supported ear is muted and external mute toggling is blocked. The earlier mute
            // state is saved per side so Hide can restore it.
            switch (this.State.SupportedSide) {
                case Side.Left:
                    this._leftSideMutedUponEnteringAudiometer = this.LeftMuteSideManager.MuteActive;
                    this.LeftMuteSideManager.SetMuteState(true);
                    this.LeftMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
                case Side.Right:
                    this._rightSideMutedUponEnteringAudiometer = this.RightMuteSideManager.MuteActive;
                    this.RightMuteSideManager.SetMuteState(true);
                    this.RightMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
                case Side.Both:
                    this._leftSideMutedUponEnteringAudiometer = this.LeftMuteSideManager.MuteActive;
                    this.LeftMuteSideManager.SetMuteState(true);
                    this.LeftMuteSideManager.SetExternalMuteEnabledOverride(false, true);

                    this._rightSideMutedUponEnteringAudiometer = this.RightMuteSideManager.MuteActive;
                    this.RightMuteSideManager.SetMuteState(true);
                    this.RightMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
            }

            // The raw graph view is used while measuring. Hide switches back to the smooth view.
            GetWpfMainGraphDecorator()?.ShowGraphsBasedOnCurrentViewType(FittingGraphType.Audiometer);

            base.Show();
        }

        /// <summary>
        /// Hides the audiometer panel.
        /// </summary>
        public override void Hide() {
            // Unlocks the side first so the side restore gestures below can take effect.
            this.State.LockCurrentSideOnInstrumentConnect = false;
            ((AudiometerViewModel)this.CurrentViewModel).IsActive = false;

            // Binaural selection is restored only when the screen was entered on both sides.
            if (this._sideThatWasActiveUponEnteringAudiometer == Side.Both) {
                this._MainGraphDecorator.RestoreBinauralSupportedSide();
            }

            // see if the side changed.
            // we check to see if the side changed because the wizard might have changed the current side without our knowledge
            if (this._sideThatWasActiveUponEnteringAudiometer != this.State.CurrentSide) {
                // Side.None has no case, so if Show never ran, no side gesture is made.
                switch (this._sideThatWasActiveUponEnteringAudiometer) {
                    case Side.Both:
                        this.Controller.Gesture_SelectBinauralSideButtonClicked();
                        break;
                    case Side.Left:
                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                        break;
                    case Side.Right:
                        this.Controller.Gesture_SelectRightSideButtonClicked();
                        break;
                }
            }

            // Mirrors Show: the external mute override is released before each side's saved mute
            // state is reapplied.
            switch (this.State.SupportedSide) {
                case Side.Left:
                    this.LeftMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    this.LeftMuteSideManager.SetMuteState(this._leftSideMutedUponEnteringAudiometer);
                    break;
                case Side.Right:
                    this.RightMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    this.RightMuteSideManager.SetMuteState(this._rightSideMutedUponEnteringAudiometer);
                    break;
                case Side.Both:
                    this.LeftMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    this.LeftMuteSideManager.SetMuteState(this._leftSideMutedUponEnteringAudiometer);

                    this.RightMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    this.RightMuteSideManager.SetMuteState(this._rightSideMutedUponEnteringAudiometer);
                    break;
            }

            //  if we are supported Side.Both, and the two memories that were active upon entering the audiometer
            // were the same... (i.ie. we left the audiometer on Side.Both), restore the memory index on both sides
            if (this.State.RightContext.IsValidContext &&
                this.State.LeftContext.IsValidContext &&
                this._rightSideMemoryThatWasActiveUponEnteringAudiometer == this._leftSideMemoryThatWasActiveUponEnteringAudiometer) {
                // Equal indices are set without per-side events, followed by one Both-side memory
                // change event, so listeners are notified once for both sides instead of once per
                // side.
                this.State.RightContext.SetCurrentMemoryWithoutEvents(this._rightSideMemoryThatWasActiveUponEnteringAudiometer);
                this.State.LeftContext.SetCurrentMemoryWithoutEvents(this._leftSideMemoryThatWasActiveUponEnteringAudiometer);
                this._State.FireMemoryChanged(this._rightSideMemoryThatWasActiveUponEnteringAudiometer, Side.Both);
            } else {
                // otherwise, restore each memory side individually
                if (this.State.RightContext.IsValidContext) {
                    this.State.RightContext.SetCurrentMemory(this._rightSideMemoryThatWasActiveUponEnteringAudiometer);
                }
                if (this.State.LeftContext.IsValidContext) {
                    this.State.LeftContext.SetCurrentMemory(this._leftSideMemoryThatWasActiveUponEnteringAudiometer);
                }
            }
            // enable memory buttons again
            if (this.State.RightContext.IsValidContext) {
                this._MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Right, true);
                this._MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Right, true, false);
            }
            if (this.State.LeftContext.IsValidContext) {
                this._MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Left, true);
                this._MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Left, true, false);
            }

            this._MainGraphDecorator.SetBestFitTargetMatchVisible(true);

            this._MainGraphDecorator.SetBinauralSelectEnabled(true);

            this.State.ShowingMonauralOnlyScreen = false;
            // The saved snapshot is cleared so a later Hide without a matching Show does not
            // restore stale values.
            this._sideThatWasActiveUponEnteringAudiometer = Side.None;
            this._rightSideMemoryThatWasActiveUponEnteringAudiometer = 0;
            this._leftSideMemoryThatWasActiveUponEnteringAudiometer = 0;

            ((WPFMainGraphDecorator)this._MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.Graph);

            // Detaches both managers from the graph decorator so the graphs stop using them after
            // the screen closes.
            this._MainGraphDecorator.SetAudiometerManager(null, Side.Left, null);
            this._MainGraphDecorator.SetAudiometerManager(null, Side.Right, null);

            base.Hide();
        }

        /// <summary>
        /// Disposes the composition container and the director.
        /// </summary>
        public override void Dispose() {
            // The container is disposed before the base so that base teardown does not see a
            // disposed container.
            this._container.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Determines whether or not binaural controls should be enabled.
        /// Return whether or not binaural is possible.
        /// </summary>
        public override Boolean BinauralSupported => false;

        /// <summary>
        /// Creates and returns the panel for the audiometer.
        /// </summary>
        /// <returns> The panel for the audiometer.</returns>
        protected override FrameworkElement CreateLowerContent() {
            this._mainPanel = new AudiometerView();
            return this._mainPanel;
        }

        /// <summary>
        /// Determines whether or not the circuit types of the left and right sides are incompatible... I.E. like an IO and a BTE
        /// </summary>
        protected override Boolean AreCircuitsIncompatible() {
            return false;
        }

        /// <summary>
        /// Happens just before the fitting instrument manager is about to deliver a new Instrument.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// not used.
        /// </param>
        protected override void OnPreInstrumentChanged(Object sender, EventArgs e) {
            // Hides the screen completely before the instrument changes, so the cleanup in Hide
            // still runs against the old contexts and instruments.
            base.OnPreInstrumentChanged(sender, e);

            // hide this director before the instrument changed so that it can do
            // what ever cleanup it needs to do with the currnet context and instruments.
            this._overriddenIsShowing = this.IsShowing;
            this.HideCompletely();
        }

        /// <summary>
        /// Post instrument changed handler.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// not used.
        /// </param>
        protected override void OnPostInstrumentChanged(Object sender, EventArgs e) {
            base.OnPostInstrumentChanged(sender, e);

            // we should restore this director to the original show or hide state
            // after the instrumentManager is done giving the new instrument out.
            if (this.IsShowing || this._overriddenIsShowing) {
                this.ShowCompletely();
            }

            this._overriddenIsShowing = false;
        }

        /// <summary>
        /// create the view model
        /// </summary>
        /// <param name="serviceProvider"> The service provider. </param>
        /// <returns> The created view model. </returns>
        protected override Object CreateViewModel(IServiceProvider serviceProvider) {
            var modelContext = this._container.GetExportedValue<IFittingViewModelContext>();
            var currentSideProvider = this._container.GetExportedValue<ICurrentSideProvider>();
            var acousticViewModel = ((WPFMainGraphDecorator)this._MainGraphDecorator).UpperGraphsViewModel.LaunchAcousticOptionsViewModel;
            var audiometerViewModel = new AudiometerViewModel(modelContext,
                                                              currentSideProvider,
                                                              this._leftAudiometerManager,
                                                              this._rightAudiometerManager,
                                                              acousticViewModel);

            return audiometerViewModel;
        }

        /// <summary>
        /// special handling for current view model
        /// </summary>
        protected override void ActivateCurrentViewModel() {
            if (this.CurrentViewModel is AudiometerViewModel hvm) {
                hvm.IsActive = true;
            }

            // The view model is bound only while it is active. Deactivation clears the
            // DataContext.
            this._mainPanel.DataContext = this.CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        /// <summary>
        /// special handling for current view model
        /// </summary>
        protected override void DeActivateCurrentViewModel() {
            if (this.CurrentViewModel is AudiometerViewModel hvm) {
                hvm.IsActive = false;
            }

            this._mainPanel.DataContext = null;
            base.DeActivateCurrentViewModel();
        }

        /// <summary>
        /// determines if a fitting feature is available
        /// </summary>
        /// <param name="feature">
        /// The feature.
        /// </param>
        /// <returns>
        /// The <see cref="Boolean"/>.
        /// </returns>
        public override Boolean IsFeatureAvailable(FittingFeatures feature) {
            // These adjustment, mute and toggle features are turned off while the audiometer
            // screen is active.
            switch (feature) {
                case FittingFeatures.DynamicAdjustments:
                case FittingFeatures.Modifiers:
                case FittingFeatures.ShowHideAudToolbar:
                case FittingFeatures.ShowHideAutofit:
                case FittingFeatures.ShowHideMemorySelect:
                case FittingFeatures.ShowHideVolumeSelect:
                case FittingFeatures.ToggleGraphType:
                case FittingFeatures.ToggleLeftMute:
                case FittingFeatures.ToggleRightMute:
                case FittingFeatures.ToggleTransducerTesting:
                    return false;
            }

            return base.IsFeatureAvailable(feature);
        }

        private Boolean IsInSituViewAvailable(SideContext sideContext) {
            // The in-situ view is always allowed outside full mode. In full mode it needs the
            // instrument to support the InSitu feature.
            return sideContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InSitu) ||
                   !AppController.Instance.InspireIsInFullMode;
        }

        /// <summary>
        /// Get the mute manager for the left side.
        /// </summary>
        private MuteSideManager LeftMuteSideManager => this.State.FittingDataManager.GetInstrument(Side.Left).MuteSideManager;

        /// <summary>
        /// Get the mute manager for the right side.
        /// </summary>
        private MuteSideManager RightMuteSideManager => this.State.FittingDataManager.GetInstrument(Side.Right).MuteSideManager;

    }
}
