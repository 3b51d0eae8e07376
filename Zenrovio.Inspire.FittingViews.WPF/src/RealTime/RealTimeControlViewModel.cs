/*
 * Drives the real-time toolbar: it exposes lazily created DelegateCommands to show or close the
 * real-time view, take single or averaged captures, play or pause, and open three drop-down menus,
 * and it links the three child menu view models back to itself. Almost no state lives here; most
 * properties and command predicates read from or write to IRealTimeProvider and its capture
 * manager on each call. Between SetActive and SetInactive it listens to provider, memory, view and
 * instrument events, and most of those handlers end in FireCanExecuteChangedOnAllMenuCommands so
 * that bindings ask each command again whether it is enabled. The play/pause CanExecute predicate
 * also has side effects: it pauses real time when the current state forbids it, and later resumes
 * only a pause it made itself.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Threading;
    using AdjustmentBinding;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
    using Zenrovio.Hia.Audiology.Instrument;

    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;

    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// The NonShared policy gives every MEF import its own instance, so each consumer has its own
    /// menu-open flags and command objects.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RealTimeControlViewModel : AdjustmentFittingViewModel
    {
        #region Fields
        /// <summary>
        /// Holds the real-time state this class reads; presentation, pause, ignored, polling and
        /// capture state are read from it on each use rather than cached.
        /// </summary>
        private readonly IRealTimeProvider _RealTimeProvider;
        private readonly RealTimeManager _RealTimeManager;
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;
        private IViewChanged _viewChangedProvider;
        /// <summary>
        /// Re-entrancy guard for the max-captures message in CanCapture; it is true only while
        /// DisplayInfo is running.
        /// </summary>
        private bool _isCanCaptureMsgShown = false;
        /// <summary>
        /// Loaded from the translator in SetActive; exposed through RealTimeControlToolTip.
        /// </summary>
        private string _realTimeControlToolTip;
        private bool _isRealTimeViewPresented;
        /// <summary>
        /// Each command field is created on the first read of its property and reused after that,
        /// so FireCanExecuteChanged always reaches the instance the view bound to.
        /// </summary>
        private DelegateCommand _realTimeButtonCommand;
        private DelegateCommand _closeRealTimeButtonCommand;
        private DelegateCommand _captureSingleCommand;
        private DelegateCommand _captureAvgCommand;
        private DelegateCommand _capturePlayPauseCommand;
        /// <summary>
        /// Open flags for the drop-down menus; the matching command sets them to true, and the view
        /// binding is what sets them back.
        /// </summary>
        private bool _viewsMenuIsOpen;
        private DelegateCommand _viewsMenuCommand;
        private bool _captureDisplayMenuIsOpen;
        private DelegateCommand _captureDisplayMenuCommand;
        private bool _displayMenuIsOpen;
        private DelegateCommand _displayMenuCommand;
        #endregion Fields

        /// <summary>
        /// Injected by MEF after construction, so it is not available inside the constructor; only
        /// CanCapture uses it, to show the max-captures message.
        /// </summary>
        [Import]
        public IDisplayServices DisplayServices { get; set; }

        #region Constructors

        /// <summary>
        /// MEF resolves every parameter; the three child menu view models get a back-reference to
        /// this instance so they can reach its state.
        /// </summary>
        [ImportingConstructor]
        public RealTimeControlViewModel(RealTimeManager realTimeManager,
            DisplayMenuViewModel displayMenuViewModel,
            CaptureDisplayMenuViewModel captureDisplayMenuViewModel,
            ViewsMenuViewModel viewsMenuViewModel,
            IRealTimeProvider realTimeProvider,
            IFittingViewModelContext context,
            ICurrentMemoryIndexProvider currentMemoryIndexProvider,
            IMemoryEnvironmentProvider memoryEnvironmentProvider,
            IViewChanged viewChangedProvider)
            : base(context)
        {
            _RealTimeManager = realTimeManager;
            this.DisplayMenuViewModel = displayMenuViewModel;
            this.DisplayMenuViewModel.RealTimeControlVM = this;

            this.CaptureDisplayMenuViewModel = captureDisplayMenuViewModel;
            this.CaptureDisplayMenuViewModel.RealTimeControlVM = this;

            this.ViewsMenuViewModel = viewsMenuViewModel;
            this.ViewsMenuViewModel.RealTimeControlVM = this;
            
            _RealTimeProvider = realTimeProvider;
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
            _viewChangedProvider = viewChangedProvider;
        }
        #endregion Constructors

        #region Activation/Deactivation
        /// <summary>
        /// Subscribes before doing the first refresh, so changes raised from the refresh onward are
        /// not missed; base.SetActive runs first and, in SetInactive, runs last.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            _RealTimeProvider.Mediator_RealTimeViewPresentedChanged += OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimePresentationAvailableChanged += OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimeIgnoredChanged += OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimeViewPausedChanged += OnViewPauseChanged;
            _RealTimeProvider.CaptureManager_CaptureOverTimeActiveChanged += OnCaptureOverTimeActiveChanged;
            _RealTimeProvider.CaptureManager_RealTimeForFittingRequestChanged += OnRealTimeForFittingRequestChanged;
            _RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged += OnRealTimeCurrentPollingChanged;

            // The tooltip is assigned to the field, so loading it raises no change notification.
            _realTimeControlToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTip_RealTimeIcon);

            // Changes made while this instance was inactive raised no events here, so the UI is
            // brought in line with the provider once now; the handler ignores its arguments, so
            // nulls are fine.
            OnUpdateUIState(null, null);
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            _viewChangedProvider.ViewChanged += _viewChangedProvider_ViewChanged;

            // Both sides are hooked whatever CurrentSide is, so switching sides needs no new
            // subscription.
            AttachToSameInstrumentConnectedChanged(GetInstrument(Side.Right));
            AttachToSameInstrumentConnectedChanged(GetInstrument(Side.Left));
        }

        /// <summary>
        /// Undoes exactly the subscriptions from SetActive; any handler left attached would keep
        /// this instance reachable from the provider and reacting to events while it is hidden.
        /// </summary>
        protected override void SetInactive()
        {
            _RealTimeProvider.Mediator_RealTimeViewPresentedChanged -= OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimePresentationAvailableChanged -= OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimeIgnoredChanged -= OnUpdateUIState;
            _RealTimeProvider.Mediator_RealTimeViewPausedChanged -= OnViewPauseChanged;
            _RealTimeProvider.CaptureManager_CaptureOverTimeActiveChanged -= OnCaptureOverTimeActiveChanged;
            _RealTimeProvider.CaptureManager_RealTimeForFittingRequestChanged -= OnRealTimeForFittingRequestChanged;
            _RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged -= OnRealTimeCurrentPollingChanged;
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            _viewChangedProvider.ViewChanged -= _viewChangedProvider_ViewChanged;

            DetachFromSameInstrumentConnectedChanged(GetInstrument(Side.Right));
            DetachFromSameInstrumentConnectedChanged(GetInstrument(Side.Left));
            base.SetInactive();
        }

        /// <summary>
        /// Hooks the event only when the fitting instrument wraps an actual instrument; when
        /// Instrument is null nothing is attached, and the detach method applies the same test.
        /// </summary>
        private void AttachToSameInstrumentConnectedChanged(FittingInstrument fittingInstrument)
        {
            if (fittingInstrument.Instrument != null)
            {
                fittingInstrument.SameInstrumentConnectedChanged += fittingInstrument_SameInstrumentConnectedChanged;
            }
        }

        private void DetachFromSameInstrumentConnectedChanged(FittingInstrument fittingInstrument)
        {
            if (fittingInstrument.Instrument != null)
            {
                fittingInstrument.SameInstrumentConnectedChanged -= fittingInstrument_SameInstrumentConnectedChanged;
            }
        }

        /// <summary>
        /// A change in instrument connection can change which commands are enabled, so every
        /// predicate is asked again.
        /// </summary>
        void fittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            FireCanExecuteChangedOnAllMenuCommands();
        }

        /// <summary>
        /// The predicates look at the instruments of CurrentSide (live state, coil memory,
        /// tinnitus), so a side change must ask them again.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            FireCanExecuteChangedOnAllMenuCommands();
        }

        void _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            // Unlike the memory-index handler, the re-query is queued on the calling thread's
            // dispatcher at Normal priority, so it runs after the current work returns rather than
            // inside the change notification.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                this.FireCanExecuteChangedOnAllMenuCommands()));
        }

        void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            FireCanExecuteChangedOnAllMenuCommands();
        }

        /// <summary>
        /// True only when an instrument is present, its firmware is at least Firmware.Forward, and
        /// its current memory's environment is a coil or loop one; a missing instrument or older
        /// firmware gives false.
        /// </summary>
        private bool IsInstrumentTeslaAndForwardWithCurrentMemoryACoil(FittingInstrument instrument)
        {
            if (instrument.Instrument != null)
            {
                if (instrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Forward))
                {
                    return instrument.CurrentMemory.MemoryEnvironment.IsCoilOrLoopEnvironment();
                }
            }
            return false;
        }
        /// <summary>
        /// True if any side included in CurrentSide matches; for example, with both sides selected
        /// and only the left side in a coil memory on new firmware, the result is true. The
        /// play/pause predicate uses it to force a pause.
        /// </summary>
        public bool IsEitherInstrumentTeslaAndForwardWithCurrentMemoryACoil
        {
            get
            {
                return ((CurrentSide.IsSideIncluded(Side.Left))&&(IsInstrumentTeslaAndForwardWithCurrentMemoryACoil(GetInstrument(Side.Left))))
                    || ((CurrentSide.IsSideIncluded(Side.Right)) && (IsInstrumentTeslaAndForwardWithCurrentMemoryACoil(GetInstrument(Side.Right))));
            }
        }

        /// <summary>
        /// True only when an instrument is present, it supports the tinnitus feature, and the
        /// memory controller for the current memory index has both the stimulus and microphone mute
        /// enabled.
        /// </summary>
        private bool IsInstrumentTinnitusEnabledAndMicrophoneOff(FittingInstrument instrument)
        {
            IAudiologyInstrument audiologyInstrument = instrument.Instrument;

            if (audiologyInstrument == null)
            {
                return false;
            }

            if (audiologyInstrument.SupportsTinnitusFeature())
            {
                ITinnitusMemoryController memoryController = audiologyInstrument.GetFeature<ITinnitusFeature>().GetMemoryController(instrument.CurrentMemoryIndex);

                return memoryController.StimulusEnabled && memoryController.MicrophoneMuteEnabled;
            }

            return false;
        }

        /// <summary>
        /// Requires every side of CurrentSide to qualify; with both sides selected, one side whose
        /// microphone is not muted makes the whole result false.
        /// </summary>
        public bool IsAllCurrentSideTinnitusEnabledAndMicrophoneOff
        {
            get
            {
                return CurrentSide.GetSingleSideIterator().All(side => IsInstrumentTinnitusEnabledAndMicrophoneOff(GetInstrument(side)));
            }
        }

        /// <summary>
        /// The presented state is recomputed first, because the command predicates and the bound UI
        /// read it after this.
        /// </summary>
        private void OnUpdateUIState(object sender, EventArgs e)
        {
            UpdateRealTimeViewPresentedState();
            FireCanExecuteChangedOnAllMenuCommands();
            RefreshPlayPauseIndicators();
            RaisePropertyChanged(() => RealTimeControlSupported);
        }

        /// <summary>
        /// Makes WPF call each command's CanExecute again; because the play/pause predicate can
        /// change the pause state, this call may pause or resume real time.
        /// CloseRealTimeButtonCommand is not listed, since its predicate is always true.
        /// </summary>
        private void FireCanExecuteChangedOnAllMenuCommands()
        {
            RealTimeButtonCommand.FireCanExecuteChanged();
            CaptureSingleCommand.FireCanExecuteChanged();
            CaptureAvgCommand.FireCanExecuteChanged();
            CapturePlayPauseCommand.FireCanExecuteChanged();
            ViewsMenuCommand.FireCanExecuteChanged();
            CaptureDisplayMenuCommand.FireCanExecuteChanged();
            DisplayMenuCommand.FireCanExecuteChanged();
        }

        private void OnViewPauseChanged(object sender, EventArgs e)
        {
            RefreshPlayPauseIndicators();
        }

        private void OnCaptureOverTimeActiveChanged(object sender, EventArgs e)
        {
            // Only raises the change; the value is read from the capture manager when the binding
            // asks for it.
            OnPropertyChanged("IsCaptureOverTimeActive");
        }

        private void OnRealTimeForFittingRequestChanged(object sender, EventArgs e)
        {
            FireCanExecuteChangedOnAllMenuCommands();
        }

        private void OnRealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            FireCanExecuteChangedOnAllMenuCommands();
        }

        /// <summary>
        /// Returns false when there is no capture manager, or when the manager reports no room for
        /// one more capture; in the second case it also shows a message. While polling, the message
        /// is the instruction string with the literal 20 formatted into it; otherwise it is the
        /// polling string.
        /// </summary>
        private bool CanCapture()
        {
            var mgr = _RealTimeProvider.CaptureManager_GetCaptureManager();
            if (mgr == null)
            {
                return false;
            }

            if (!mgr.CanCaptureAdditional(1))
            {
                string msg = "";
                if (_RealTimeProvider.CaptureManager_IsRealTimeCurrentlyPolling())
                {
                    msg = string.Format(CultureInfo.CurrentCulture, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_MaximumCapturesReachedInstruction), 20.ToString(CultureInfo.CurrentCulture));
                }
                else
                {
                    msg = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_MaximumCapturesReachedPolling);
                }

                //the message must not be shown reentrantly,
                //since canExecute is also called while messages are shown.
                if (!this._isCanCaptureMsgShown)
                {
                    // The flag is set before DisplayInfo and cleared after it returns, so a later
                    // failed check shows the message again.
                    this._isCanCaptureMsgShown = true;

                    this.DisplayServices.DisplayInfo(string.Empty, msg);

                    this._isCanCaptureMsgShown = false;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Besides the three play/pause properties, all commands are asked again, because the
        /// capture predicates depend on the pause flag.
        /// </summary>
        private void RefreshPlayPauseIndicators()
        {
            OnPropertyChanged("PlayPauseToolTip");
            OnPropertyChanged("IsRealTimePaused");
            OnPropertyChanged("PlayPauseCaption");
            FireCanExecuteChangedOnAllMenuCommands();
        }
        #endregion Activation/Deactivation

        #region Properties

        /// <summary>
        /// Gets whether or not real time control is supported
        /// </summary>
        public bool RealTimeControlSupported
        {
            // False outside full mode; otherwise true as soon as any side of CurrentSide has an
            // instrument that supports RealTimeAnalyzer. For example, with both sides selected,
            // left unsupported and right supported, the result is true.
            get { 
                if( !AppController.Instance.InspireIsInFullMode )
                {
                    return false;
                }

                foreach( Side side in CurrentSide.GetSingleSideIterator() )
                {
                    IAudiologyInstrument instrument = GetInstrument( side ).Instrument;
                    if( instrument != null && instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.RealTimeAnalyzer ) )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public string RealTimeControlToolTip
        {
            get
            {
                return _realTimeControlToolTip;
            }
            set
            {
                // Raises the change only when the text actually differs.
                if (_realTimeControlToolTip != value)
                {
                    _realTimeControlToolTip = value;
                    OnPropertyChanged("RealTimeControlToolTip");
                }
            }
        }

        public DisplayMenuViewModel DisplayMenuViewModel
        {
            get;
            // Assigned once in the constructor.
            private set;
        }

        public CaptureDisplayMenuViewModel CaptureDisplayMenuViewModel
        {
            get;
            private set;
        }

        public ViewsMenuViewModel ViewsMenuViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Local copy computed by UpdateRealTimeViewPresentedState; the setter raises a change only
        /// when the value flips.
        /// </summary>
        public bool IsRealTimeViewPresented
        {
            get { return _isRealTimeViewPresented; }
            set
            {
                if (_isRealTimeViewPresented != value)
                {
                    _isRealTimeViewPresented = value;
                    RaisePropertyChanged(() => IsRealTimeViewPresented);
                }
            }
        }

        /// <summary>
        /// In the sound view, with a current-side source other than Noahlink and a presentation
        /// available, the view counts as presented whatever the provider's flag says. In every
        /// other case, including the sound view with Noahlink, it copies
        /// Mediator_IsRealTimeViewPresented.
        /// </summary>
        private void UpdateRealTimeViewPresentedState()
        {
            IRealTimeProvider provider = _RealTimeProvider;
            if (provider.IsCurrentViewSoundView() && GetInstrument(this.CurrentSide).Source != FittingInstrumentSource.Noahlink && provider.Mediator_IsRealTimePresentationAvailable)
            {
                this.IsRealTimeViewPresented = true;
            }
            else
            {
                this.IsRealTimeViewPresented = provider.Mediator_IsRealTimeViewPresented;
            }
        }

        public DelegateCommand RealTimeButtonCommand
        {
            get
            {
                if (_realTimeButtonCommand == null)
                {
                    // The provider flag is toggled only outside the sound view; in the sound view
                    // only the local state is recomputed. The command is enabled while a
                    // presentation is available.
                    _realTimeButtonCommand = new DelegateCommand(param =>
                    {
                        if (!_RealTimeProvider.IsCurrentViewSoundView())
                        {
                            _RealTimeProvider.Mediator_IsRealTimeViewPresented = !_RealTimeProvider.Mediator_IsRealTimeViewPresented; 
                        }
                        this.UpdateRealTimeViewPresentedState();
                    },
                    param => _RealTimeProvider.Mediator_IsRealTimePresentationAvailable
                    );
                }
                return _realTimeButtonCommand;
            }
        }

        #region Close
        public DelegateCommand CloseRealTimeButtonCommand
        {
            get
            {
                if (_closeRealTimeButtonCommand == null)
                {
                    // Does nothing in the sound view, where closing is not applied; the command is
                    // always enabled.
                    _closeRealTimeButtonCommand = new DelegateCommand(param =>
                    {
                        if (!_RealTimeProvider.IsCurrentViewSoundView())
                        {
                            _RealTimeProvider.Mediator_IsRealTimeViewPresented = false;
                            this.UpdateRealTimeViewPresentedState();
                        }
                    },
                    param => true
                    );
                }
                return _closeRealTimeButtonCommand;
            }
        }
        #endregion Close

        #region Capture Commands
        #region Capture Single Command
        public DelegateCommand CaptureSingleCommand
        {
            get
            {
                if (_captureSingleCommand == null)
                {
                    // Execute checks CanCapture again because the predicate does not test
                    // capacity: the button can be enabled with the capture list full, and a click
                    // then shows the message instead of taking a snapshot. It is enabled only
                    // while polling, not paused and not ignored.
                    _captureSingleCommand = new DelegateCommand(param =>
                        {
                            if (CanCapture())
                            {
                                _RealTimeProvider.CaptureManager_CaptureSnapshot();
                            }
                        }, param =>
                        {
                            IRealTimeProvider provider = _RealTimeProvider;
                            if (!provider.CaptureManager_IsRealTimeCurrentlyPolling() || provider.Mediator_RealTimeViewPaused || provider.Mediator_IsRealTimeIgnored)
                            {
                                return false;
                            }
                            return true;
                        });
                }
                return _captureSingleCommand;
            }
        }
        #endregion Capture Single Command

        #region CaptureAvg Command
        public DelegateCommand CaptureAvgCommand
        {
            get
            {
                if (_captureAvgCommand == null)
                {
                    // Toggles capture over time. Stopping an active run skips CanCapture because
                    // of the short-circuiting ||, so a full capture list never blocks turning it
                    // off, and no message appears; starting a run needs room for one more capture.
                    // It has the same enable rule as the single capture.
                    _captureAvgCommand = new DelegateCommand(param =>
                    {
                        var captureMgr = this._RealTimeProvider.CaptureManager_GetCaptureManager();
                        if (captureMgr == null)
                        {
                            return;
                        }
                        if (captureMgr.IsCaptureOverTimeActive || this.CanCapture())
                        {
                            _RealTimeProvider.CaptureManager_ToggleRealTimeCaptureOverTime();
                        }
                    },
                    param =>
                        {
                            IRealTimeProvider provider = _RealTimeProvider;
                            if (!provider.CaptureManager_IsRealTimeCurrentlyPolling() || provider.Mediator_RealTimeViewPaused || provider.Mediator_IsRealTimeIgnored)
                            {
                                return false;
                            }
                            return true;
                        }
                    );
                }
                return _captureAvgCommand;
            }
        }

        /// <summary>
        /// Reads the capture manager each time, giving false when there is none; the setter ignores
        /// writes, and OnCaptureOverTimeActiveChanged prompts the re-read.
        /// </summary>
        public bool IsCaptureOverTimeActive
        {
            get
            {
                var mgr = this._RealTimeProvider.CaptureManager_GetCaptureManager();
                if (mgr == null)
                {
                    return false;
                }
                return mgr.IsCaptureOverTimeActive;
            }
            set
            {
            }
        }
        #endregion CaptureAvg Command
        #endregion Capture Commands

        #region Play/Pause
        public DelegateCommand CapturePlayPauseCommand
        {
            get
            {
                if (this._capturePlayPauseCommand == null)
                {
                    // Execute flips the provider's pause flag. The predicate first disables the
                    // command unless some side is live fitting and the current side has a live
                    // instrument; that early return leaves the pause state untouched.
                    this._capturePlayPauseCommand = new DelegateCommand(delegate
                    {
                        this.IsRealTimePaused = !this.IsRealTimePaused;
                    }, delegate
                    {
                        if (!IsAnySideLiveFitting || !IsCurrentSideConnectedWithLiveInstrument)
                        {
                            return false;
                        }
 
                        if (_RealTimeProvider.Mediator_IsRealTimeIgnored 
                            || IsEitherInstrumentTeslaAndForwardWithCurrentMemoryACoil 
                            || IsAllCurrentSideTinnitusEnabledAndMicrophoneOff
                            )
                        {
                            // real time is not available in this state.
                            // force it to pause.
                            if (!this.IsRealTimePaused)
                            {
                                // The flag records that this rule, not the user, caused the pause.
                                this.IsRealTimePaused = true;
                                WasRealTimePausedAutomatically = true;
                            }
                            return false;
                        }
                            
                        // Resumes only a pause this predicate made. For example, if a tinnitus
                        // memory with the microphone muted forced a pause, a later re-query after
                        // switching memory resumes it; a pause the user chose leaves the flag
                        // false and stays in place.
                        if (this.IsRealTimePaused && WasRealTimePausedAutomatically )
                        {
                            this.IsRealTimePaused = false;
                            WasRealTimePausedAutomatically = false;
                        }
                        return true;
                    });
                }
                return this._capturePlayPauseCommand;
            }
        }

        /// <summary>
        /// Set and cleared by the play/pause predicate; the public setter lets outside code change
        /// it as well.
        /// </summary>
        public bool WasRealTimePausedAutomatically { get; set; }

        /// <summary>
        /// Chosen from the provider's paused flag on each read; RefreshPlayPauseIndicators raises
        /// its change.
        /// </summary>
        public string PlayPauseToolTip
        {
            get
            {
                if (this._RealTimeProvider.Mediator_RealTimeViewPaused)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_RealTimePause);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_RealTimePlay);
            }
        }
        /// <summary>
        /// Passes straight through to the provider; the setter raises the change even when the
        /// value is the same.
        /// </summary>
        public bool IsRealTimePaused
        {
            get
            {
                return this._RealTimeProvider.Mediator_RealTimeViewPaused;
            }
            set
            {
                this._RealTimeProvider.Mediator_RealTimeViewPaused = value;
                OnPropertyChanged("IsRealTimePaused");
            }
        }
        /// <summary>
        /// The caption is a fixed English string, not taken from UITranslator: "Play" while paused,
        /// otherwise "Pause".
        /// </summary>
        public string PlayPauseCaption
        {
            get
            {
                if (this.IsRealTimePaused)
                {
                    return "Play";
                }
                return "Pause";
            }
        }
        #endregion Play/Pause

        #region Views Menu
        /// <summary>
        /// Raises a change on every set, with no equality check.
        /// </summary>
        public bool ViewsMenuIsOpen
        {
            get
            {
                return this._viewsMenuIsOpen;
            }
            set
            {
                this._viewsMenuIsOpen = value;
                OnPropertyChanged("ViewsMenuIsOpen");
            }
        }
        public DelegateCommand ViewsMenuCommand
        {
            get
            {
                if (this._viewsMenuCommand == null)
                {
                    // Enabled only while real time is polling.
                    this._viewsMenuCommand = new DelegateCommand(delegate
                    {
                        this.ViewsMenuIsOpen = true;
                    }, (object param) => _RealTimeProvider.CaptureManager_IsRealTimeCurrentlyPolling());
                }
                return this._viewsMenuCommand;
            }
        }
        #endregion Views Menu

        public bool CaptureDisplayMenuIsOpen
        {
            get
            {
                return this._captureDisplayMenuIsOpen;
            }
            set
            {
                this._captureDisplayMenuIsOpen = value;
                OnPropertyChanged("CaptureDisplayMenuIsOpen");
            }
        }
        public DelegateCommand CaptureDisplayMenuCommand
        {
            get
            {
                if (this._captureDisplayMenuCommand == null)
                {
                    // Enabled while a real-time presentation is available, like the display menu.
                    this._captureDisplayMenuCommand = new DelegateCommand(delegate
                    {
                        this.CaptureDisplayMenuIsOpen = true;
                    }, (object param) => _RealTimeProvider.Mediator_IsRealTimePresentationAvailable);
                }
                return this._captureDisplayMenuCommand;
            }
        }

        public bool DisplayMenuIsOpen
        {
            get
            {
                return this._displayMenuIsOpen;
            }
            set
            {
                this._displayMenuIsOpen = value;
                OnPropertyChanged("DisplayMenuIsOpen");
                // On opening only, each display option raises its enabled change, so the items
                // show the state at the moment the menu opens.
                if (value)
                {
                    foreach (var opt in this.DisplayMenuViewModel.DisplayOptions)
                    {
                        opt.FireEnabledChanged();
                    }
                }
            }
        }

        public DelegateCommand DisplayMenuCommand
        {
            get
            {
                if (this._displayMenuCommand == null)
                {
                    this._displayMenuCommand = new DelegateCommand(delegate
                    {
                        this.DisplayMenuIsOpen = true;
                    }, (object param) => _RealTimeProvider.Mediator_IsRealTimePresentationAvailable);
                }
                return this._displayMenuCommand;
            }
        }

        /// <summary>
        /// Only raises the change for IsCurrentViewSoundView; neither the presented state nor the
        /// command predicates are recomputed here.
        /// </summary>
        private void _viewChangedProvider_ViewChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsCurrentViewSoundView);
        }

        /// <summary>
        /// Read through from the provider on every access.
        /// </summary>
        public bool IsCurrentViewSoundView
        {
            get { return _RealTimeProvider.IsCurrentViewSoundView(); }
        }

        #endregion Properties

    }
}
