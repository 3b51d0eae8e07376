/*
 * Holds the state of one side's fitting graph and connects the child view models that draw its
 * layers: curves, bars, indicators, axes and regions. MEF builds the instance and sets the
 * imported children, then OnImportsSatisfied gives most of them a reference back to this graph.
 * SetActive and SetInactive add and remove the same set of handlers for side, memory, undo,
 * navigation, instrument, tinnitus and auto-acclimatization events. Those handlers raise
 * property-changed notifications for derived properties, which are computed from live instrument
 * state each time they are read. The scroll and mouse-capture commands copy their value into
 * OtherGraphViewModel, so two paired graphs stay in step.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// With the NonShared creation policy, MEF creates a new instance for every import, so each
    /// graph keeps its own scroll, capture and feature state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingGraphViewModel : FittingViewModel, IPartImportsSatisfiedNotification
    {
        private bool _isTinnitusStimulusPlaying;
        /// <summary>
        /// Set in ActivateTinnitusFunctionality and cleared to null in
        /// DeactivateTinnitusFunctionality, so it is only meaningful while the view is active.
        /// </summary>
        private ITinnitusFeature _tinnitusFeature;
        private DelegateCommand _scrollCommand;
        private double _scrollOffset;
        private DelegateCommand _mouseCapturingElementCommand;
        private UIElement _mouseCapturingElement;
        private bool _useThickerHighlightedCurveStroke;
        private ITinnitusCuesMediator _tinnitusCuesMediator;
        private IMusicCuesMediator _musicCuesMediator;
        private InSituAudiometerManager _inSituAudiometerManager;
        /// <summary>
        /// Stays null when the instrument has no auto-acclimatization feature, and it is also null
        /// whenever the view is inactive.
        /// </summary>
        private IAutoAcclimatizationFeature _autoAccFeature;
        /// <summary>
        /// Starts at 1, so non-highlighted curve segments are fully opaque until a caller lowers
        /// the value.
        /// </summary>
        private double _nonHighlightedCurveSegmentOpacity = 1;
        /// <summary>
        /// Multi-adjustment bars are shown until a caller turns them off.
        /// </summary>
        private bool _showMultiAdjustmentBars = true;
        private bool _supportsMusicLoudSounds;

        [ImportingConstructor]
        public FittingGraphViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // Kept so that GetInstrument can pick the left or right instrument from this context
            // on every call.
            FittingViewModelContext = vmContext;
            
            // Only a boxed double is accepted, and any other parameter is ignored. The offset is
            // first stored here and then written to the paired graph's ScrollOffset property, not
            // to its command, so the copy does not bounce back and cannot recurse.
            this._scrollCommand = new DelegateCommand(delegate(object o)
            {
                if (o is double)
                {
                    var offset = (double)o;

                    this.ScrollOffset = offset;

                    if (this.OtherGraphViewModel != null)
                    {
                        this.OtherGraphViewModel.ScrollOffset = offset;
                    }
                }
            }, o => true);
            
            // Any parameter that is not a UIElement, including null, clears the capture. The
            // resulting value, element or null, is then copied to the paired graph so both graphs
            // agree on which element holds the mouse.
            this._mouseCapturingElementCommand = new DelegateCommand(delegate(object o)
            {
                if (o is UIElement)
                {
                    this.MouseCapturingElement = (UIElement)o;
                }
                else
                {
                    this.MouseCapturingElement = null;
                }

                if (this.OtherGraphViewModel != null)
                {
                    this.OtherGraphViewModel.MouseCapturingElement = this.MouseCapturingElement;
                }
            }, o => true);

        }

        /// <summary>
        /// Assigned only in the constructor; the private setter keeps derived classes from
        /// replacing it.
        /// </summary>
        protected IFittingViewModelContext FittingViewModelContext { get; private set; }

        [Import]
        protected IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }

        [Import]
        protected ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        /// <summary>
        /// Supplied by the MEF container; GetInstrument uses it to decide whose instrument every
        /// derived property reads.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        [Import]
        public ResponseCurveViewModel ResponseCurves { get; set; }

        [Import]
        public MeasurementCurvesViewModel MeasurementCurves { get; set; }

        [Import]
        public AxisLabelViewModel AxisLabels { get; set; }

        [Import]
        public RealTimeViewModel RealTimeData { get; set; }

        [Import]
        public VerticalAxisRangeViewModel VerticalAxisRange { get; set; }

        [Import]
        public CurrentSettingsViewModel CurrentSettings { get; set; }

        [Import]
        public InputLevelsViewModel InputLevels { get; set; }

        [Import]
        public MulticurveViewModel Multicurves { get; set; }

        [Import]
        public TargetCurveViewModel TargetCurves { get; set; }

        [Import]
        public AudiogramCurveViewModel AudiogramCurves { get; set; }

        [Import]
        public FrequencyTranslationCurveViewModel FrequencyTranslationCurves { get; set; }

        [Import]
        public VerifyComfortViewModel VerifyComfort { get; set; }

        [Import]
        public RMSViewModel RMSValue { get; set; }

        [Import]
        public DirectionalIndicatorViewModel DirectionalIndicator { get; set; }

        [Import]
        public TinnitusIndicatorViewModel TinnitusIndicator { get; set; }

        [Import]
        public CrosIndicatorViewModel CrosIndicator { get; set; }

        [Import]
        public AutoAccIndicatorViewModel AutoAccIndicator { get; set; }

        [Import]
        public ExperienceLevelIndicatorViewModel ExperienceLevelIndicator { get; set; }

        [Import]
        public WatermarkViewModel Watermarks { get; set; }

        [Import]
        public InputStimulusCurvesViewModel InputStimulusCurves { get; set; }

        [Import]
        public DeviceGainRegionViewModel DeviceGainRegion { get; set; }    

        [Import] 
        public ContextMenuViewModel ContextMenu { get; set; }  

        [Import]
        public CautionRegionViewModel CautionRegion { get; set; }

        [Import]
        public AutomatedTestingViewModel AutomatedTesting { get; set; }

        [Import]
        public TinnitusBarsViewModel TinnitusBars { get; set; }

        [Import]
        public TinnitusWizardBarsViewModel TinnitusWizardBars { get; set; }

        [Import]
        public TinnitusWizardMDLBarsViewModel TinnitusWizardMDLs { get; set; }

        [Import]
        public TinnitusWizardMMLBarsViewModel TinnitusWizardMMLs { get; set; }

        /// <summary>
        /// CurrentGraphTypeProvider is not imported, so it must be assigned before this property is
        /// read.
        /// </summary>
        public bool IsTinnitusWizardGraph => CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() == FittingGraphType.TinnitusWizard;

        public bool IsTinnitusStimulusPlaying
        {
            get => this._isTinnitusStimulusPlaying;
            // SetProperty receives the property as an expression so the change notification
            // carries the correct name.
            set => this.SetProperty(ref this._isTinnitusStimulusPlaying, value, () => IsTinnitusStimulusPlaying);
        }

        [Import]
        public MusicBarsViewModel MusicBars { get; set; }

        [Import]
        public AudiometerElementsViewModel AudiometerElementsViewModel { get; set; }
        
        [Import]
        public SpatialHearingEnabledViewModel SpatialHearingEnabledViewModel { get; set; }

        /// <summary>
        /// Unlike the child view models, this is not imported and has to be set by whoever creates
        /// the graph.
        /// </summary>
        public ICurrentGraphTypeProvider CurrentGraphTypeProvider { get; set; }

        /// <summary>
        /// The paired graph that receives copies of scroll and mouse-capture changes; when it is
        /// null, nothing is copied.
        /// </summary>
        public FittingGraphViewModel OtherGraphViewModel { get; set; }

        /// <summary>
        /// MEF calls this after every import has been set, so each child listed here is non-null
        /// and gets its back-reference before it can use this graph's state.
        /// </summary>
        public virtual void OnImportsSatisfied()
        {
            VerticalAxisRange.FittingGraphViewModel = this;
            FrequencyTranslationCurves.FittingGraphViewModel = this;
            VerifyComfort.FittingGraphViewModel = this;
            ResponseCurves.FittingGraphViewModel = this;
            InputStimulusCurves.FittingGraphViewModel = this;
            DeviceGainRegion.FittingGraphViewModel = this;
            AutomatedTesting.FittingGraphViewModel = this;
            TinnitusIndicator.FittingGraphViewModel = this;
            CrosIndicator.FittingGraphViewModel = this;
            TinnitusBars.FittingGraphViewModel = this;
            TinnitusWizardBars.FittingGraphViewModel = this;
            TinnitusWizardMDLs.FittingGraphViewModel = this;
            TinnitusWizardMMLs.FittingGraphViewModel = this;
            MusicBars.FittingGraphViewModel = this;
            AudiometerElementsViewModel.FittingGraphViewModel = this;
            SpatialHearingEnabledViewModel.FittingGraphViewModel = this;
        }

        /// <summary>
        /// Every subscription made here is removed again in SetInactive, which keeps an inactive
        /// graph from reacting to events or staying referenced by the providers. The instrument for
        /// the current side must be present, because its Instrument member is dereferenced without
        /// a check.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            SideChanged += CurrentSideProvider_CurrentSideChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged+= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            ActivateAutoAccFunctionality();
            ActivateTinnitusFunctionality();
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgrOnUndoStackChanged;
            // The memory-dependent properties are raised on activation so that bindings pick up
            // the memory current at this moment, not the one from the last time the view was
            // active.
            this.RaisePropertyChanged(() => this.IsCurrentMemoryMusic);
            this.RaisePropertyChanged(() => this.CurveVisibilityOverrideForSpeechMappingInMusicMemory);

            ((NavigationController)AppController.Instance).ViewChanged += Instance_ViewChanged;

            // Music bar collections are rebuilt on each activation, before the tinnitus-enable
            // handler is attached.
            this.MusicBars.RefreshMusicBarCollections();
            GetInstrument().Instrument.TinnitusEnableParameterChanged += Instrument_TinnitusEnableParameterChanged;
        }

        /// <summary>
        /// A NewPosition of 0 means the stimulus is stopped; any other value, for example 1, sets
        /// IsTinnitusStimulusPlaying to true.
        /// </summary>
        private void Instrument_TinnitusEnableParameterChanged(object sender, TinnitusEnableParameterChangedEventArgs e) => this.IsTinnitusStimulusPlaying = e.NewPosition != 0;

        /// <summary>
        /// Removes exactly the handlers that SetActive added, using the same providers and the same
        /// side's instrument.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            SideChanged -= CurrentSideProvider_CurrentSideChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            DeactivateAutoAccFunctionality();
            DeactivateTinnitusFunctionality();
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgrOnUndoStackChanged;
            ((NavigationController)AppController.Instance).ViewChanged -= Instance_ViewChanged;
            GetInstrument().Instrument.TinnitusEnableParameterChanged -= Instrument_TinnitusEnableParameterChanged;
        }

        /// <summary>
        /// Both properties are recomputed from instrument state on every read, so after any change
        /// to the undo stack the bindings are told to read them again.
        /// </summary>
        private void UndoMgrOnUndoStackChanged(object sender, EventArgs eventArgs)
        {
            this.RaisePropertyChanged(() => this.ShowAutoAccCompleteCurves);
            this.RaisePropertyChanged(() => this.IsTinnitusEnabledAndMicrophoneOff);
        }

        /// <summary>
        /// A side change affects CurrentSide and every property that depends on which instrument's
        /// memory is current.
        /// </summary>
        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => CurrentSide);
            this.RaisePropertyChanged(() => this.IsCurrentMemoryMusic);
            this.RaisePropertyChanged(() => this.CurveVisibilityOverrideForSpeechMappingInMusicMemory);
        }

        /// <summary>
        /// The music check reads the memory environment, so it and the speech-mapping override must
        /// be re-read when the environment changes.
        /// </summary>
        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsCurrentMemoryMusic);
            this.RaisePropertyChanged(() => this.CurveVisibilityOverrideForSpeechMappingInMusicMemory);
        }

        private void Instance_ViewChanged(object sender, ViewChangedEventArgs e)
        {
            // The name is passed as a string, so it must match the SupportsGraphIndicators
            // property exactly; a rename would stop the notification silently.
            this.RaisePropertyChanged("SupportsGraphIndicators");
        }

        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            // Switching memory can change whether it is a music memory and which tinnitus memory
            // settings apply.
            this.RaisePropertyChanged(() => this.IsCurrentMemoryMusic);
            this.RaisePropertyChanged(() => this.CurveVisibilityOverrideForSpeechMappingInMusicMemory);
            this.RaisePropertyChanged(() => this.IsTinnitusEnabledAndMicrophoneOff);
        }

        /// <summary>
        /// True only when the instrument exists, supports the tinnitus feature, and the selected
        /// memory has both the stimulus and microphone mute enabled. In every other case the result
        /// is false.
        /// </summary>
        public bool IsTinnitusEnabledAndMicrophoneOff
        {
            get
            {
                var fittingInstrument = GetInstrument();
                if (fittingInstrument != null && fittingInstrument.Instrument != null)
                {
                    if (fittingInstrument.Instrument.SupportsTinnitusFeature())
                    {
                        var tinnitusFeature = fittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
                        ITinnitusMemoryController currentMemory;
                        // In report mode the memory index comes from the index provider; otherwise
                        // it comes from the fitting instrument's live current memory.
                        // IsCurrentMemoryMusic makes the same choice.
                        if (CurrentMemoryIndexProvider.IsForReports)
                        {
                            currentMemory = tinnitusFeature.GetMemoryController(CurrentMemoryIndexProvider.CurrentMemoryIndex);
                        }
                        else
                        {
                            currentMemory = tinnitusFeature.GetMemoryController(fittingInstrument.CurrentMemoryIndex);
                        }
                        return currentMemory.StimulusEnabled && currentMemory.MicrophoneMuteEnabled;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Listens to stimulus and microphone-mute changes on the controller of each memory visible
        /// at activation, so that IsTinnitusEnabledAndMicrophoneOff is refreshed whichever memory
        /// is selected later.
        /// </summary>
        private void ActivateTinnitusFunctionality()
        {
            _tinnitusFeature = GetInstrument().Instrument.GetFeature<ITinnitusFeature>();

            if (_tinnitusFeature != null)
            {
                var visibleMemoryIndices = GetInstrument().Instrument.Memories.GetVisibleMemoryIndices();
                foreach (var visibleMemoryIndex in visibleMemoryIndices)
                {
                    var memoryController = _tinnitusFeature.GetMemoryController(visibleMemoryIndex);
                    memoryController.StimulusEnabledChanged += this.TinnitusMemoryController_StimulusEnabledChanged;
                    memoryController.MicrophoneMuteEnabledChanged += this.TinnitusMemoryController_MicrophoneMuteEnabledChanged;
                }
            }
            // This is raised even when the feature is absent, so bindings re-read the property,
            // which then reports false.
            this.RaisePropertyChanged(() => this.IsTinnitusEnabledAndMicrophoneOff);
        }

        private void DeactivateTinnitusFunctionality()
        {
            // The feature is fetched again here rather than taken from the field, and the field is
            // set to null once the handlers have been removed.
            _tinnitusFeature = GetInstrument().Instrument.GetFeature<ITinnitusFeature>();

            if (_tinnitusFeature != null)
            {
                var visibleMemoryIndices = GetInstrument().Instrument.Memories.GetVisibleMemoryIndices();
                foreach (var visibleMemoryIndex in visibleMemoryIndices)
                {
                    var memoryController = _tinnitusFeature.GetMemoryController(visibleMemoryIndex);
                    memoryController.StimulusEnabledChanged -= this.TinnitusMemoryController_StimulusEnabledChanged;
                    memoryController.MicrophoneMuteEnabledChanged -= this.TinnitusMemoryController_MicrophoneMuteEnabledChanged;
                }
            }
            _tinnitusFeature = null;
        }

        private void TinnitusMemoryController_StimulusEnabledChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsTinnitusEnabledAndMicrophoneOff);
        }

        private void TinnitusMemoryController_MicrophoneMuteEnabledChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsTinnitusEnabledAndMicrophoneOff);
        }

        /// <summary>
        /// Exposes the scroll delegate command built in the constructor.
        /// </summary>
        public ICommand ScrollCommand => this._scrollCommand;

        public double ScrollOffset
        {
            get => this._scrollOffset;
            // Raises a notification on every assignment, even when the value is unchanged. Setting
            // this property directly does not reach the paired graph; only ScrollCommand does
            // that.
            set
            {
                this._scrollOffset = value;
                this.RaisePropertyChanged(() => this.ScrollOffset);
            }
        }

        public ICommand MouseCapturingElementCommand => this._mouseCapturingElementCommand;

        public UIElement MouseCapturingElement
        {
            get => _mouseCapturingElement;
            // Like ScrollOffset, a direct assignment updates only this graph, while
            // MouseCapturingElementCommand also updates the paired one.
            set
            {
                this._mouseCapturingElement = value;
                this.RaisePropertyChanged(() => this.MouseCapturingElement);
            }
        }

        public bool UseThickerHighlightedCurveStroke
        {
            get => this._useThickerHighlightedCurveStroke;
            set
            {
                this._useThickerHighlightedCurveStroke = value;
                this.RaisePropertyChanged(() => this.UseThickerHighlightedCurveStroke);
            }
        }

        public double NonHighlightedCurveSegmentOpacity
        {
            get => _nonHighlightedCurveSegmentOpacity;
            set
            {
                _nonHighlightedCurveSegmentOpacity = value;
                this.RaisePropertyChanged(() => this.NonHighlightedCurveSegmentOpacity);
            }
        }

        public ITinnitusCuesMediator TinnitusCuesMediator
        {
            get => _tinnitusCuesMediator;
            // The field is stored before the four tinnitus bar view models are asked to bind, so
            // any read of TinnitusCuesMediator during binding sees the new mediator. No
            // property-changed notification is raised.
            set
            {
                _tinnitusCuesMediator = value;
                TinnitusBars.BindToTinnitusCuesMediator();
                TinnitusWizardBars.BindToTinnitusCuesMediator();
                TinnitusWizardMDLs.BindToTinnitusCuesMediator();
                TinnitusWizardMMLs.BindToTinnitusCuesMediator();
            }
        }

        public IMusicCuesMediator MusicCuesMediator
        {
            get => _musicCuesMediator;
            // Stored before MusicBars binds, for the same reason as the tinnitus mediator.
            set
            {
                _musicCuesMediator = value;
                this.MusicBars.BindToMusicCuesMediator();
            }
        }

        public InSituAudiometerManager InSituAudiometerManager
        {
            get => this._inSituAudiometerManager;
            // The audiometer elements are unbound while the old manager is still stored, then
            // rebound with this graph's Side after the new manager is assigned. Changing this
            // order would leave the elements attached to the wrong manager.
            set
            {
                this.AudiometerElementsViewModel.UnbindFromAudiometerManager();
                this._inSituAudiometerManager = value;
                this.AudiometerElementsViewModel.BindToAudiometerManager(this.Side);
            }
        }
        /// <summary>
        /// A plain property: assigning it triggers no binding or notification.
        /// </summary>
        public InSituAudiometerManager OppositeInSituAudiometerManager { get; set; }


        private FittingInstrument GetInstrument()
        {
            // Side.Right returns the right instrument; any other Side value returns the left one.
            return this.Side == Side.Right ? FittingViewModelContext.RightInstrument : FittingViewModelContext.LeftInstrument;
        }

        /// <summary>
        /// The state-change and user-preference handlers are attached only when the instrument has
        /// the auto-acclimatization feature. ShowAutoAccCompleteCurves is raised either way.
        /// </summary>
        private void ActivateAutoAccFunctionality()
        {
            _autoAccFeature = GetInstrument().Instrument.GetFeature<IAutoAcclimatizationFeature>();
            if (_autoAccFeature != null)
            {
                _autoAccFeature.AutoAcclimatizationStateChanged += OnAutoAccStateChanged;
                UserPreferencesManagerProxy.Manager.UserPreferenceChanged += OnUserPreferenceChanged;
            }

            this.RaisePropertyChanged(() => this.ShowAutoAccCompleteCurves);
        }

        private void DeactivateAutoAccFunctionality()
        {
            // Relies on the field set during activation, so only handlers that were actually
            // attached are removed.
            if (_autoAccFeature != null)
            {
                _autoAccFeature.AutoAcclimatizationStateChanged -= OnAutoAccStateChanged;
                UserPreferencesManagerProxy.Manager.UserPreferenceChanged -= OnUserPreferenceChanged;
            }

            _autoAccFeature = null;
        }

        public bool ShowAutoAccCompleteCurves
        {
            get
            {
                // A new preferences facade is created on each read, so the current preference
                // value is always used.
                var userPreferences = new TargetAccessUserPreferencesFacade();
                // With the alternative curve mode preference off, the result is false even when
                // auto-acclimatization is running.
                if (!userPreferences.EnableAutoAcclimatizationAltCurveMode)
                {
                    return false;
                }

                if (_autoAccFeature != null && _autoAccFeature.IsAutoAcclimatizationOn)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns false to hide speech-mapping curves while a music memory is selected, and null
        /// otherwise, meaning no override value is given.
        /// </summary>
        public bool? CurveVisibilityOverrideForSpeechMappingInMusicMemory
        {
            get
            {
                if (this.IsCurrentMemoryMusic)
                {
                    return false;
                }

                return null;
            }
        }

        private void OnAutoAccStateChanged(object sender, EventArgs eventArgs)
        {
            this.RaisePropertyChanged(() => this.ShowAutoAccCompleteCurves);
        }

        /// <summary>
        /// Any change to a user preference causes a re-read, because the preference that matters is
        /// not filtered out here.
        /// </summary>
        private void OnUserPreferenceChanged(Zenrovio.Inspire.Framework.UserPreferences.UserPreference changedPreference)
        {
            this.RaisePropertyChanged(() => this.ShowAutoAccCompleteCurves);
        }

        public bool IsCurrentMemoryMusic
        {
            get
            {
                var instrument = this.GetInstrument();
                var audiologyInstrument = instrument.Instrument;
                int currentMemoryIndex;

                if (this.CurrentMemoryIndexProvider.IsForReports)
                {
                    currentMemoryIndex = this.CurrentMemoryIndexProvider.CurrentMemoryIndex;
                }
                else
                {
                    currentMemoryIndex = instrument.CurrentMemoryIndex;
                }

                // Requires that the instrument supports the music trial, that the index lies
                // within the memory list, and that the memory's environment is Music. The
                // conditions short-circuit, so with 2 memories and index 2 the bounds check
                // returns false before any indexing is done.
                return audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicTrial) &&
                       audiologyInstrument.Memories.Count > currentMemoryIndex &&
                       audiologyInstrument.Memories[currentMemoryIndex].MemoryEnvironment == MemoryEnvironment.Music;
            }
        }

        public bool ShowMultiAdjustmentBars
        {
            get { return _showMultiAdjustmentBars; }
            set
            {
                // Raises a notification on every assignment, even when the value is unchanged.
                _showMultiAdjustmentBars = value;
                this.RaisePropertyChanged(() => this.ShowMultiAdjustmentBars);
            }
        }

        public bool SupportsMusicLoudSounds
        {
            get { return _supportsMusicLoudSounds; }
            set
            {
                _supportsMusicLoudSounds = value;
                this.RaisePropertyChanged(() => this.SupportsMusicLoudSounds);
            }
        }
        
        /// <summary>
        /// Indicators are hidden only when the active view is a blind test. If there is no active
        /// view, the null-conditional gives null, the fallback gives false, and the negation gives
        /// true.
        /// </summary>
        public bool SupportsGraphIndicators => !(((NavigationController)AppController.Instance).ActiveView?.IsViewType(FittingViewType.BlindTest) ?? false);

        /// <summary>
        /// Reads the tinnitus screen control feature from the current side's instrument; it assumes
        /// that instrument is present.
        /// </summary>
        public bool SupportsInSituLabelForTinnitusScreen => this.GetInstrument().Instrument.Has(AudiologyFeature.TinnitusScreenControl);
    }
}
