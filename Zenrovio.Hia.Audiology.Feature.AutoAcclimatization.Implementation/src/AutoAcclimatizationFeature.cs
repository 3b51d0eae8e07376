namespace Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Implementation
{
    using Zenrovio.Hia.Audiology;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
    using Zenrovio.Hia.Audiology.Feature.EventBus;
    using Zenrovio.Hia.Audiology.FeatureNotification;
    using Zenrovio.Hia.Audiology.InternalProviders;
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// This is local implementation of the IAutoAcclimatizationFeature interface
    /// </summary>
    [Export(typeof(IAutoAcclimatizationFeature))]
    internal sealed class AutoAcclimatizationFeature : IAutoAcclimatizationFeature,
        IFeatureNotification<IBestFitRuleToBeRunInstrumentWideNotification>,
        IFeatureNotification<IBestFitRuleHasBeenRunInstrumentWideNotification>
    {
        /// <summary>
        /// Kept so the duration controller, which is built lazily, can fetch its own provider from
        /// the same factory.
        /// </summary>
        private readonly IAudiologyProviderFactory _providerFactory;
        /// <summary>
        /// Null until DurationController is first read, then reused for the life of this feature.
        /// </summary>
        private AutoAccDurationController _durationController;

        #region MEF Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoAcclimatizationFeature" /> class.
        /// </summary>
        /// <param name="providerFactory">The provider factory.</param>
        /// <param name="bestFitRuleNotificationCenter">Notification center for BestFit rule to be run</param>
        /// <param name="bestFitRuleFinishedNotificationCenter">Notification center for BestFit rule has been run</param>
        /// <param name="autoAccStateChangeObserver">AutoAccStateChanges feature bus observer</param>
        /// <param name="durationStateChangeObserver">DurationStateChanges feature bus observer</param>
        [ImportingConstructor]
        private AutoAcclimatizationFeature(
            [Import] IAudiologyProviderFactory providerFactory,
            [Import] IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> bestFitRuleNotificationCenter,
            [Import] IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> bestFitRuleFinishedNotificationCenter,
            [Import] IFeatureEventBusObserver<AutoAcclimatizationStateChange> autoAccStateChangeObserver,
            [Import] IFeatureEventBusObserver<AutoAccDurationStateChange> durationStateChangeObserver)
        {
            _providerFactory = providerFactory;

            AutoAccStateChangeObserver = autoAccStateChangeObserver;
            DurationStateChangeObserver = durationStateChangeObserver;
            BestFitRuleNotificationCenter = bestFitRuleNotificationCenter;
            BestFitRuleFinishedNotificationCenter = bestFitRuleFinishedNotificationCenter;

            // Resolved once here; every member below reads and writes through this provider, so if
            // it is null every call and property throws.
            AutoAcclimatizationFeatureProvider = providerFactory.GetAudiologyProvider<IInstrumentAutoAcclimatizationProvider>();
        }
        #endregion

        #region EventHandlers
        /// <summary>The <see cref="EventHandler{TEventArgs}"/> for <see cref="AutoAcclimatizationStateChanged"/>.</summary>
        public event EventHandler AutoAcclimatizationStateChanged;
        /// <summary>Raises the <see cref="AutoAcclimatizationStateChanged"/> <see cref="EventHandler{TEventArgs}"/>.</summary>
        private void OnAutoAcclimatizationStateChanged()
        {
            AutoAcclimatizationStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The <see cref="EventHandler{TEventArgs}"/> for <see cref="AutoAcclimatizationStartLevelChanged"/>.</summary>
        public event EventHandler AutoAcclimatizationStartLevelChanged;
        /// <summary>Raises the <see cref="AutoAcclimatizationStartLevelChanged"/> <see cref="EventHandler{TEventArgs}"/>.</summary>
        private void OnAutoAcclimatizationStartLevelChanged()
        {
            AutoAcclimatizationStartLevelChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Factory Methods
        private IFeatureEventBusObserver<AutoAcclimatizationStateChange> AutoAccStateChangeObserver { get; set; }

        private IFeatureEventBusObserver<AutoAccDurationStateChange> DurationStateChangeObserver { get; set; }

        private IInstrumentAutoAcclimatizationProvider AutoAcclimatizationFeatureProvider { get; set; }

        private IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> BestFitRuleNotificationCenter { get; set; }

        private IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> BestFitRuleFinishedNotificationCenter { get; set; }
        #endregion

        /// <summary>
        /// Must be called before either Signal overload can fire; until then this feature receives
        /// no BestFit notifications. CreateForLongRunning in the discovery class is the caller.
        /// </summary>
        public void Initialize()
        {
            BestFitRuleNotificationCenter.SubscribeToNotification(this);
            BestFitRuleFinishedNotificationCenter.SubscribeToNotification(this);
        }

        public void Signal(IBestFitRuleToBeRunInstrumentWideNotification notification)
        {
            // Only the restoration state is taken from the notification; nothing else on it is
            // read.
            RespondToBestFitStartingRules(notification.AutoAccRestorationState);
        }

        private void RespondToBestFitStartingRules(FeatureNotification.AutoAccRestorationState autoAccRestorationState)
        {
            // State and level are captured before the provider runs its pre-rule logic, so the
            // events below fire only for a real change and not on every rule run.
            AutoAcclimatizationProgressState oldState = CurrentAutoAcclimatizationState;
            AutoAcclimatizationStartLevel oldLevel = SelectedStartLevel;

            // The first flag is true for any restoration state other than None; the second is true
            // only for Restore. A state that is neither None nor Restore passes true then false.
            AutoAcclimatizationFeatureProvider.RespondToPreBestFitRules( autoAccRestorationState != FeatureNotification.AutoAccRestorationState.DoNotRestoreState, 
                                                                         autoAccRestorationState == FeatureNotification.AutoAccRestorationState.RestoreFullState);

            // Compared after the provider call, since the getter reads the provider's live state.
            if (oldState != CurrentAutoAcclimatizationState)
            {
                OnAutoAcclimatizationStateChanged();
            }

            if(oldLevel != SelectedStartLevel)
            {
                OnAutoAcclimatizationStartLevelChanged();
            }
        }

        public void Signal(IBestFitRuleHasBeenRunInstrumentWideNotification notification)
        {
            RespondToBestFitFinishedRules();
        }

        /// <summary>
        /// Same snapshot-and-compare pattern as the pre-rule handler, so subscribers see at most
        /// one state event and one level event per rule run.
        /// </summary>
        private void RespondToBestFitFinishedRules()
        {
            AutoAcclimatizationProgressState oldState = CurrentAutoAcclimatizationState;
            AutoAcclimatizationStartLevel oldLevel = SelectedStartLevel;

            AutoAcclimatizationFeatureProvider.RespondToPostBestFitRules();

            if(oldState != CurrentAutoAcclimatizationState)
            {
                OnAutoAcclimatizationStateChanged();
            }

            if(oldLevel != SelectedStartLevel)
            {
                OnAutoAcclimatizationStartLevelChanged();
            }
        }

        /// <summary>
        /// Stops the auto acclimatization.
        /// </summary>
        public void StopAutoAcclimatization()
        {
            // The state event is raised without checking for a change, so it fires even when the
            // provider's state stays the same.
            AutoAcclimatizationFeatureProvider.StopAutoAcclimatization();
            OnAutoAcclimatizationStateChanged();
        }

        /// <summary>
        /// Returns AutoAcc to the default "OFF" state
        /// </summary>
        public void ClearAutoAcclimatizationData()
        {
            // Raised unconditionally, as for the other commands, so listeners refresh after every
            // call.
            AutoAcclimatizationFeatureProvider.ClearAutoAcclimatizationData();
            OnAutoAcclimatizationStateChanged();
        }

        /// <summary>
        /// Starts the auto acclimatization.
        /// </summary>
        public void StartAutoAcclimatization()
        {
            AutoAcclimatizationFeatureProvider.StartAutoAcclimatization();
            OnAutoAcclimatizationStateChanged();
        }

        /// <summary>
        /// Pauses the auto acclimatization.
        /// </summary>
        public void PauseAutoAcclimatization()
        {
            AutoAcclimatizationFeatureProvider.PauseAutoAcclimatization();
            OnAutoAcclimatizationStateChanged();
        }

        /// <summary>
        /// Resumes the auto acclimatization.
        /// </summary>
        public void ResumeAutoAcclimatization()
        {
            AutoAcclimatizationFeatureProvider.ResumeAutoAcclimatization();
            OnAutoAcclimatizationStateChanged();
        }


        /// <summary>
        /// Resets the auto acclimatization.
        /// </summary>
        public void ResetAutoAcclimatization()
        {
            AutoAcclimatizationFeatureProvider.ResetAutoAcclimatization();
            OnAutoAcclimatizationStateChanged();
        }

        /// <summary>
        /// Gets or sets the selected start level.
        /// </summary>
        /// <value>
        /// The selected start level.
        /// </value>
        public AutoAcclimatizationStartLevel SelectedStartLevel
        {
            get
            {
                return AutoAcclimatizationFeatureProvider.SelectedStartLevel;
            }
            set
            {
                // The level event fires on every assignment, even if the value equals the current
                // one.
                AutoAcclimatizationFeatureProvider.SelectedStartLevel = value;
                OnAutoAcclimatizationStartLevelChanged();
            }
        }

        public IAutoAccDurationController DurationController
        {
            get
            {
                // Built on first access with the factory and observers stored by the constructor;
                // its constructor registers it on both event buses, so it is created and
                // registered at most once.
                return _durationController ??
                    (_durationController = new AutoAccDurationController(_providerFactory, AutoAccStateChangeObserver, DurationStateChangeObserver));
            }
        }

        /// <summary>
        /// Gets the current level percentage.
        /// </summary>
        /// <value>
        /// The current level percentage.
        /// </value>
        public int CurrentLevelPercentage
        {
            get { return AutoAcclimatizationFeatureProvider.CurrentLevelPercentage; }
        }

        /// <summary>
        /// Gets the state of the current auto acclimatization.
        /// </summary>
        /// <value>
        /// The state of the current auto acclimatization.
        /// </value>
        public AutoAcclimatizationProgressState CurrentAutoAcclimatizationState
        {
            get { return AutoAcclimatizationFeatureProvider.CurrentAutoAcclimatizationState; }
        }

        /// <summary>
        /// Gets the state of the current auto acclimatization.
        /// </summary>
        /// <value>
        /// The state of the current auto acclimatization.
        /// </value>
        public string TranslatedCurrentAutoAcclimatizationState
        {
            get
            {
                // Any state not listed here, including values added to the enum later, maps to an
                // empty string rather than throwing.
                switch (CurrentAutoAcclimatizationState)
                {
                    case AutoAcclimatizationProgressState.Off:
                        return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAutoAcclimatizationStateOff);
                    case AutoAcclimatizationProgressState.Paused:
                        return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAutoAcclimatizationStateOnAndPaused);
                    case AutoAcclimatizationProgressState.InProgress:
                        return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAutoAcclimatizationStateOnAndRunning);
                    case AutoAcclimatizationProgressState.Completed:
                        return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAutoAcclimatizationStateOnAndComplete);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is auto acclimatization on.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is auto acclimatization on; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoAcclimatizationOn
        {
            get { return AutoAcclimatizationFeatureProvider.IsAutoAcclimatizationOn; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is auto acclimatization off.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is auto acclimatization off; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoAcclimatizationOff
        {
            get { return AutoAcclimatizationFeatureProvider.IsAutoAcclimatizationOff; }
        }

        /// <summary>
        /// Returns true if the state is OnAndPaused
        /// </summary>
        public bool IsAutoAcclimatizationOnAndPaused
        {
            get { return AutoAcclimatizationFeatureProvider.IsAutoAcclimatizationOnAndPaused; }
        }
        /// <summary>
        /// Gets the offsets to be used by the rules engine for modeling.
        /// </summary>
        /// <returns>an offsets array</returns>
        public float[] GetCurrentModelingOffsetsIfAutoAccIsOn()
        {
            // Passes the provider's array through as it is; no copy is made here.
            return AutoAcclimatizationFeatureProvider.GetCurrentModelingOffsetsIfAutoAccIsOn();
        }

        /// <summary>
        /// Syncs the progress and state.
        /// </summary>
        /// <param name="stepCounter">The step counter.</param>
        /// <param name="timeStamp">The time stamp.</param>
        /// <param name="isPaused">if set to <c>true</c> [is paused].</param>
        public void SyncProgressAndState(int stepCounter, int timeStamp, bool isPaused)
        {
            // Both events fire afterwards with no before-and-after comparison, because a sync can
            // change state and start level together.
            AutoAcclimatizationFeatureProvider.SyncProgressAndState(stepCounter, timeStamp, isPaused);
            OnAutoAcclimatizationStateChanged();
            OnAutoAcclimatizationStartLevelChanged();

        }

        /// <summary>
        /// Gets the step counter.
        /// </summary>
        public int GetStepCounter()
        {
            return AutoAcclimatizationFeatureProvider.GetStepCounter();
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        public int GetTimeStamp()
        {
            return AutoAcclimatizationFeatureProvider.GetTimeStamp();
        }

        /// <summary>
        /// Saves the full state of the automatic acc.
        /// </summary>
        public void SaveFullAutoAccState()
        {
            // Passing true to CreateSaveToken is the only call this class makes; the token is held
            // by the provider, and RestoreFullAutoAccState reads it back.
            AutoAcclimatizationFeatureProvider.CreateSaveToken(true);
        }

        /// <summary>
        /// Restores the full state of the automatic acc.
        /// </summary>
        public void RestoreFullAutoAccState()
        {
            // No change events are raised after a restore, unlike SyncProgressAndState; listeners
            // must re-read state themselves.
            AutoAcclimatizationFeatureProvider.RestoreToken();
        }
    }
}
