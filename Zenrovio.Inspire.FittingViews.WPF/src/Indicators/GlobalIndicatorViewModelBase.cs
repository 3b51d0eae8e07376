/*
 * Drives a global level screen: an up/down pair of buttons and a reset button, acting on a
 * per-side global indicator that each subclass picks from an instrument. The outer increment and
 * decrement commands forward to the active adjustment of PresentationLevelAdjustmentContext, which
 * subclasses rebuild in RefreshPresentationLevelAdjustmentContext. The outer commands also relay
 * that adjustment's can-execute changes, so the bound buttons follow it. SetActive creates a
 * performance string context and subscribes to indicator, inner command and voice indicator
 * command events; SetInactive removes those handlers and disposes the context, so the two calls
 * must come in pairs. RefreshAdjustmentViewModels rebuilds the level context, gives each side its
 * indicator and refreshes all three command states. A voice indicator command that completes or
 * fails triggers a global recalculation followed by that same refresh.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Shared logic for the global tone and speech level screens: reset with undo, level up and
    /// down, and refresh after voice indicator commands.
    /// </summary>
    public abstract class GlobalIndicatorViewModelBase : AdjustmentFittingViewModel, IDisposable
    {
        #region Public Properties

        public virtual string Label
        {
            get { return "Global"; }
        }

        /// <summary>
        /// Both providers are set once in the constructor after their null checks; the protected
        /// setters let subclasses replace them later.
        /// </summary>
        public IGenerateToneSequenceProvider GenerateToneSequences { get; protected set; }

        public ICommunicationsServiceProvider CommServices { get; protected set; }

        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// Protected so subclasses can raise its can-execute change; outside code sees it only as
        /// ICommand through ResetCommand.
        /// </summary>
        protected DelegateCommand _ResetCommand;

        /// <summary>
        /// Replaced on every SetActive and disposed in SetInactive, and null until the first
        /// activation. RefreshAdjustmentViewModels and SetInactive both dereference it, so they
        /// rely on SetActive having run first.
        /// </summary>
        public GlobalIndicatorPerformanceStringContext _PerformanceStringContext;

        /// <summary>
        /// Backing fields for IncrementCommand and DecrementCommand; those property setters raise
        /// change notifications.
        /// </summary>
        private PreviewableCommand _IncrementLevelCommand;

        private PreviewableCommand _DecrementLevelCommand;

        #endregion Private Fields

        #region Constructors

        public GlobalIndicatorViewModelBase(IGenerateToneSequenceProvider generateToneSequenceProvider, ICommunicationsServiceProvider communicationsServiceProvider, IFittingViewModelContext context)
            : base(context)
        {
            if (generateToneSequenceProvider == null)
            {
                // Both providers are required; a null one fails at construction instead of on
                // first use.
                throw new ArgumentNullException("The 'IGenerateToneSequenceProvider' service must be implemented by the serviceProvider passed.");
            }

            this.GenerateToneSequences = generateToneSequenceProvider;
            this.CommServices = communicationsServiceProvider;
            if (this.CommServices == null)
            {
                throw new ArgumentNullException("The 'ICommunicationsServiceProvider' service must be implemented by the serviceProvider passed.");
            }

            // The level commands forward to the active adjustment, which is attached later, so
            // their can-execute checks tolerate a missing context.
            this._ResetCommand = new DelegateCommand(this.ExecuteReset, this.CanExecuteReset);
            // Both commands are assigned through their properties, so change notifications are
            // raised during construction. Their inner DelegateCommand is what Dispose and every
            // FireCanExecuteChanged cast later expect to find.
            this.IncrementCommand = new PreviewableCommand { BasicCommand = new DelegateCommand(this.ExecuteIncrementLevel, this.CanExecuteIncrementLevel) };
            this.DecrementCommand = new PreviewableCommand { BasicCommand = new DelegateCommand(this.ExecuteDecrementLevel, this.CanExecuteDecrementLevel) };
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Releases the level context and both inner commands when they are disposable.
        /// </summary>
        public void Dispose()
        {
            AdjustmentBindingUtilities.AttemptDispose(this.PresentationLevelAdjustmentContext);
            AdjustmentBindingUtilities.AttemptDispose(this.DecrementCommand.BasicCommand);
            AdjustmentBindingUtilities.AttemptDispose(this.IncrementCommand.BasicCommand);
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Reset is offered when any current side has reset enabled and a non-empty performance
        /// string.
        /// </summary>
        protected virtual bool CanExecuteReset(Object parameter)
        {
            // A single eligible side is enough. For example, with both sides current, left reset
            // disabled and right enabled with a performance string, the loop returns true on the
            // right side.
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                var indicator = GetGlobalIndicator(side);
                if (indicator.IsResetButtonEnabled && !string.IsNullOrEmpty(indicator.PerformanceString))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Protected Methods

        protected virtual void ExecuteReset(Object param)
        {
            // One binaural transaction, so resetting both sides is a single undo step under the
            // subclass's undo text.
            using (FittingDataManager.CreateBinauralEventTransaction(GetResetUndoText()))
            {
                foreach (var side in CurrentSide.GetSingleSideIterator())
                {
                    // Every current side is reset, including a side that did not qualify in
                    // CanExecuteReset.
                    GetGlobalIndicator(side).Reset();
                }
            }
        }

        /// <summary>
        /// Every indicator lookup in this class ends here; the subclass decides which indicator of
        /// the instrument is meant.
        /// </summary>
        abstract protected GlobalIndicator GetGlobalIndicator(IAudiologyInstrument ai);

        #region Private Methods

        /// <summary>
        /// Order: run the inner command, record the tracking event, then refresh the outer button
        /// state so it reflects the level after the change. The inner call needs a level context,
        /// which holds whenever CanExecuteIncrementLevel has allowed the button.
        /// </summary>
        private void ExecuteIncrementLevel(Object parameter)
        {
            PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.Execute(parameter);
            // The tracked category is Voice for the speech subclass and PureTone for every other
            // subclass.
            if (this is GlobalSpeechIndicatorViewModel)
            {
                TrackData.TrackIndicatorScreenAction("Indicator Global Level Increased", "Voice");
            }
            else
            {
                TrackData.TrackIndicatorScreenAction("Indicator Global Level Increased", "PureTone");
            }
            ((DelegateCommand)IncrementCommand.BasicCommand).FireCanExecuteChanged();
        }

        private Boolean CanExecuteIncrementLevel(Object parameter)
        {
            // Returns false until a level context exists, so the button stays disabled before the
            // first refresh; after that it reports whatever the inner increment command reports.
            return PresentationLevelAdjustmentContext != null && PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecute(parameter);
        }

        private void ExecuteDecrementLevel(Object parameter)
        {
            // Same sequence as ExecuteIncrementLevel: forward to the inner command, track under
            // Voice or PureTone, then refresh the outer button state.
            PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.Execute(parameter);

            if (this is GlobalSpeechIndicatorViewModel)
            {
                TrackData.TrackIndicatorScreenAction("Indicator Global Level Decreased", "Voice");
            }
            else
            {
                TrackData.TrackIndicatorScreenAction("Indicator Global Level Decreased", "PureTone");
            }
            ((DelegateCommand)DecrementCommand.BasicCommand).FireCanExecuteChanged();
        }

        private Boolean CanExecuteDecrementLevel(Object parameter)
        {
            // Same rule as CanExecuteIncrementLevel, applied to the inner decrement command.
            return PresentationLevelAdjustmentContext != null && PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecute(parameter);
        }

        protected override void SetActive()
        {
            // A fresh context is made on each activation because SetInactive disposes the previous
            // one.
            this._PerformanceStringContext = new GlobalIndicatorPerformanceStringContext(this._FittingViewModelContext);

            base.SetActive();
            // Subscriptions use FeatureSupportedSide rather than CurrentSide, so indicators on
            // sides not currently shown still notify. SetInactive iterates the same way, so every
            // handler added here is matched by a removal there.
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                GlobalIndicator ind = GetGlobalIndicator(side);
                ind.PerformanceStringChanged += new System.EventHandler(GlobalIndicator_PerformanceStringChanged);
                ind.IsResetButtonEnabledChanged += new EventHandler(GlobalIndicator_ResetButtonEnabledChanged);
                ind.EnabledChanged += GlobalIndicator_IsEnabledChanged;          
            }

            // Assumes the level context and its active adjustment exist by now; unlike SetInactive
            // there is no null check.
            PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;
          
            PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;

            // The fitting controller is cast to Controller<FittingModel>; if it is some other
            // type, the cast throws InvalidCastException and activation stops here. SetInactive
            // walks the same path to reach the manager again.
            var voiceIndicatorInstallationManager = ((Controller<FittingModel>)AppController.Instance
                .SessionController
                .FittingController)
                .Model
                .FittingDataManager
                .VoiceIndicatorsDownloadManager
                .VoiceIndicatorsCommandManager;

            // Both outcomes of a voice indicator command, failure or completion, lead to a
            // recalculation of the global levels.
            voiceIndicatorInstallationManager.UnexpectedExceptionEaten += this.VoiceIndicatorsCommandManager_UnexpectedExceptionEaten;
            voiceIndicatorInstallationManager.FeatureCommandCompleted += this.VoiceIndicatorsCommandManager_FeatureCommandCompleted;
        }

        /// <summary>
        /// For rebinding after the active adjustment is replaced; it also copies the inner
        /// commands' tooltips to the outer commands.
        /// </summary>
        protected void BindPresentationViewModelContextEvents()
        {
            // Event += does not remove duplicates, so calling this while the handlers are already
            // attached, for example right after SetActive, attaches them twice. Pair each call
            // with UnbindPresentationViewmodelContextEvents.
            if (PresentationLevelAdjustmentContext != null && PresentationLevelAdjustmentContext.ActiveAdjustment != null)
            {
                this.PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged += this.BasicCommand_CanExecuteChanged;
                this.PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged += this.BasicCommand_CanExecuteChanged;
                if (IncrementCommand != null)
                {
                    IncrementCommand.ToolTip = this.PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.ToolTip;
                }
                if (DecrementCommand != null)
                {
                    DecrementCommand.ToolTip = this.PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.ToolTip;
                }
            }
        }

        protected void UnbindPresentationViewmodelContextEvents()
        {
            // Removes only the relay handlers; the tooltips copied by the bind method stay on the
            // outer commands.
            if (PresentationLevelAdjustmentContext != null && PresentationLevelAdjustmentContext.ActiveAdjustment != null)
            {
                this.PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= this.BasicCommand_CanExecuteChanged;
                this.PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= this.BasicCommand_CanExecuteChanged;
            }
        }

        /// <summary>
        /// Any change in the inner commands' state is passed on to both outer commands, which the
        /// buttons are bound to.
        /// </summary>
        private void BasicCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            ((DelegateCommand)this.DecrementCommand.BasicCommand).FireCanExecuteChanged();
            ((DelegateCommand)this.IncrementCommand.BasicCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Mirror of SetActive; every handler added there is removed here, and the performance
        /// string context is disposed last.
        /// </summary>
        protected override void SetInactive()
        {
            // Unlike SetActive, the base step runs first here, before any handler is removed.
            base.SetInactive();

            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                GlobalIndicator ind = GetGlobalIndicator(side);
                // Removal with a new delegate instance works because delegates compare equal when
                // their target and method match.
                ind.PerformanceStringChanged -= new System.EventHandler(GlobalIndicator_PerformanceStringChanged);
                ind.IsResetButtonEnabledChanged -= new EventHandler(GlobalIndicator_ResetButtonEnabledChanged);
                ind.EnabledChanged -= GlobalIndicator_IsEnabledChanged;
            }

            // Guarded so deactivation does not fail when no context was set.
            if (PresentationLevelAdjustmentContext != null && PresentationLevelAdjustmentContext.ActiveAdjustment != null)
            {
                PresentationLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;

                PresentationLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
            }
            var voiceIndicatorInstallationManager = ((Controller<FittingModel>)AppController.Instance
                   .SessionController
                   .FittingController)
                   .Model
                   .FittingDataManager
                   .VoiceIndicatorsDownloadManager
                   .VoiceIndicatorsCommandManager;

            voiceIndicatorInstallationManager.UnexpectedExceptionEaten -= this.VoiceIndicatorsCommandManager_UnexpectedExceptionEaten;
            voiceIndicatorInstallationManager.FeatureCommandCompleted -= this.VoiceIndicatorsCommandManager_FeatureCommandCompleted;

            // The field keeps this disposed instance until the next SetActive replaces it.
            _PerformanceStringContext.Dispose();
        }

        /// <summary>
        /// After the base refresh, the level context is rebuilt, then each performance string side
        /// is given its indicator, or null when the screen is inactive or the side is not current.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // The base refresh runs first; the level context is then rebuilt by the subclass and
            // announced, so bindings pick up the new object.
            base.RefreshAdjustmentViewModels();

            RefreshPresentationLevelAdjustmentContext();
            // The lambda form resolves the property name from the expression.
            RaisePropertyChanged(() => this.PresentationLevelAdjustmentContext);
            var enabledSide = new SideHelper();
            // This iterator covers both sides regardless of the current selection, so every side
            // is assigned on each pass. For example, when the screen is active with only the left
            // side current, left gets its indicator and right gets null.
            foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
            {
                if (this.IsActive && CurrentSide.IsSideIncluded(side))
                {
                    var ind = GetGlobalIndicator(side);
                    _PerformanceStringContext.SetIndicator(side, ind);
                    if (ind.IsEnabled)
                    {
                        enabledSide.Add(side);
                    }
                }
                else
                {
                    _PerformanceStringContext.SetIndicator(side, null);
                }
            }
            RaisePropertyChanged(() => this.PerformanceStringContext);
            // The command states depend on the indicators just reassigned, so they are refreshed
            // last.
            _ResetCommand.FireCanExecuteChanged();
            ((DelegateCommand)IncrementCommand.BasicCommand).FireCanExecuteChanged();
            ((DelegateCommand)DecrementCommand.BasicCommand).FireCanExecuteChanged();
        }
        #region Protected Properties

        /// <summary>
        /// Maps a side to its instrument through GetInstrument, then uses the abstract
        /// per-instrument overload.
        /// </summary>
        protected GlobalIndicator GetGlobalIndicator(Side side)
        {
            return GetGlobalIndicator(GetInstrument(side).Instrument);
        }

        /// <summary>
        /// The adjustment used for a memory is the global indicator of the instrument that owns it.
        /// </summary>
        protected IUpDownAdjustment GetLevelUpDownAdjustment(IMemory currentMem)
        {
            // The returned GlobalIndicator is used as an IUpDownAdjustment directly, with no
            // wrapper.
            return GetGlobalIndicator(currentMem.ParentInstrument);
        }

        /// <summary>
        /// Called by RefreshAdjustmentViewModels right before the change notification for
        /// PresentationLevelAdjustmentContext is raised.
        /// </summary>
        protected abstract void RefreshPresentationLevelAdjustmentContext();

        #endregion Protected Properties

        #region Public Properties

        public ICommand ResetCommand
        {
            get { return this._ResetCommand; }
        }

        /// <summary>
        /// Any command assigned here must wrap a DelegateCommand, because the refresh and relay
        /// code casts BasicCommand to that type.
        /// </summary>
        public PreviewableCommand IncrementCommand
        {
            get { return this._IncrementLevelCommand; }
            set
            {
                this._IncrementLevelCommand = value;
                this.RaisePropertyChanged(() => this.IncrementCommand);
            }
        }

        public PreviewableCommand DecrementCommand
        {
            get { return this._DecrementLevelCommand; }
            set
            {
                this._DecrementLevelCommand = value;
                this.RaisePropertyChanged(() => this.DecrementCommand);
            }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can replace the context. The
        /// property is null until one is set, which the can-execute checks and SetInactive allow
        /// for.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel PresentationLevelAdjustmentContext { get; internal set; }

        /// <summary>
        /// Exposes the current activation's context through the base type.
        /// </summary>
        public PerformanceStringContext PerformanceStringContext
        {
            get
            {
                return this._PerformanceStringContext;
            }
        }

        /// <summary>
        /// Defaults to Visible; subclasses may override it.
        /// </summary>
        public virtual Visibility IndicatorVisible
        {
            get
            {
                return Visibility.Visible;
            }
        }
        #endregion Public Properties

        #endregion Protected Properties
        void GlobalIndicator_IsEnabledChanged(object sender, EventArgs e)
        {
            RefreshPerformanceStringSide();
        }

        /// <summary>
        /// Reset availability depends only on IsResetButtonEnabled and PerformanceString, so a
        /// change to either just re-queries the reset command.
        /// </summary>
        void GlobalIndicator_ResetButtonEnabledChanged(object sender, EventArgs e)
        {
            _ResetCommand.FireCanExecuteChanged();
        }
        private void RefreshPerformanceStringSide()
        {
            // Selects the same sides as the indicator loop in RefreshAdjustmentViewModels: active,
            // current and enabled.
            SideHelper enabled = new SideHelper();
            foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
            {
                if (this.IsActive && CurrentSide.IsSideIncluded(side))
                {
                    var ind = GetGlobalIndicator(side);
                    if (ind.IsEnabled)
                    {
                        enabled.Add(side);
                    }
                }
            }
        }

        void GlobalIndicator_PerformanceStringChanged(object sender, EventArgs e)
        {
            _ResetCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// A failed voice indicator command gets the same handling as a completed one.
        /// </summary>
        private void VoiceIndicatorsCommandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            this.HandleVoiceLanguageChange();
        }

        private void VoiceIndicatorsCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            this.HandleVoiceLanguageChange();
        }

        /// <summary>
        /// Recalculates settings if the voice language has changed
        /// </summary>
        private void HandleVoiceLanguageChange()
        {
            // The null-conditional skips a side whose instrument is missing, but GetInstrument
            // must still return an object for both sides. Both sides are recalculated before the
            // refresh, so the view models read the new global values.
            this.GetInstrument(Side.Left).Instrument?.IndicatorMgr.RecalcGlobal();
            this.GetInstrument(Side.Right).Instrument?.IndicatorMgr.RecalcGlobal();

            this.RefreshAdjustmentViewModels();

            ((DelegateCommand)this.DecrementCommand.BasicCommand).FireCanExecuteChanged();
            ((DelegateCommand)this.IncrementCommand.BasicCommand).FireCanExecuteChanged();

        }

        /// <summary>
        /// Used as the name of the binaural transaction opened in ExecuteReset, which labels the
        /// single undo step for a reset.
        /// </summary>
        protected abstract String GetResetUndoText();
    }
}
