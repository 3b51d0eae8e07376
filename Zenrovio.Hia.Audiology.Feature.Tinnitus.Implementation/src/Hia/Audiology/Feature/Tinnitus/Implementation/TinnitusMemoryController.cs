using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    /// <summary>
    /// The tinnitus stimulus of one memory: whether it is available and on, the microphone mute, and the
    /// rules the feature runs for this memory (environment, best fit, initialization, sync, test mode).
    /// A memory whose environment is a telephone, telephone offset, receive streaming offset, stream
    /// boost or disabled one cannot have tinnitus. A locked memory (see the disable transactions)
    /// ignores changes from its setters.
    /// </summary>
    internal class TinnitusMemoryController : PropertyChangedHelper, ITinnitusMemoryController,
        IFeatureEventHandler<TinnitusStateChange>, IFeatureEventHandler<TinnitusStimulusShapeStateChange>
    {
        private readonly TinnitusFeature _feature;

        /// <summary>
        /// The stimulus state last announced, so StimulusEnabledChanged fires once per real change
        /// whether the change came through this controller or the event bus.
        /// </summary>
        private bool _announcedStimulusEnabled;

        public TinnitusMemoryController(TinnitusFeature feature, int memoryIndex, IAudiologyProviderFactory providerFactory,
            IFeatureEventBusObserver<TinnitusStateChange> tinnitusStateChangeEventObserver,
            IFeatureEventBusObserver<TinnitusStimulusShapeStateChange> stimulusShapeStateChangeEventObserver)
        {
            _feature = feature;
            MemoryIndex = memoryIndex;
            TinnitusProvider = providerFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>();
            MemoryEnvironmentProvider = providerFactory.GetAudiologyProvider<IMemoryEnvironmentProvider>();
            _announcedStimulusEnabled = TinnitusProvider.IsTinnitusStimulusEnabled(memoryIndex);

            tinnitusStateChangeEventObserver.Register(this);
            stimulusShapeStateChangeEventObserver.Register(this);
        }

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        private IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }

        public int MemoryIndex { get; private set; }

        internal bool Locked { get; set; }

        internal string LockReason { get; set; }

        public event EventHandler StimulusEnabledChanged;

        public event EventHandler MicrophoneMuteEnabledChanged;

        #region ITinnitusMemoryController

        /// <summary>
        /// Turning the stimulus on needs <see cref="StimulusAvailable"/>; a locked memory keeps its state.
        /// </summary>
        public bool StimulusEnabled
        {
            get { return TinnitusProvider.IsTinnitusStimulusEnabled(MemoryIndex); }
            set
            {
                if (Locked || value == StimulusEnabled || (value && !StimulusAvailable))
                {
                    return;
                }
                SetStimulus(value);
            }
        }

        public bool StimulusAvailable { get { return TinnitusProvider.IsTinnitusStimulusAvailable(MemoryIndex); } }

        public bool DisabledDueToTelephoneEnvironment { get { return MemoryEnvironmentProvider.IsMemoryEnvironmentTelephone(MemoryIndex); } }

        public bool DisabledDueToTelephoneOffsetEnvironment { get { return MemoryEnvironmentProvider.IsMemoryEnvironmentTelephoneOffset(MemoryIndex); } }

        public bool DisabledDueToReceiveStreamingOffsetEnvironment { get { return MemoryEnvironmentProvider.IsMemoryEnvironmentReceiveStreamingOffset(MemoryIndex); } }

        public bool DisabledDueToDisabledEnvironment { get { return MemoryEnvironmentProvider.IsMemoryEnvironmentDisabled(MemoryIndex); } }

        public bool DisabledDueToStreamBoostEnvironment { get { return MemoryEnvironmentProvider.IsMemoryEnvironmentStreamBoost(MemoryIndex); } }

        public SortedList<int, double> StimulusLevels { get { return TinnitusProvider.GetStimulusLevels(MemoryIndex); } }

        public double OverallNoiseLevel { get { return TinnitusProvider.GetOverallNoiseLevel(MemoryIndex); } }

        /// <summary>
        /// The DataLog shows a stimulus level only for a memory that can have tinnitus.
        /// </summary>
        public bool IsDataLogStimulusLevelGaugeEnabled { get { return StimulusAvailable && !IsDisabledByEnvironment; } }

        public bool MicrophoneMuteEnabled
        {
            get { return TinnitusProvider.IsTinnitusMicMuted(MemoryIndex); }
            set
            {
                if (Locked || value == MicrophoneMuteEnabled)
                {
                    return;
                }
                if (value)
                {
                    TinnitusProvider.MuteTinnitusMic(MemoryIndex);
                }
                else
                {
                    TinnitusProvider.UnmuteTinnitusMic(MemoryIndex);
                }
                RaisePropertyChanged(() => MicrophoneMuteEnabled);
                MicrophoneMuteEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Rules run by the feature

        /// <summary>
        /// The memory's environment was updated: an environment without tinnitus takes the stimulus away;
        /// otherwise it is available again, and switched on where the environment requires tinnitus.
        /// </summary>
        internal void RespondToMemoryEnvironmentUpdate(bool isTargetMatch, bool isChangingInstrumentStimulusState)
        {
            if (IsDisabledByEnvironment)
            {
                MakeUnavailable();
            }
            else
            {
                MakeAvailable();
                if (MemoryEnvironmentProvider.DoesMemoryEnvironmentRequireTinnitusToBeEnabled(MemoryIndex, isTargetMatch))
                {
                    SetStimulus(true);
                }
            }
            TinnitusProvider.UpdateTinnitusIndicators(isChangingInstrumentStimulusState);
            Refresh();
        }

        /// <summary>
        /// The memory changed to another environment: moving into a telephone or disabled environment
        /// takes the stimulus away, moving out of one gives availability back (the stimulus stays off).
        /// </summary>
        internal void RespondToMemoryEnvironmentChange(int oldEnvironmentID, int newEnvironmentID)
        {
            if (IsEnvironmentIDWithoutTinnitus(newEnvironmentID))
            {
                MakeUnavailable();
            }
            else if (IsEnvironmentIDWithoutTinnitus(oldEnvironmentID))
            {
                MakeAvailable();
            }
            Refresh();
        }

        /// <summary>
        /// A new fitting of this memory starts from the default tinnitus settings with the stimulus off.
        /// </summary>
        internal void RespondToMemoryInitializationRules()
        {
            TinnitusProvider.SetTinnitusToDefaultSettings(MemoryIndex);
            if (StimulusEnabled)
            {
                SetStimulus(false);
            }
            if (IsDisabledByEnvironment)
            {
                MakeUnavailable();
            }
            Refresh();
        }

        /// <summary>
        /// Best fit: tinnitus stimulus is for adults only, so a fit for a child turns it off; an
        /// environment that requires tinnitus turns it on.
        /// </summary>
        internal void RespondToBestFitRules(bool isAdult, bool tinnitusTargetMatch)
        {
            if (!isAdult)
            {
                if (StimulusEnabled)
                {
                    SetStimulus(false);
                }
            }
            else if (StimulusAvailable && MemoryEnvironmentProvider.DoesMemoryEnvironmentRequireTinnitusToBeEnabled(MemoryIndex, tinnitusTargetMatch))
            {
                SetStimulus(true);
            }
            Refresh();
        }

        /// <summary>
        /// After the memory's adjustments were synced from another source, the adjustments that follow
        /// the stimulus are enabled or disabled to match the synced stimulus state.
        /// </summary>
        internal void RespondToRunBusinessLogicPostSync()
        {
            SetDependentAdjustments(StimulusEnabled);
            TinnitusProvider.UpdateTinnitusIndicators(false);
            Refresh();
        }

        internal void RespondToSyncMemories()
        {
            TinnitusProvider.SyncMemories(MemoryIndex);
            Refresh();
        }

        /// <summary>
        /// Turns the stimulus off for a hearing aid test, also when the memory is locked.
        /// </summary>
        internal void ForceOffDueToHearingAidTest(int memoryIndex)
        {
            if (TinnitusProvider.IsTinnitusStimulusEnabled(memoryIndex))
            {
                SetStimulus(false);
            }
        }

        #endregion

        public void HandleFeatureEvent(TinnitusStateChange featureEvent)
        {
            if (featureEvent.MemoryIndex == MemoryIndex)
            {
                Refresh();
            }
        }

        public void HandleFeatureEvent(TinnitusStimulusShapeStateChange featureEvent)
        {
            if (featureEvent.MemoryIndex == MemoryIndex)
            {
                RaisePropertyChanged(() => StimulusLevels);
                RaisePropertyChanged(() => OverallNoiseLevel);
            }
        }

        private bool IsDisabledByEnvironment
        {
            get
            {
                return DisabledDueToTelephoneEnvironment
                    || DisabledDueToTelephoneOffsetEnvironment
                    || DisabledDueToReceiveStreamingOffsetEnvironment
                    || DisabledDueToDisabledEnvironment
                    || DisabledDueToStreamBoostEnvironment;
            }
        }

        private bool IsEnvironmentIDWithoutTinnitus(int environmentID)
        {
            return MemoryEnvironmentProvider.IsMemoryEnvironmentIDTelephone(environmentID)
                || MemoryEnvironmentProvider.IsMemoryEnvironmentIDDisabled(environmentID);
        }

        private void MakeUnavailable()
        {
            if (StimulusEnabled)
            {
                SetStimulus(false);
            }
            if (StimulusAvailable)
            {
                TinnitusProvider.MakeTinnitusStimulusUnavailable(MemoryIndex);
            }
        }

        private void MakeAvailable()
        {
            if (!StimulusAvailable)
            {
                TinnitusProvider.MakeTinnitusStimulusAvailable(MemoryIndex);
            }
        }

        private void SetStimulus(bool enabled)
        {
            if (enabled)
            {
                TinnitusProvider.EnableTinnitusStimulus(MemoryIndex);
            }
            else
            {
                TinnitusProvider.DisableTinnitusStimulus(MemoryIndex);
            }
            SetDependentAdjustments(enabled);
            TinnitusProvider.UpdateTinnitusIndicators(true);
            Refresh();
        }

        /// <summary>
        /// The band levels, fluctuation, microphone mute and stimulus shape can be adjusted only while
        /// the stimulus is on.
        /// </summary>
        private void SetDependentAdjustments(bool enabled)
        {
            if (enabled)
            {
                TinnitusProvider.EnableStimulusLevelAdjustment(MemoryIndex);
                TinnitusProvider.EnableBandAdjustments(MemoryIndex);
                TinnitusProvider.EnableFluctuationAdjustment(MemoryIndex);
                if (TinnitusProvider.IsTinnitusMicMuteSupported)
                {
                    TinnitusProvider.EnableTinnitusMuteMicAdjustment(MemoryIndex);
                }
                if (TinnitusProvider.IsTinnitusStimulusShapeSupported)
                {
                    TinnitusProvider.EnableStimulusShapeAdjustment(MemoryIndex);
                }
            }
            else
            {
                TinnitusProvider.DisableStimulusLevelAdjustment(MemoryIndex);
                TinnitusProvider.DisableBandAdjustments(MemoryIndex);
                TinnitusProvider.DisableFluctuationAdjustment(MemoryIndex);
                if (TinnitusProvider.IsTinnitusMicMuteSupported)
                {
                    TinnitusProvider.DisableTinnitusMuteMicAdjustment(MemoryIndex);
                }
                if (TinnitusProvider.IsTinnitusStimulusShapeSupported)
                {
                    TinnitusProvider.DisableStimulusShapeAdjustment(MemoryIndex);
                }
            }
        }

        /// <summary>
        /// Re-announces the memory's state and, on a real change of the stimulus, raises
        /// StimulusEnabledChanged and tells the memory's band controllers that their Enabled follows.
        /// </summary>
        private void Refresh()
        {
            RaisePropertyChanged(() => StimulusAvailable);
            RaisePropertyChanged(() => StimulusEnabled);
            RaisePropertyChanged(() => MicrophoneMuteEnabled);

            bool stimulusEnabled = StimulusEnabled;
            if (stimulusEnabled != _announcedStimulusEnabled)
            {
                _announcedStimulusEnabled = stimulusEnabled;
                foreach (var bandController in _feature.AllBandControllersForMemoryIndex(MemoryIndex))
                {
                    bandController.RefreshEnabled();
                }
                StimulusEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
