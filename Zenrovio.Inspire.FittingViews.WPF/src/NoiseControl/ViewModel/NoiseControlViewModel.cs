/*
 * Drives a noise-control fitting screen. It exposes per-side feature flags, left and right
 * directionality animations, and live activity meters for each sound class. SetActive subscribes
 * to the Directionality and DirectionalityPlus position-change events of every memory of each
 * instrument, and to fitting-data changes; SetInactive removes the same handlers and stops
 * streaming. Real-time samples enter through RealTimeManager_RealTimeDataAvailable and pass to
 * SetLatestRealTime. There, detection flags and input level become a target percentage per class,
 * and the meter moves toward it by at most 3 points per sample. Toggling GoLiveSelected clears the
 * meters, stops streams on all supported sides and, when switching on, restarts them only for the
 * current side.
 */
#region Using Directives

using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.UpperGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnum = InspireStringEnums.InspireStringKeys;
using Zenrovio.Framework;
using InspireStringEnums;
#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.NoiseControl.ViewModel
{
    /// <summary>
    /// Exported with a NonShared creation policy, so each import gets its own instance and its own
    /// subscriptions and animation helpers. The class serves as the sound-class provider through
    /// ISoundClassProvider.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class NoiseControlViewModel : DirectionalityViewModel, ISoundClassProvider
    {
        #region Fields

        /// <summary>
        /// Used only to start and stop demo-room streaming, per single side, in
        /// StartRealTimeForCurrentSide and StopRealTimeForAllSides.
        /// </summary>
        private readonly RealTimeManager _rtm;
        /// <summary>
        /// Passed to CreateSoundClassList each time the view is activated or the side changes, so
        /// the sound class list is rebuilt with it.
        /// </summary>
        private readonly IWinningTranslatedSynonymProvider _wtsp;

        /// <summary>
        /// Backing field for IsDirectionalityComboPreviewed.
        /// </summary>
        private bool _isDirectionalityComboPreviewed;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the dependencies. No event subscriptions or streams exist until SetActive
        /// runs.
        /// </summary>
        [ImportingConstructor]
        public NoiseControlViewModel(RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp, IFittingViewModelContext context) : base(context)
        {
            _rtm = rtm;
            _wtsp = wtsp;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Filled by property injection after construction, so it is not available inside the
        /// constructor.
        /// </summary>
        [Import]
        public MemoryBarViewModel MemoryBarViewModel { get; set; }

        /// <summary>
        /// Unlike most properties here, the setter raises a change notification on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool IsDirectionalityComboPreviewed
        {
            get
            {
                return this._isDirectionalityComboPreviewed;
            }

            set
            {
                this._isDirectionalityComboPreviewed = value;
                this.RaisePropertyChanged(() => this.IsDirectionalityComboPreviewed);
            }
        }

        #region bools for show adjustments

        /// <summary>
        /// Set in SetDirectionalitySupportedSide. True only when the right side is supported and
        /// its definition offers speech-in-noise or specific adaptive directionality tuning.
        /// </summary>
        private bool _rightSupportsSMNR;
        public bool RightSupportsSMNR
        {
            get
            {
                return this._rightSupportsSMNR;
            }

            set
            {
                if (this._rightSupportsSMNR == value) return;

                this._rightSupportsSMNR = value;
                this.OnPropertyChanged("RightSupportsSMNR");
            }
        }

        /// <summary>
        /// Left-side counterpart of RightSupportsSMNR, computed by the same rule in
        /// SetDirectionalitySupportedSide.
        /// </summary>
        private bool _leftSupportsSMNR;
        public bool LeftSupportsSMNR
        {
            get
            {
                return this._leftSupportsSMNR;
            }

            set
            {
                if (this._leftSupportsSMNR == value) return;

                this._leftSupportsSMNR = value;
                this.OnPropertyChanged("LeftSupportsSMNR");
            }
        }

        /// <summary>
        /// Set in SetDirectionalitySupportedSide. True only when the right side is supported and
        /// its definition reports the monaural noise reduction feature.
        /// </summary>
        private bool _rightSupportsMonauralNoiseReduction;
        public bool RightSupportsMonauralNoiseReduction
        {
            get
            {
                return this._rightSupportsMonauralNoiseReduction;
            }

            set
            {
                if (this._rightSupportsMonauralNoiseReduction == value) return;

                this._rightSupportsMonauralNoiseReduction = value;
                this.OnPropertyChanged("RightSupportsMonauralNoiseReduction");
            }
        }

        /// <summary>
        /// Left-side counterpart of RightSupportsMonauralNoiseReduction.
        /// </summary>
        private bool _leftSupportsMonauralNoiseReduction;
        public bool LeftSupportsMonauralNoiseReduction
        {
            get
            {
                return this._leftSupportsMonauralNoiseReduction;
            }

            set
            {
                if (this._leftSupportsMonauralNoiseReduction == value) return;

                this._leftSupportsMonauralNoiseReduction = value;
                this.OnPropertyChanged("LeftSupportsMonauralNoiseReduction");
            }
        }

        #endregion

        /// <summary>
        /// ResetActivityValues, StartRealTimeForCurrentSide, StopRealTimeForAllSides and
        /// SetLatestRealTime enumerate this list without a null check. It must be assigned before
        /// GoLiveSelected changes or real-time data is processed.
        /// </summary>
        private SoundClassList _soundClasses;
        public SoundClassList SoundClasses
        {
            get { return _soundClasses; }
            set
            {
                if (_soundClasses != value)
                {
                    _soundClasses = value;
                    OnPropertyChanged("SoundClasses");
                }
            }
        }

        /// <summary>
        /// Set by CreateDirectionalityViewModel: true when the current side intersects the sides
        /// that support directionality.
        /// </summary>
        private bool _directionalitySupportedSide;

        public bool DirectionalitySupportedSide
        {
            get
            {
                return _directionalitySupportedSide;
            }

            set
            {
                if (_directionalitySupportedSide == value)
                {
                    return;
                }

                _directionalitySupportedSide = value;
                OnPropertyChanged("DirectionalitySupportedSide");
            }
        }

        /// <summary>
        /// Returns the animation object of the lazily created right helper, so the binding always
        /// gets a non-null helper's animation.
        /// </summary>
        public object DirectionalityAnimationRight
        {
            get
            {
                return DirectionalityAnimationRightHelper.Animation;
            }
        }

        /// <summary>
        /// Evaluated on each read and not raised as a change notification here. It is true only
        /// when the right side is supported, live mode is off and the right sound-class adjustment
        /// is enabled, so live mode hides the animation.
        /// </summary>
        public bool DirectionalAnimationRightVisible
        {
            get
            {
                return SupportedSide.IsSideIncluded(Side.Right)
                       && !GoLiveSelected
                       && SoundClassAdjustment.RightAdjustment.IsEnabled;
            }
        }

        public object DirectionalityAnimationLeft
        {
            get
            {
                return DirectionalityAnimationLeftHelper.Animation;
            }
        }

        /// <summary>
        /// The right and left helpers are created on first access. Every Clear, Set and visibility
        /// call in this class goes through these properties, so no call finds a missing helper.
        /// </summary>
        private DirectionalFeatureAnimationHelper _directionalityAnimationRightHelper;
        private DirectionalFeatureAnimationHelper DirectionalityAnimationRightHelper
        {
            get
            {
                return _directionalityAnimationRightHelper ?? (_directionalityAnimationRightHelper = new DirectionalFeatureAnimationHelper());
            }
        }

        private DirectionalFeatureAnimationHelper _directionalityAnimationLeftHelper;
        private DirectionalFeatureAnimationHelper DirectionalityAnimationLeftHelper
        {
            get
            {
                return _directionalityAnimationLeftHelper ?? (_directionalityAnimationLeftHelper = new DirectionalFeatureAnimationHelper());
            }
        }

        /// <summary>
        /// The setter does nothing when the value is unchanged. Otherwise it zeroes the meters,
        /// stops every supported side and, only when turning on, starts the current side. The
        /// backing field is written after the streams are restarted, so code that reads
        /// GoLiveSelected during those calls still sees the old value.
        /// </summary>
        private bool _goLiveSelected;
        public bool GoLiveSelected
        {
            get
            {
                return _goLiveSelected;
            }

            set
            {
                if (_goLiveSelected != value)
                {
                    ResetActivityValues();

                    StopRealTimeForAllSides();

                    if (value)
                    {
                        StartRealTimeForCurrentSide();
                    }

                    _goLiveSelected = value;
                    OnPropertyChanged("GoLiveSelected");
                }
            }
        }

        /// <summary>
        /// Splits the current side into single sides and returns true if any one of them supports
        /// real time. For a binaural selection, one capable ear is enough.
        /// </summary>
        public bool IsGoLiveSupportedForCurrentSide
        {
            get
            {
                return CurrentSide.GetSingleSideIterator().Any(s => FittingDataManager.RealTimeManager.IsRealTimeSupported(s));
            }
        }

        /// <summary>
        /// Returns false when RollOffAdjustment is null, thanks to the null-conditional, or when
        /// its active adjustment has no choice list.
        /// </summary>
        public bool HasLowFrequencyRolloffChoices
        {
            get
            {
                return RollOffAdjustment?.ActiveAdjustment.AvailableChoices != null;
            }
        }

        /// <summary>
        /// Combines the base class's time-constant check with whether the switching adjustment's
        /// active adjustment offers a choice list.
        /// </summary>
        public bool HasDirectionalSwitchingOrTimeConstantChoices
        {
            get
            {
                return HasTimeConstantChoices || SwitchingAdjustment?.ActiveAdjustment.AvailableChoices != null;
            }
        }

        /// <summary>
        /// Resolves the tool tip for time constants.
        /// </summary>
        /// <value>The time constants tool tip.</value>
        public string TimeConstantsToolTip
        {
            // Inserts DirectionalClassText into the translated format string using the current
            // culture. CreateDirectionalityViewModel sets that text to the translated
            // omnidirectional synonym.
            get
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnum.TimeConstantsToolTip10),
                    DirectionalClassText);
            }
        }

        /// <summary>
        /// The link is shown when at least one of roll-off, time-constant or switching choices
        /// exists.
        /// </summary>
        public bool ShowDirectionalityHyperLink
        {
            get
            {
                return HasLowFrequencyRolloffChoices || HasTimeConstantChoices || HasSwitchingChoices;
            }
        }

        /// <summary>
        /// A null backing value is replaced by an empty string on read, so bindings never receive
        /// null. The right-side fitting-data handler sets the value from GetMemorySideText.
        /// </summary>
        private string _memoryTitleRight;
        public string MemoryTitleRight
        {
            get
            {
                return _memoryTitleRight ?? (_memoryTitleRight = "");
            }

            set
            {
                if (_memoryTitleRight == value) return;
                _memoryTitleRight = value;
                OnPropertyChanged("MemoryTitleRight");
            }
        }

        /// <summary>
        /// Left-side counterpart of MemoryTitleRight, with the same null-to-empty rule, updated
        /// from the left fitting-data handler.
        /// </summary>
        private string _memoryTitleLeft;

        public string MemoryTitleLeft
        {
            get
            {
                return _memoryTitleLeft ?? (_memoryTitleLeft = "");
            }

            set
            {
                if (_memoryTitleLeft == value) return;
                _memoryTitleLeft = value;
                OnPropertyChanged("MemoryTitleLeft");
            }
        }

        /// <summary>
        /// Resolves the Ear-To-Ear Directionality slider's tool tip.
        /// </summary>
        /// <value>The Ear-To-Ear Directionality slider tool tip.</value>
        public string EarToEarDirectionalityToolTip { get; set; }

        /// <summary>
        /// The count has no change notification of its own. Instead, the setter derives
        /// HasEarToEarSettingAvailable from it: for example, going from 0 to 1 sets the flag true,
        /// and returning to 0 sets it false.
        /// </summary>
        private int _earToEarAdjustments;
        public int EarToEarAdjustments
        {
            get
            {
                return _earToEarAdjustments;
            }

            set
            {
                if (_earToEarAdjustments == value) return;

                _earToEarAdjustments = value;
                if (_earToEarAdjustments > 0)
                {
                    HasEarToEarSettingAvailable = true;
                    return;
                }

                HasEarToEarSettingAvailable = false;
            }
        }

        /// <summary>
        /// The private setter means the value only changes through EarToEarAdjustments. The
        /// notification is raised only on an actual change.
        /// </summary>
        private bool _hasEarToEarSettingAvailable;
        public bool HasEarToEarSettingAvailable
        {
            get
            {
                return _hasEarToEarSettingAvailable;
            }

            private set
            {
                if (_hasEarToEarSettingAvailable == value) return;

                _hasEarToEarSettingAvailable = value;
                OnPropertyChanged("HasEarToEarSettingAvailable");
            }
        }

        /// <summary>
        /// Looked up from the translator on every read, so it follows the current UI language.
        /// </summary>
        public string BinauralSpatialMappingLabel
        {
            get
            {
                return UITranslator.GetString(InspireStringEnum.BinauralSpatialMappingScreenAdjustmentLabel10);
            }
        }

        /// <summary>
        /// Assigned by EnableEarToEar. True only when the current memory of the current side is the
        /// first memory, index 0.
        /// </summary>
        private bool _IsEarToEarDirectionalityAdjustmentEnabled;
        public bool IsEarToEarDirectionalityAdjustmentEnabled
        {
            get
            {
                return _IsEarToEarDirectionalityAdjustmentEnabled;
            }

            private set
            {
                if (_IsEarToEarDirectionalityAdjustmentEnabled == value) return;

                _IsEarToEarDirectionalityAdjustmentEnabled = value;
                this.RaisePropertyChanged(() => this.IsEarToEarDirectionalityAdjustmentEnabled);
            }
        }

        /// <summary>
        /// Assigned by EnableEarToEar. False when the current memory's environment is
        /// EnvironmentDirectionalToOmniDynUPD, otherwise true.
        /// </summary>
        private bool _isEarToEarDirectionalityAllowed;
        public bool IsEarToEarDirectionalityAllowed
        {
            get
            {
                return _isEarToEarDirectionalityAllowed;
            }

            private set
            {
                if (_isEarToEarDirectionalityAllowed == value) return;

                _isEarToEarDirectionalityAllowed = value;
                this.RaisePropertyChanged(() => this.IsEarToEarDirectionalityAllowed);
            }
        }

        /// <summary>
        /// EnableEarToEar sets this to true. Nothing in this class sets it back to false.
        /// </summary>
        private bool _IsEarToEarDirectionalityAdjustmentSupported;
        public bool IsEarToEarDirectionalityAdjustmentSupported
        {
            get
            {
                return _IsEarToEarDirectionalityAdjustmentSupported;
            }

            private set
            {
                if (_IsEarToEarDirectionalityAdjustmentSupported == value) return;

                _IsEarToEarDirectionalityAdjustmentSupported = value;
                this.RaisePropertyChanged(() => this.IsEarToEarDirectionalityAdjustmentSupported);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. HasLowFrequencyRolloffChoices reads it.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RollOffAdjustment { get; set; }

        /// <summary>
        /// The private setter raises a notification only when a different instance is assigned.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel _earToEarDirectionalityAdjustment;
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarDirectionalityAdjustment
        {
            get
            {
                return _earToEarDirectionalityAdjustment;
            }

            private set
            {
                if (_earToEarDirectionalityAdjustment == value) return;

                _earToEarDirectionalityAdjustment = value;
                this.RaisePropertyChanged(() => this.EarToEarDirectionalityAdjustment);
            }
        }

        /// <summary>
        /// These side-inclusion flags are plain auto-properties without change notification.
        /// </summary>
        public bool IsRightSideIncludedInCurrentSide { get; set; }

        public bool IsLeftSideIncludedInCurrentSide { get; set; }

        /// <summary>
        /// Like IsDirectionalityComboPreviewed, the setter notifies on every assignment, even an
        /// unchanged one.
        /// </summary>
        private bool _isDirectionalityPreviewed;
        public bool IsDirectionalityPreviewed
        {
            get
            {
                return this._isDirectionalityPreviewed;
            }

            set
            {
                this._isDirectionalityPreviewed = value;
                this.RaisePropertyChanged(() => this.IsDirectionalityPreviewed);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears each class's live flag and sets both meters to 0. Because SetLatestRealTime moves
        /// meters by at most 3 per sample, a new live session then climbs from zero.
        /// </summary>
        public void ResetActivityValues()
        {
            foreach (var classViewModel in SoundClasses)
            {
                classViewModel.GoLiveSelected = false;
                classViewModel.RightActivityPercent = 0.0;
                classViewModel.LeftActivityPercent = 0.0;
            }
        }

        /// <summary>
        /// Samples are dropped while the current memory is disabled. SetLatestRealTime then filters
        /// again by data type and live state.
        /// </summary>
        public void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            if (IsCurrentMemoryEnabled)
            {
                SetLatestRealTime(e.Side, e.Data);
            }
        }

        /// <summary>
        /// Resyncs both animations with the selected directionality choice. Each side is handled
        /// independently: when it is in the current side and has an adjustment, the mode and
        /// DirectionalityPlus indicator are refreshed; otherwise its animation is cleared and the
        /// plus indicator hidden. Nothing happens when there is no SoundClassAdjustment.
        /// </summary>
        public void DirectionalityPositionChanged()
        {
            if (SoundClassAdjustment == null)
            {
                return;
            }

            if (CurrentSide.IsSideIncluded(Side.Right) && SoundClassAdjustment.RightAdjustment != null)
            {
                UpdateDirectionalityAnimation(SoundClassAdjustment.RightAdjustment.SelectedChoice, Side.Right);

                // A plus position of 1 shows the indicator. When the current memory has no
                // DirectionalityPlus adjustment, the indicator keeps its previous visibility.
                IMemoryAdjustment plusAdj = _RightFI.CurrentMemory.Adjustments["DirectionalityPlus"];

                if (plusAdj != null)
                {
                    RefreshDirectionalityPlus(
                        Side.Right,
                        plusAdj.Position == 1);
                }
            }
            else
            {
                DirectionalityAnimationRightHelper.Animation.Clear();
                RefreshDirectionalityPlus(Side.Right, false);
            }

            if (CurrentSide.IsSideIncluded(Side.Left) && SoundClassAdjustment.LeftAdjustment != null)
            {
                UpdateDirectionalityAnimation(SoundClassAdjustment.LeftAdjustment.SelectedChoice, Side.Left);

                // Same plus check for the left side, read from the left instrument's current
                // memory.
                IMemoryAdjustment plusAdj = _LeftFI.CurrentMemory.Adjustments["DirectionalityPlus"];

                if (plusAdj != null)
                {
                    RefreshDirectionalityPlus(
                        Side.Left,
                        plusAdj.Position == 1);
                }
            }
            else
            {
                DirectionalityAnimationLeftHelper.Animation.Clear();
                RefreshDirectionalityPlus(Side.Left, false);
            }
        }

        /// <summary>
        /// Support flags, the sound class list, directionality state and adjustment view models are
        /// rebuilt before the base class handles the change. If live mode is on, streams are
        /// stopped on all supported sides and restarted, so only the new current side streams.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            SetDirectionalitySupportedSide();
            this.CreateSoundClassList(_wtsp);
            CreateDirectionalityViewModel();
            RefreshAdjustmentViewModels();

            base.OnSideChanged(e);

            if (_goLiveSelected)
            {
                StopRealTimeForAllSides();
                StartRealTimeForCurrentSide();
            }
        }

        /// <summary>
        /// Handlers are attached on every memory that has the adjustment, not only the current one,
        /// so a position change in any memory reaches the animation. SetInactive detaches the same
        /// set.
        /// </summary>
        protected override void SetActive()
        {
            if (_LeftFI?.Instrument != null)
            {
                // Memories without a Directionality adjustment give null here and are filtered out
                // before subscribing.
                var leftOmniDirAdjustments = _LeftFI.Instrument.Memories
                                            .Select(t => t.Adjustments["Directionality"])
                                            .Where(adjustment => adjustment != null);

                foreach (var adjustment in leftOmniDirAdjustments)
                {
                    adjustment.PositionChangeAttempted += LeftDirectionalityPositionChanged;
                }

                var leftOmniDirPlusAdjustments = _LeftFI.Instrument.Memories
                                                .Select(t => t.Adjustments["DirectionalityPlus"])
                                                .Where(adjustment => adjustment != null);

                foreach (var adjustment in leftOmniDirPlusAdjustments)
                {
                    adjustment.PositionChangeAttempted += LeftDirectionalityPlusPositionChanged;
                }

                // Keeps the left memory title and animation in step with fitting-data changes on
                // this instrument.
                _LeftFI.FittingDataChanged += LeftFittingInstrumentFittingDataChanged;
            }

            if (_RightFI?.Instrument != null)
            {
                var rightOmniDirAdjustments = _RightFI.Instrument.Memories
                                             .Select(t => t.Adjustments["Directionality"])
                                             .Where(adjustment => adjustment != null);

                foreach (var adjustment in rightOmniDirAdjustments)
                {
                    adjustment.PositionChangeAttempted += RightDirectionalityPositionChanged;
                }

                var rightOmniDirPlusAdjustments = _RightFI.Instrument.Memories
                                                 .Select(t => t.Adjustments["DirectionalityPlus"])
                                                 .Where(adjustment => adjustment != null);

                foreach (var adjustment in rightOmniDirPlusAdjustments)
                {
                    adjustment.PositionChangeAttempted += RightDirectionalityPlusPositionChanged;
                }

                _RightFI.FittingDataChanged += RightFittingInstrumentFittingDataChanged;
            }

            // Side-dependent state is built after the subscriptions and before base activation.
            SetDirectionalitySupportedSide();
            this.CreateSoundClassList(_wtsp);
            CreateDirectionalityViewModel();

            base.SetActive();

            // SetInactive stops the streams but does not clear GoLiveSelected. Reactivating with
            // live mode still on therefore restarts streaming for the current side.
            if (GoLiveSelected)
            {
                StartRealTimeForCurrentSide();
            }
        }

        /// <summary>
        /// A side that is not supported never has its definition fetched, and all its flags become
        /// false. A supported side with a null definition also gets false everywhere. The base
        /// class's version runs last.
        /// </summary>
        protected override void SetDirectionalitySupportedSide()
        {
            var rightSide = SupportedSide.IsSideIncluded(Side.Right);
            var leftSide = SupportedSide.IsSideIncluded(Side.Left);

            var rightDefinition = rightSide ? this.GetInstrument(Side.Right)?.Instrument?.Definition : null;
            var leftDefinition = leftSide ? this.GetInstrument(Side.Left)?.Instrument?.Definition : null;

            this.RightSupportsSMNR = rightSide &&
                ((rightDefinition != null && rightDefinition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise)) ||
                rightDefinition?.SupportsAudiologyFeature(AudiologyFeature.SpecificDirectionalityAdaptiveTuning) == true);
            this.LeftSupportsSMNR = leftSide &&
                ((leftDefinition != null && leftDefinition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise)) ||
                leftDefinition?.SupportsAudiologyFeature(AudiologyFeature.SpecificDirectionalityAdaptiveTuning) == true);
            this.RightSupportsMonauralNoiseReduction = rightSide && (rightDefinition?.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction) == true);
            this.LeftSupportsMonauralNoiseReduction = leftSide && (leftDefinition?.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction) == true);

            base.SetDirectionalitySupportedSide();
        }

        /// <summary>
        /// The base class deactivates first. The handlers are then removed from the same memories
        /// SetActive walked, and all supported sides stop streaming.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            if (_LeftFI?.Instrument != null)
            {
                // The same Select-and-filter as in SetActive, so each removal matches an earlier
                // subscription as long as the memory set is unchanged.
                var leftOmniDirAdjustments = _LeftFI.Instrument.Memories
                                            .Select(t => t.Adjustments["Directionality"])
                                            .Where(adjustment => adjustment != null);

                foreach (var adjustment in leftOmniDirAdjustments)
                {
                    adjustment.PositionChangeAttempted -= LeftDirectionalityPositionChanged;
                }

                var leftOmniDirPlusAdjustments = _LeftFI.Instrument.Memories
                                           .Select(t => t.Adjustments["DirectionalityPlus"])
                                           .Where(adjustment => adjustment != null);

                foreach (var adjustment in leftOmniDirPlusAdjustments)
                {
                    adjustment.PositionChangeAttempted -= LeftDirectionalityPlusPositionChanged;
                }

                _LeftFI.FittingDataChanged -= LeftFittingInstrumentFittingDataChanged;
            }

            if (_RightFI?.Instrument != null)
            {
                var rightOmniDirAdjustments = _RightFI.Instrument.Memories
                                              .Select(t => t.Adjustments["Directionality"])
                                              .Where(adjustment => adjustment != null);

                foreach (var adjustment in rightOmniDirAdjustments)
                {
                    adjustment.PositionChangeAttempted -= RightDirectionalityPositionChanged;
                }

                var rightOmniDirPlusAdjustments = _RightFI.Instrument.Memories
                                                       .Select(t => t.Adjustments["DirectionalityPlus"])
                                                       .Where(adjustment => adjustment != null);

                foreach (var adjustment in rightOmniDirPlusAdjustments)
                {
                    adjustment.PositionChangeAttempted -= RightDirectionalityPlusPositionChanged;
                }

                _RightFI.FittingDataChanged -= RightFittingInstrumentFittingDataChanged;
            }

            // Also clears each class's live flag, although GoLiveSelected itself stays set.
            StopRealTimeForAllSides();
        }

        /// <summary>
        /// Returns an empty string when the side has no instrument. For an auto-streaming memory it
        /// returns the instrument's translated synonym. Otherwise it joins the translated label,
        /// the one-based memory number and the environment name: memory index 2 becomes number 3.
        /// </summary>
        internal string GetMemorySideText(Side side)
        {
            var memorySideText = string.Empty;
            var fi = GetInstrument(side);

            if (fi != null)
            {
                //If its not an AutoStreaming memory, make the translated label a combo of the translation AND the environment name
                if (!fi.CurrentMemory.IsAutoStreamingMemory)
                {
                    memorySideText =
                        string.Concat(UITranslator.GetString(InspireStringEnum.MemoryEnvironmentKey10),
                                      " ",
                                      fi.CurrentMemory.MemoryIndex + 1,
                                      ": ",
                                      fi.CurrentMemory.CurrentEnvironmentName);
                }
                else
                {
                    memorySideText = fi.Instrument.GetTranslatedSynonym(Synonyms.AutoStreaming);
                }
            }

            return memorySideText;
        }

        /// <summary>
        /// Any previous view model is disposed first, even when no replacement is created. While
        /// inactive it returns null. Otherwise it builds left and right position view models, each
        /// of which may be null when that side lacks the adjustment.
        /// </summary>
        internal SoundClassAdjustmentViewModel RefreshSoundClassAdjustmentViewModel(
            SoundClassAdjustmentViewModel adjustmentViewModel,
            GetMemoryAdjustment getAdjustment,
            SoundClassViewModel parentSoundClassViewModel)
        {
            if (adjustmentViewModel != null)
            {
                adjustmentViewModel.Dispose();
            }

            if (!IsActive)
            {
                return null;
            }

            return new SoundClassAdjustmentViewModel(
                CreatePositionAdjustmentViewModel(getAdjustment, Side.Left),
                CreatePositionAdjustmentViewModel(getAdjustment, Side.Right),
                CurrentSide,
                parentSoundClassViewModel);
        }

        /// <summary>
        /// Same dispose-then-rebuild rule as RefreshSoundClassAdjustmentViewModel, without a parent
        /// sound class or side.
        /// </summary>
        internal BinauralPositionMemoryAdjustmentViewModel RefreshAdjustmentViewModel(
            BinauralPositionMemoryAdjustmentViewModel adjustmentViewModel,
            GetMemoryAdjustment getAdjustment)
        {
            if (adjustmentViewModel != null)
            {
                adjustmentViewModel.Dispose();
            }

            if (!IsActive)
            {
                return null;
            }

            return new BinauralPositionMemoryAdjustmentViewModel(
                CreatePositionAdjustmentViewModel(getAdjustment, Side.Left),
                CreatePositionAdjustmentViewModel(getAdjustment, Side.Right));
        }

        /// <summary>
        /// Maps choice index 0 to omni, 1 to directional, 2 to dynamic and 3 to automatic adaptive.
        /// When the instrument's memory at the current index is disabled, that side's animation is
        /// cleared instead. Any other index leaves the animation unchanged.
        /// </summary>
        private void UpdateDirectionalityAnimation(IOptionAdjustmentChoice optionAdjustmentChoice, Side side)
        {
            switch (optionAdjustmentChoice.Index)
            {
                case 0: // omni
                    if (side == Side.Right)
                    {
                        if (_RightFI.Instrument.GetMemory(_RightFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationRightHelper.Animation.SetOmni(Side.Right);
                        }
                        else
                        {
                            DirectionalityAnimationRightHelper.Animation.Clear();
                        }
                    }
                    else
                    {
                        if (_LeftFI.Instrument.GetMemory(_LeftFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationLeftHelper.Animation.SetOmni(Side.Left);
                        }
                        else
                        {
                            DirectionalityAnimationLeftHelper.Animation.Clear();
                        }
                    }
                    break;
                case 1: // on
                    if (side == Side.Right)
                    {
                        if (_RightFI.Instrument.GetMemory(_RightFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationRightHelper.Animation.SetDirectional(Side.Right);
                        }
                        else
                        {
                            DirectionalityAnimationRightHelper.Animation.Clear();
                        }
                    }
                    else
                    {
                        if (_LeftFI.Instrument.GetMemory(_LeftFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationLeftHelper.Animation.SetDirectional(Side.Left);
                        }
                        else
                        {
                            DirectionalityAnimationLeftHelper.Animation.Clear();
                        }
                    }
                    break;
                case 2: // dynamic
                    if (side == Side.Right)
                    {
                        if (_RightFI.Instrument.GetMemory(_RightFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationRightHelper.Animation.SetDynamic(Side.Right);
                        }
                        else
                        {
                            DirectionalityAnimationRightHelper.Animation.Clear();
                        }
                    }
                    else
                    {
                        if (_LeftFI.Instrument.GetMemory(_LeftFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationLeftHelper.Animation.SetDynamic(Side.Left);
                        }
                        else
                        {
                            DirectionalityAnimationLeftHelper.Animation.Clear();
                        }
                    }
                    break;
                case 3: // automatic adapative
                    if (side == Side.Right)
                    {
                        if (_RightFI.Instrument.GetMemory(_RightFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationRightHelper.Animation.SetAutomaticAdaptive(Side.Right);
                        }
                        else
                        {
                            DirectionalityAnimationRightHelper.Animation.Clear();
                        }
                    }
                    else
                    {
                        if (_LeftFI.Instrument.GetMemory(_LeftFI.CurrentMemoryIndex).Enabled)
                        {
                            DirectionalityAnimationLeftHelper.Animation.SetAutomaticAdaptive(Side.Left);
                        }
                        else
                        {
                            DirectionalityAnimationLeftHelper.Animation.Clear();
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Each call increments EarToEarAdjustments, so the first call turns
        /// HasEarToEarSettingAvailable on. The allowed flag is reset to false and then set true
        /// unless the environment check matches.
        /// </summary>
        private void EnableEarToEar()
        {
            EarToEarAdjustments++;
            IsEarToEarDirectionalityAdjustmentSupported = true;
            IsEarToEarDirectionalityAdjustmentEnabled = (GetInstrument(CurrentSide).CurrentMemoryIndex == 0);
            IsEarToEarDirectionalityAllowed = false;
            if (GetInstrument(CurrentSide).CurrentMemory.MemoryEnvironment != MemoryEnvironment.EnvironmentDirectionalToOmniDynUPD)
            {
                IsEarToEarDirectionalityAllowed = true;
            }
        }

        /// <summary>
        /// Finds the first available choice whose Index equals the attempted new position and
        /// animates it. With no view model or no matching choice, the animation stays as it was.
        /// Because the event is a position-change attempt, the animation follows the attempted
        /// value.
        /// </summary>
        private void HandleDirectionalityPositionChanged(
            IOptionAdjustmentViewModel adjustmentViewModel,
            Side side,
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (adjustmentViewModel != null)
            {
                foreach (var availableChoice in adjustmentViewModel.AvailableChoices)
                {
                    if (availableChoice.Index == e.NewPosition)
                    {
                        UpdateDirectionalityAnimation(availableChoice, side);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the chosen side's indicator changes: true shows it, false collapses it.
        /// </summary>
        private void RefreshDirectionalityPlus(Side side, bool directionalityPlusEnabled)
        {
            if (side == Side.Right)
            {
                DirectionalityAnimationRightHelper.Animation.SetDirectionalityPlusVisibility(
                    directionalityPlusEnabled ? Visibility.Visible : Visibility.Collapsed);
            }
            else
            {
                DirectionalityAnimationLeftHelper.Animation.SetDirectionalityPlusVisibility(
                    directionalityPlusEnabled ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Events for a side outside the current side are ignored, so an animation that is not
        /// shown is not updated.
        /// </summary>
        private void LeftDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (CurrentSide.IsSideIncluded(Side.Left))
            {
                HandleDirectionalityPositionChanged(SoundClassAdjustment.LeftAdjustment, Side.Left, e);
            }
        }

        private void RightDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (CurrentSide.IsSideIncluded(Side.Right))
            {
                HandleDirectionalityPositionChanged(SoundClassAdjustment.RightAdjustment, Side.Right, e);
            }
        }

        /// <summary>
        /// DirectionalityPlus position 1 shows the indicator; any other position hides it.
        /// </summary>
        private void LeftDirectionalityPlusPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (CurrentSide.IsSideIncluded(Side.Left))
            {
                RefreshDirectionalityPlus(Side.Left, e.NewPosition == 1);
            }
        }

        private void RightDirectionalityPlusPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (CurrentSide.IsSideIncluded(Side.Right))
            {
                RefreshDirectionalityPlus(Side.Right, e.NewPosition == 1);
            }
        }

        /// <summary>
        /// Refreshes the right memory title and clears the animation when the current memory is
        /// disabled. An enabled memory leaves the animation untouched here.
        /// </summary>
        private void RightFittingInstrumentFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            MemoryTitleRight = GetMemorySideText(Side.Right);
            if (!_RightFI.CurrentMemory.Enabled)
            {
                this.DirectionalityAnimationRightHelper.Animation.Clear();
            }
        }

        private void LeftFittingInstrumentFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            MemoryTitleLeft = GetMemorySideText(Side.Left);
            if (!_LeftFI.CurrentMemory.Enabled)
            {
                this.DirectionalityAnimationLeftHelper.Animation.Clear();
            }
        }

        /// <summary>
        /// True when any supported single side has an instrument and a current memory containing
        /// the adjustment named by the class type for that instrument. Absent instruments or
        /// memories count as false.
        /// </summary>
        private bool IsFeatureAvailable(AdjustmentClassType classType)
        {
            return SupportedSide.GetSingleSideIterator()
                .Any(side =>
                {
                    var fi = this.GetInstrument(side);
                    if (fi != null &&
                         fi.Instrument != null &&
                         fi.CurrentMemory != null &&
                         fi.CurrentMemory.Adjustments.ContainsKey(classType.ToAdjustmentName(fi.CurrentMemory.ParentInstrument)))
                        return true;
                    return false;
                });
        }

        /// <summary>
        /// The omnidirectional synonym comes from whichever fitting instrument
        /// GetACurrentFittingInstrument returns. On a non-intersecting side, only the supported
        /// flag changes and DirectionalClassText keeps its old value.
        /// </summary>
        private void CreateDirectionalityViewModel()
        {
            if (DirectionalitySideHelper.DoesSideIntersect(CurrentSide))
            {
                DirectionalitySupportedSide = true;
                this.DirectionalClassText =
                    GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.Omnidirectional);
            }
            else
            {
                DirectionalitySupportedSide = false;
            }
        }

        /// <summary>
        /// Linear map from input level to percent, clamped to the minimum and maximum. The slope is
        /// stepPercent divided by stepDB. For machine noise at 75 dB: 33/10 = 3.3 per dB, (75 - 60)
        /// × 3.3 = 49.5, which lies inside [5, 100]. At 60 dB the result of 0 is raised to 5.
        /// </summary>
        private static double CalculateActivity(
            double inputLevel,
            double startDB,
            double stepDB,
            double startPercent,
            double stepPercent,
            double minPercent,
            double maxPercent)
        {
            var slopeDBPerPercent = stepPercent / stepDB;
            var offsetFromStart = (inputLevel - startDB) * slopeDBPerPercent;
            var result = startPercent + offsetFromStart;

            if (result > minPercent)
            {
                if (result < maxPercent)
                {
                    return result;
                }
                return maxPercent;
            }

            return minPercent;
        }

        /// <summary>
        /// Turns one sample into a target percentage for a class. Quiet uses two segments: 45 dB
        /// gives (45 - 50) × -5 = 25, and 30 dB gives 50 + (30 - 40) × -2.5 = 75. Quiet above 50
        /// dB, undetected conditions and other class types return 0.
        /// </summary>
        private static double GetActivityFromRealTimeData(ITatraRealTimeData tatraRTD, AdjustmentClassType classType)
        {
            switch (classType)
            {
                case AdjustmentClassType.Quiet:
                    if (tatraRTD.IsQuietDetected)
                    {
                        if (tatraRTD.InputLevelInDbSpl <= 50 && tatraRTD.InputLevelInDbSpl > 40)
                        {
                            return CalculateActivity(tatraRTD.InputLevelInDbSpl, 50, -10, 0, 50, 0, 50);
                        }
                        else if (tatraRTD.InputLevelInDbSpl <= 40)
                        {
                            return CalculateActivity(tatraRTD.InputLevelInDbSpl, 40, -10, 50, 25, 50, 100);
                        }
                    }
                    return 0;

                case AdjustmentClassType.Machine:
                    if (tatraRTD.IsMachineNoiseDetected && tatraRTD.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 60, 10, 0, 33, 5, 100);
                    }
                    return 0;

                // Both noise-reduction classes share these branches. They are checked in order:
                // speech-in-noise or noise-only, then speech, wind and machine, so the first
                // matching flag decides.
                case AdjustmentClassType.MonauralNoiseReduction:
                case AdjustmentClassType.SMNR:
                    if ((tatraRTD.IsSpeechInNoiseDetected || tatraRTD.IsNoiseOnlyDetected) && tatraRTD.InputLevelInDbSpl >= 50)
                    {
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 50, 10, 0, 25, 5, 100);
                    }
                    else if (tatraRTD.IsSpeechDetected && tatraRTD.InputLevelInDbSpl >= 50)
                    {
                        // Speech lowers the value as level rises: at 70 dB, 40 + 20 × -1 = 20,
                        // kept within [0, 40].
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 50, 10, 40, -10, 0, 40);
                    }
                    else if (tatraRTD.IsWindNoiseDetected && tatraRTD.InputLevelInDbSpl >= 60)
                    {
                        // At 80 dB, 12.5 + 20 × 1.25 = 37.5, kept within [13, 50]. At exactly 60
                        // dB, 12.5 is raised to 13.
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 60, 10, 12.5, 12.5, 13, 50);
                    }
                    else if (tatraRTD.IsMachineNoiseDetected && tatraRTD.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 60, 10, 12.5, 12.5, 13, 50);
                    }
                    return 0;

                case AdjustmentClassType.Wind:
                    if (tatraRTD.IsWindNoiseDetected && tatraRTD.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(tatraRTD.InputLevelInDbSpl, 60, 10, 0, 33, 5, 100);
                    }
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Streams start only for single sides of the current side that support real time. Every
        /// class is then marked live, even if no stream started.
        /// </summary>
        private void StartRealTimeForCurrentSide()
        {
            var sideHelper = new SideHelper(CurrentSide);
            foreach (var side in sideHelper.SingleSideIterator)
            {
                if (_rtm.IsRealTimeSupported(side))
                {
                    _rtm.StartRealTimeForDemoRoom(side);
                }
            }

            foreach (var soundClassViewModel in SoundClasses)
            {
                soundClassViewModel.GoLiveSelected = true;
            }
        }

        /// <summary>
        /// Walks all supported sides, not just the current one, with no support check. This also
        /// stops streams started for a previous side selection.
        /// </summary>
        private void StopRealTimeForAllSides()
        {
            var sideHelper = new SideHelper(SupportedSide);
            foreach (var side in sideHelper.SingleSideIterator)
            {
                _rtm.StopRealTimeForDemoRoom(side);
            }

            foreach (var soundClassViewModel in SoundClasses)
            {
                soundClassViewModel.GoLiveSelected = false;
            }
        }

        /// <summary>
        /// Ignores data that is not Tatra real-time data. Each sound class gets a target from the
        /// same sample, and only the meter of the sample's side moves.
        /// </summary>
        private void SetLatestRealTime(Side side, IRealTimeData rtd)
        {
            if (!(rtd is ITatraRealTimeData))
            {
                return;
            }

            var tatraRTD = (ITatraRealTimeData)rtd;

            // Do not update with real time activity values unless GoLive is selected.
            if (!GoLiveSelected)
            {
                return;
            }

            foreach (var classViewModel in SoundClasses)
            {
                if (side == Side.Left)
                {
                    classViewModel.LeftActivityPercent = Interpolate(
                        GetActivityFromRealTimeData(tatraRTD, classViewModel.ClassType),
                        classViewModel.LeftActivityPercent);
                }

                if (side == Side.Right)
                {
                    classViewModel.RightActivityPercent = Interpolate(
                        GetActivityFromRealTimeData(tatraRTD, classViewModel.ClassType),
                        classViewModel.RightActivityPercent);
                }
            }
        }

        /// <summary>
        /// Limits each step to 3 points. Previous 10 with target 49.5 gives 13; previous 20 with
        /// target 0 gives 17; previous 48 with target 49.5 reaches 49.5.
        /// </summary>
        private static double Interpolate(double targetValue, double previousValue)
        {
            if (targetValue > previousValue)
            {
                return Math.Min(targetValue, previousValue + 3);
            }

            return Math.Max(targetValue, previousValue - 3);
        }

        /// <summary>
        /// Returns null when the side has no instrument, no delegate was given, or the current
        /// memory lacks the adjustment. The tooltip is the entry of ToolTipList at the adjustment's
        /// current position.
        /// </summary>
        private PositionAdjustmentViewModel CreatePositionAdjustmentViewModel(
            GetMemoryAdjustment getAdjustment,
            Side side)
        {
            var fi = GetInstrument(side);

            if (fi == null || fi.Instrument == null || getAdjustment == null)
            {
                return null;
            }

            IAdjustment adjustment = getAdjustment(fi.CurrentMemory);

            if (adjustment == null)
            {
                return null;
            }

            return new PositionAdjustmentViewModel(
                fi,
                adjustment,
                adjustment.ToolTipList[adjustment.Position]);
        }

        #endregion
    }
}
