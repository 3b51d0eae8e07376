using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.VerifyComfort;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Communications;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using CustomMessageBoxIcon = Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using IAudiometerManager = Zenrovio.Inspire.Framework.Communications.IAudiometerManager;
using VerifyComfortViewModel = Zenrovio.Inspire.FittingViews.WPF.VerifyComfort.VerifyComfortViewModel;




namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	/// <summary>
	/// Class that handles control of the Verify Comfort panel
	/// </summary>
	public class VerifyComfortDirector : FittingMainDirector
	{
        #region Fields
        /// <summary>
        /// Container for the VerifyComfortModel
        /// </summary>
        private CompositionContainer _container;

        /// <summary>
        /// The stored reference to the main panel containing the gui elements
        /// </summary>
        private UserControl _mainPanel;

        /// <summary>
        /// The dictionary of side decorators, the side is the dictionary key and the decorator is the value
        /// </summary>
        private Dictionary<Side, IVerifyLoudnessGraphDecorator> _sideDecorators = new Dictionary<Side, IVerifyLoudnessGraphDecorator>(2);

        /// <summary>
        /// Storage for the side that is active when we enter the verify loudness screen (so that we can restore it upon exit)
        /// </summary>
        private Side _sideThatWasActiveUponEnteringVerifyLoudness;

        /// <summary>
        /// Chosen once in the constructor from whether either side is a synchronous cloud fitting,
        /// so a later change of fitting type does not swap the manager.
        /// </summary>
        private IAudiometerManager _audiometerManager;

        /// <summary>
        /// Indicates that IsShowing was true before an instrument change event (ie. just the show/hide state was overridden)
        /// </summary>
        private bool _overriddenIsShowing;
        
        /// <summary>
        /// ViewModel for the UI
        /// </summary>
        private VerifyComfortViewModel _verifyComfortViewModel;
        #endregion

		#region Construction
		/// <summary>
		/// Constructs a new Verify Comfort director.
		/// </summary>
		/// <param name="controller">The controller to drive the screen.</param>
        public VerifyComfortDirector(InspireFittingController controller)
		    : base(controller)
		{
		    // Runs before the director is initialized, so it reads the instrument state as it is
		    // when the controller builds the screen.
		    _audiometerManager = Controller.CommServices.GetInterface<IAudiometerServices>().GetAudiometerManager(IsSynchronousCloudFitting());
		}
		#endregion

		#region Methods
        /// <summary>
        /// Show the Verify Comfort panel.
        /// </summary>
        public override void Show()
        {
            // Legacy graphs count as a window that is incompatible with the modal state.
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                // Paired with the decrement in Hide; both test the same decorator type so the
                // modal-state count stays balanced across show and hide.
                CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            }

            // Prevent instrument connect events from possibly switching the current side.
            this.State.LockCurrentSideOnInstrumentConnect = true;

            // Decorators must exist before the loop below indexes _sideDecorators by side,
            // otherwise the lookup throws KeyNotFoundException.
            if (!this.Initialized)
			{
				this.InitializeDirector();
			}

            //Save the currently active side so that we can restore it upon exit (this is a feature
            //unique to the Verify Loudness screen, if you enter the Verify Loudness screen
            //with the right side active, and then tap the Left - Left will be active
            //BUT Upon returning from the verify loudness screen, we will forget that we entered with the
            //right side active and leave the left side active.  To counter this, we are going to
            //remember the right side active and restore it if we move back out of the VL screen.)
            _sideThatWasActiveUponEnteringVerifyLoudness = State.CurrentSide;

            //Remove Program select and memory advance
            _MainGraphDecorator.RemoveStandardDecorations();

            //Force monaural UI
            State.ShowingMonauralOnlyScreen = true;
            _MainGraphDecorator.SetBinauralSelectEnabled(false);

            // Disable memory buttons (except for Star normal) for each side.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                // Each single side is visited; the dictionary holds an entry for both, with null
                // for a side whose context was invalid at initialization.
                var sideContext = this.State.GetSideContext(side);

                var sideDecorator = _sideDecorators[side];

                // A null decorator marks a side with no valid context; its memory is neither saved
                // nor changed.
                if (sideDecorator != null)
                {
                    //Save the current memory so that we can restore it upon exit
                    sideDecorator.ActiveMemoryEnteringVerifyLoudness = sideContext.CurrentMemoryIndex;

                    //select memory 1
                    sideContext.SetCurrentMemory(sideContext.Instrument.FindStarNormalMemoryIndex());

                    // Both calls are needed: the first disables the buttons and the second
                    // overrides their enabled state so later refreshes keep them disabled until
                    // Hide reverses it.
                    _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(side, false);
                    _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(side, false, true);
                    sideDecorator.Decorate();
                }
            }

            // The current side was saved above, so any side switch made here is undone in Hide.
            switch (this.State.CurrentSide)
            {
                case Side.Binaural:
                    // A Bicros instrument on either side takes priority; right is checked before
                    // left.
                    if (this.State.RightContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Bicros)
                    {
                        this.Controller.Gesture_SelectRightSideButtonClicked();
                    }
                    else if (this.State.LeftContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Bicros)
                    {
                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                    }
                    else if (this.State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VerifyLoudness))
                    {
                        // attempt to select a side that is not an open ear
                        if (!this.State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.IsOpenEar)
                        {
                            // Right is preferred when it is not an open ear; left is used only
                            // when it supports the feature and is not an open ear, otherwise right
                            // is kept.
                            this.Controller.Gesture_SelectRightSideButtonClicked();
                        }
                        else if (this.State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VerifyLoudness) &&
                                 !this.State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.IsOpenEar)
                        {
                            this.Controller.Gesture_SelectLeftSideButtonClicked();
                        }
                        else
                        {
                            this.Controller.Gesture_SelectRightSideButtonClicked();
                        }
                    }
                    else
                    {
                        // only the left supports, don't bother considering openness
                        this.Controller.Gesture_SelectLeftSideButtonClicked();
                    }
                    break;
                case Side.Right:
                    // Only when both sides are supported is there another side to move to; with a
                    // single supported side the current side is kept even if verify is
                    // unavailable.
                    if (this.State.SupportedSide == Side.Binaural)
                    {
                        if (!IsVerifyAvailable(this.State.RightContext) && IsVerifyAvailable(this.State.LeftContext))
                            Controller.Gesture_SelectLeftSideButtonClicked();
                    }
                    break;
                case Side.Left:
                    if (this.State.SupportedSide == Side.Binaural)
                    {
                        if (!IsVerifyAvailable(this.State.LeftContext) && IsVerifyAvailable(this.State.RightContext))
                            Controller.Gesture_SelectRightSideButtonClicked();
                    }
                    break;
            }

           
            //Subscribe to the tone starting and tone finishing events.
            _audiometerManager.TonesStarting += _audiometerManager_TonesStarting;

            // These handlers are removed in Hide; Show and Hide must stay paired or the view model
            // receives duplicate tone notifications.
            _audiometerManager.TonesFinished += _audiometerManager_TonesFinished;

            // listen for acoustic plumbing changes
            State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingManager_AcousticPlumbingItemChanged;
            // Unsubscribed in Hide in the opposite order; the handler reacts only to the current
            // side.
            State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingManager_AcousticPlumbingItemChanged;

            // update the simulation state
            UpdateSimulatedLiveState();

            //Take appropriate actions based on the current side.
            EnforceSideRules();

            //Make sure tones are not playing.
            if (_verifyComfortViewModel != null)
                _verifyComfortViewModel.SetPlayTonesStop();

            // Switch the graphs to the verify comfort view and clear any selections.
            var wpfDecorator = _MainGraphDecorator as WPFMainGraphDecorator;
            // Only the WPF decorator has graph view models; with a legacy decorator this block is
            // skipped.
            if (wpfDecorator != null)
            {
                wpfDecorator.ShowGraphsBasedOnCurrentViewType(FittingGraphType.VerifyComfort);

                if (wpfDecorator.LeftGraphViewModel != null)
                {
                    wpfDecorator.LeftGraphViewModel.VerifyComfort.ClearAllSelectedIndices();
                }

                if (wpfDecorator.RightGraphViewModel != null)
                {
                    wpfDecorator.RightGraphViewModel.VerifyComfort.ClearAllSelectedIndices();
                }
            }

            // Called last so the base show sees the side, memory and monaural state already set
            // above.
            base.Show();
        }

        /// <summary>
        /// Hide the Verify Comfort panel.
        /// If a higher instance requires the Verify Comfort panel to be fully executed
        /// in the hide process before a ShowPanel is executed (in certain circumstances
        /// mostly revolved around asynchronous actions), this function will take care of
        /// prepping the Verify Comfort panel for being display in the future.
        /// </summary>
        public override void Hide()
        {
            // Nothing is restored while the view is being disposed, so the guard must stay ahead
            // of any state changes.
            if (InspireView.IsDisposing)
            {
                return;
            }

            // Prevents a second Hide from decrementing the modal count again or restoring memories
            // twice.
            if (!IsShowing)
            {
                return;
            }
            
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            }

            // Tones stop before decorators are removed, while the current side is still the one
            // they were started on.
            _audiometerManager.StopTones(State.CurrentSide);

            // The current side must have an entry here; an entry that is null for this side would
            // throw.
            this._sideDecorators[State.CurrentSide].RestoreMuteState();

            // Allow instrument connect events to update the current side.
            State.LockCurrentSideOnInstrumentConnect = false;

            #region Stop decorating
            foreach (IVerifyLoudnessGraphDecorator decorator in _sideDecorators.Values)
            {
                if (decorator != null)
                {
                    decorator.UnDecorate();
                }
            }

            // Restoring the side happens before the memories, so the memory restore is not altered
            // by a side gesture.
            if (_sideThatWasActiveUponEnteringVerifyLoudness != this.State.CurrentSide)
            {
                switch (_sideThatWasActiveUponEnteringVerifyLoudness)
                {
                    case Side.Binaural:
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

            // restore the current memories
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                var sideContext = this.State.GetSideContext(side);

                // Sides that became invalid are skipped, which also skips re-enabling their memory
                // buttons.
                if (sideContext.IsValidContext)
                {
                    var sideDecorator = _sideDecorators[side];

                    if (sideDecorator != null)
                    {
                        sideContext.SetCurrentMemory(sideDecorator.ActiveMemoryEnteringVerifyLoudness);
                    }
                    else
                    {
                        // With no decorator there is no saved index, so the current memory is set
                        // again in place.
                        sideContext.SetCurrentMemory(sideContext.CurrentMemoryIndex);
                    }

                    // re-enable memory buttons
                    _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(side, true);
                    // Reverses the override set in Show so the buttons follow normal enable rules
                    // again.
                    _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(side, true, false);

                    if (sideDecorator != null)
                    {
                        // reset backing store field
                        sideDecorator.ActiveMemoryEnteringVerifyLoudness = 0; 
                    }
                }
            }

            _MainGraphDecorator.SetBinauralSelectEnabled(true);

            //unsubscribe from the tone starting and tone finishing events.
            _audiometerManager.TonesStarting -= _audiometerManager_TonesStarting;

            _audiometerManager.TonesFinished -= _audiometerManager_TonesFinished;
            #endregion Stop decorating

            // unlisten for acoustic plumbing changes
            State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingManager_AcousticPlumbingItemChanged;
            State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingManager_AcousticPlumbingItemChanged;

            // ShowingMonauralOnlyScreen is cleared only after the base hide has run.
            base.Hide();

            this.State.ShowingMonauralOnlyScreen = false;

            // Reset no matter what instrument change event may occur
            _sideThatWasActiveUponEnteringVerifyLoudness = Side.None;

            // Passing the default graph type returns the WPF graphs from the verify comfort view
            // to the normal view.
            var wpfDecorator = _MainGraphDecorator as WPFMainGraphDecorator;
            if (wpfDecorator != null)
            {
                wpfDecorator.ShowGraphsBasedOnCurrentViewType(default(FittingGraphType));
            }
        }

        /// <summary>
        /// Releases the resources used by this director.
        /// </summary>
        public override void Dispose()
        {
            // _container is assigned only in CreateViewModel, so it is null if that never ran.
            if (_container != null)
            {
                _container.Dispose();
            }

            base.Dispose();
        }


        /// <summary>
        /// Returns an indicator whether or not this feature is available for this instance in the current context.
        /// </summary>
        /// <param name="feature">The feature being inquired about</param>
        /// <returns>boolean indicating whether or not the requested feature is available</returns>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // These features are always off on this screen regardless of instrument; everything
            // else follows the base rules.
            switch (feature)
            {
                case FittingFeatures.UnHide:
                case FittingFeatures.Wireless:
                case FittingFeatures.Mute:
                case FittingFeatures.AdvancedTinnitus:
                case FittingFeatures.RoutingRule:
                case FittingFeatures.BinauralFitRules:
                case FittingFeatures.SyncLevels:
                case FittingFeatures.AcclimatizationMix:
                case FittingFeatures.BatteryType:
                case FittingFeatures.AdvancedDFC:
                case FittingFeatures.TeleCoilTone:
                case FittingFeatures.DataloggingSummary:
                case FittingFeatures.SoundDirection:
                case FittingFeatures.SoundPath:
                case FittingFeatures.InSitu:
                case FittingFeatures.ManageRemoteLocation:
                    return false;
                default:
                    break;
            }

            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// This screen does not support binaural display.
        /// </summary>
        public override bool BinauralSupported
        {
            get { return false; }
        }

	    /// <summary>
	    /// Gets a the side supported for specific features (restricted by instrument, not other considerations.)
	    /// </summary>
	    public override Side FeatureSupportedSide
	    {
	        get
	        {
	            // A missing instrument counts as not supporting the feature, so an empty side
	            // yields Left, Right or Neither rather than throwing.
	            var leftSupports = this.State.LeftContext.Instrument != null && FittingModel.InstrumentSupportsFeature(
                    this.State.LeftContext.Instrument, FittingFeatures.VerifyComfort);

	            var rightSupports = this.State.RightContext.Instrument != null && FittingModel.InstrumentSupportsFeature(
                    this.State.RightContext.Instrument, FittingFeatures.VerifyComfort);

		        if (leftSupports && rightSupports)
		        {
		            return Side.Binaural;
		        }

	            if (leftSupports)
	            {
	                return Side.Left;
	            }

	            if (rightSupports)
	            {
	                return Side.Right;
	            }

	            return Side.None;
	        }
	    }

        /// <summary>
        /// Should we show the left side graph?
        /// </summary>
        public override bool ShowLeftSideGraph
        {
            get { return new SideHelper(FeatureSupportedSide).IsSideIncluded(Side.Left); }
        }

        /// <summary>
        /// Should we show the right side graph?
        /// </summary>
        public override bool ShowRightSideGraph
        {
            get { return new SideHelper(FeatureSupportedSide).IsSideIncluded(Side.Right); }
        }

        /// <summary>
        /// Enforce rules on display (which controls are visible), based on the current context state (side, etc)
        /// </summary>
        protected override void EnforceSideRules()
        {
            base.EnforceSideRules();

            // Disable memory buttons (except for Star normal).
            _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(this.State.CurrentSide, false);

            // The control panel is updated only for a single side; Binaural leaves its state as
            // the base set it.
            if ((this.State.CurrentSide != Side.Binaural))
            {
                // The expression is true when the feature is supported, or when it is not
                // supported but the side is not an open ear.
                bool verifyLoudnessSupported = this.State.SupportsFeature(FittingFeatures.VerifyLoudness);
                //Set the buttons enabled state based on whether the current side contains openears or contains instruments that
                //don't support verify loudness.
                this.ControlPanel.Enabled = verifyLoudnessSupported || !verifyLoudnessSupported &&
                    !this.State.FittingDataManager.GetInstrument(this.State.CurrentSide).AcousticPlumbingSideManager.IsOpenEar;
            }
        }

        /// <summary>
        /// Get the title of the panel.
        /// </summary>
        /// <returns>A string containing the new content for the title.</returns>
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.Name_VerifyLoudness);
        }

        /// <summary>
		/// Creates the lower panel content for the main display.
		/// </summary>
		/// <returns>The control that replaces the main display's lower panel.</returns>
        protected override FrameworkElement CreateLowerContent()
		{
			_mainPanel = new VerifyComfortView();

            return _mainPanel;
		}

        /// <summary>
        /// Creates the ViewModel and wires any necessary events.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        protected override object CreateViewModel(System.IServiceProvider serviceProvider)
        {
            // The child container owns the view model and is disposed in Dispose.
            _container = this._Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

            this._verifyComfortViewModel = _container.GetExportedValue<VerifyComfortViewModel>();
            this._verifyComfortViewModel.AudiometerManager = _audiometerManager;
            // West and East differ only in the reversal of frequencies and levels inside
            // PlayTones.
            this._verifyComfortViewModel.PlayToneWest = () => this.PlayTones(true);
            this._verifyComfortViewModel.PlayToneEast = () => this.PlayTones(false);
            this._verifyComfortViewModel.SetSweepSlow = () => this.SetSweepSpeed(SweepSpeed.Slow);
            this._verifyComfortViewModel.SetSweepMedium = () => this.SetSweepSpeed(SweepSpeed.Medium);
            this._verifyComfortViewModel.SetSweepFast = () => this.SetSweepSpeed(SweepSpeed.Fast);
            this._verifyComfortViewModel.StopPlayingTones = () => this.StopPlayingTones();

            // Starts the view model in the stopped state before any tone event arrives.
            this._verifyComfortViewModel.SetPlayTonesStop();

            return this._verifyComfortViewModel;
        }

        /// <summary>
        /// Activates the current ViewModel
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsActive = true;
            }

            // _mainPanel comes from CreateLowerContent and must exist before activation.
            this._mainPanel.DataContext = this.CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        /// <summary>
        /// Deactivates the current ViewModel
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsActive = false;
            }
        }


        /// <summary>
        /// Property that returns the current ViewModel
        /// </summary>
        private VerifyComfortViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as VerifyComfortViewModel;
            }
        }

		/// <summary>
		/// Determines if the circuit being used on the graph is compatible with this director.
		/// If not, redirface comm screen would be called. This check is made on instrument update event.
		/// </summary>
		/// <returns>boolean value signifying if we are using a compatible circuit or not.</returns>
		protected override bool AreCircuitsIncompatible()
		{
			return false;
		}

		/// <summary>
		/// Initializes the director.
		/// </summary>
        protected override void InitializeDirector()
        {
            // Clearing _Initialized, as OnPostInstrumentChanged does, rebuilds every decorator for
            // the new instruments.
            if (!this._Initialized)
            {
                if (_sideDecorators.Count > 0)
                {
                    _sideDecorators.Clear();
                }

                foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                    var sideContext = this.State.GetSideContext(side);

                    //Check for valid binaural side.
                    if (sideContext.IsValidContext)
                    {
                        //Create the decorator for this side
                        IVerifyLoudnessGraphDecorator decorator = _MainGraphDecorator.CreateVerifyLoudnessDecorator(side, _audiometerManager, this.VisualCuesMediatorManager);

                        //Add the decorator to the decorators dictionary (the side is the key and the decorator is the value)
                        _sideDecorators.Add(side, decorator);
                    }
                    else
                    {
                        // A null entry keeps a key for every side so indexing by side never
                        // throws.
                        _sideDecorators.Add(side, null);
                    }
                }

                _Initialized = true;

                // Set the other side's decorator
                if (State.GetSideContext(Side.Left).IsValidContext &&
                    State.GetSideContext(Side.Right).IsValidContext)
                {
                    // Decorators are linked to each other only when both sides are valid.
                    _sideDecorators[Side.Left].SetOtherSideDecorator(_sideDecorators[Side.Right]);
                    _sideDecorators[Side.Right].SetOtherSideDecorator(_sideDecorators[Side.Left]);
                }
            }

            base.InitializeDirector();
        }

        #region Event Handlers
        /// <summary>
        /// Handles actions before the current instrument context changes.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event args.</param>
        protected override void OnPreInstrumentChanged(Object sender, EventArgs e)
        {
            // The showing state is captured before Hide, because Hide leaves the screen not
            // showing.
            base.OnPreInstrumentChanged(sender, e);

            // We must hold onto the state of the screen (whether it is showing or not) so that 
            // after the instrument change event propogates, we know if the screen was Hidden before,
            // and if so, we will hide again.
            _overriddenIsShowing = IsShowing;

            // Hide the screen during the context change, since so much of the screen's display
            // is instrument-dependent.  The screen may be shown again after the instrument event completes
            Hide();
        }

        /// <summary>
        /// Handles actions after the current instrument context has changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event args.</param>
        protected override void OnPostInstrumentChanged(Object sender, EventArgs e)
        {
            // destroy and recreate our side decorators in case prior side supported and new one doesn't, so we need to deactivate the aural cueing decorator
            this._Initialized = false;
            // Decorators are rebuilt before Show, which relies on them for the new instruments.
            this.InitializeDirector();

            // this screen auto-shows if it was shown (and not LossOfInstrument)
            if (IsShowing || _overriddenIsShowing)
            {
                // show again since the screen got hidden in OnPreInstrumentChanged because so much of this screen is instrument-dependent
                Show();
            }

            // Cleared so a later instrument change does not reshow a screen the user has left.
            _overriddenIsShowing = false;

            // update the simulation state
            UpdateSimulatedLiveState();
        }

        #endregion
        #endregion Events

		#region Private Methods 
     

        /// <summary>
		/// Determines whether or not Verify Loudness is available for the given <see cref="FittingInstrument"/>
		/// </summary>
		/// <param name="fittingInstrument">The <see cref="FittingInstrument"/> to use to determine whether or not Verify Loudness is availble.</param>
		/// <returns>Returns a boolean determining whether or not Verify Loudness is available for the given <see cref="FittingInstrument"/></returns>
		public static bool IsVerifyAvailable(FittingInstrument fittingInstrument)
        {
            // An instrument must both support the feature and not be an open ear.
            return fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VerifyLoudness) &&
                   !fittingInstrument.AcousticPlumbingSideManager.IsOpenEar;
        }

        /// <summary>
        /// Setting speed of the tones sweep
        /// </summary>
        /// <param name="speed"></param>
        private void SetSweepSpeed(SweepSpeed speed)
        {
            _audiometerManager.SweepSpeed = speed;
        }

		/// <summary>
		/// Determines whether or not Verify Loudness is available for the <see cref="SideContext"/>'s <see cref="FittingInstrument"/>
		/// </summary>
		/// <param name="sideContext">The <see cref="SideContext"/> whose <see cref="FittingInstrument"/> is to be used to determine whether or not Verify Loudness is availble.</param>
		/// <returns>Returns a boolean determining whether or not Verify Loudness is available for the given <see cref="SideContext"/>'s <see cref="FittingInstrument"/></returns>
		private bool IsVerifyAvailable(SideContext sideContext)
		{
		   return IsVerifyAvailable(sideContext.FittingInstrument);
		}

		/// <summary>
		/// Gets the <see cref="MuteSideManager"/> for the specified <paramref name="side"/>.
		/// </summary>
		/// <param name="side">The <see cref="Side"/> whose <see cref="MuteSideManager"/> is to be retrieved.</param>
		/// <returns>Returns the <see cref="MuteSideManager"/> for the specified <paramref name="side"/>.</returns>
		private MuteSideManager GetMuteSideManager(Side side)
		{
            return this.State.FittingDataManager.GetInstrument(side).MuteSideManager;
		}

	    /// <summary>
	    /// Plays the tones of the current side in the given direction.
	    /// </summary>
	    /// <param name="isPlayDirectionWest">Indicates if the play direction is West.</param>
	    private void PlayTones(bool isPlayDirectionWest)
	    {
            // Neither means no current side has a live or cloud-local instrument, and the message
            // box is shown instead.
            Side side = GetLiveOrCloudSide(this.State);

	        if (side != Side.None)
	        {
	            // Empty arrays are replaced by the decorator through ref; if they stay empty
	            // nothing is played.
	            int[] frequencies = new int[0];

	            double[] levels = new double[0];

	            LevelUnit units = LevelUnit.HL;

	            _sideDecorators[this.State.CurrentSide].PrepareToPlayTones(isPlayDirectionWest,
	                ref frequencies, ref levels);

	            if (frequencies.Length == 0)
	            {
	                return;
	            }

	            // Need to swap frequencies and levels if PlayToWest.
	            if (isPlayDirectionWest)
	            {
	                // Both arrays are reversed together so each level stays paired with its
	                // frequency, for example 500, 1000, 2000 becomes 2000, 1000, 500.
	                Array.Reverse(levels);
	                Array.Reverse(frequencies);
	            }

	            // The cast assumes the current context is a SideContext.
	            var fittingModelWithContext = (SideContext)this.State.CurrentContext;

	            // The second argument is true for any source other than CloudLocal.
	            this._audiometerManager.StartPlayingTones(fittingModelWithContext.Instrument, 
	                fittingModelWithContext.ContextInitializeCondition != FittingInstrumentSource.CloudLocal, 
	                this.State.CurrentSide, frequencies, levels, this._audiometerManager.SweepSpeed, units);

	            return;
	        }

	        // Reached only when no live or cloud side is available.
	        SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.OState_Comf_LiveInstrConnNeede_Msg),
	            UITranslator.GetString(InspireStringKeys.Name_VerifyLoudness), System.Windows.Forms.MessageBoxButtons.OK,
	            CustomMessageBoxIcon.Exclamation, string.Empty, null, false);
	    }

	    private void StopPlayingTones()
	    {
	        // Tone controls are disabled before stopping, since the view model can call this while
	        // the manager is not ready.
	        this._verifyComfortViewModel.DisableToneControls();

	        // The manager may not exist yet (for example, if you press a key repeatedly... the viewmodel still listens to the keys, and this event is actually registered when the viewmodel is created.
	        if (_audiometerManager != null)
	        {
	            this._audiometerManager.StopTones(this.State.CurrentSide);
	        }
	    }

        /// <summary>
        /// Returns the current side context (supporting dual sides) that connected to real instruments. If the side connected to the case, that will not return. 
        /// </summary>
        /// <param name="fitting">The current fitting model.</param>
        /// <returns>The side that connected to a real instrument.</returns>
        private Side GetLiveOrCloudSide(FittingModel fitting)
        {
            // For Binaural the iterator covers both sides; each side without a live or cloud-local
            // instrument is removed, leaving Left, Right or Neither.
            SideHelper helper = new SideHelper(this.State.CurrentSide);

            foreach (Side side in helper.SingleSideIterator)
            {
                // Synchronous cloud fittings are never removed from the playable sides.
                if (!IsSynchronousCloudFitting(side))
                {
                    FittingInstrument instrument = fitting.FittingDataManager.GetInstrument(side);

                    // If the right side is bound to test instrument, just remove it out of the supported sides so that it behaves like left only.
                    if (instrument.Source != FittingInstrumentSource.CloudLocal || instrument.CanCommunicateWithLiveInstrument == false)
                    {
                        helper.Remove(side);
                    }
                }
            }

            return helper.Side;
        }

        /// <summary>
        /// Gets if any of the sides are a synchronous cloud fitting.
        /// </summary>
        private bool IsSynchronousCloudFitting()
        {
            return IsSynchronousCloudFitting(Side.Left) || IsSynchronousCloudFitting(Side.Right);
        }

        /// <summary>
        /// Gets if the specified side is a synchronous cloud fitting.
        /// </summary>
        /// <param name="side">The <see cref="Side"/> to check.</param>
        private bool IsSynchronousCloudFitting(Side side)
        {
            // A missing instrument or cloud information counts as not synchronous.
            bool? synchronous = State.FittingDataManager.GetInstrument(side)?.CloudInformation?.IsSynchronousRemoteFitting;
            
            return synchronous.HasValue && synchronous.Value;
        }
        #endregion Private Methods

		#region Events
		/// <summary>
		/// Handles the tones starting event.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event being handled.</param>
		private void _audiometerManager_TonesStarting(Object sender, TonePresentationEventArgs e)
        {
            _verifyComfortViewModel.SetPlayTonesStart();
        }

		/// <summary>
		/// Handles the tones finished event.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event being handled.</param>
		private void _audiometerManager_TonesFinished(Object sender, TonePresentationEventArgs e)
        {
            _verifyComfortViewModel.SetPlayTonesStop();
        }

        /// <summary>
        /// Handles the acoustic plumbing changed event, to restore proper wireless controls state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcousticPlumbingManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            // Events for the other side are ignored.
            if (e.Side == State.CurrentSide)
                ControlPanel.Enabled = !State.FittingDataManager.GetInstrument(State.CurrentSide).AcousticPlumbingSideManager.IsOpenEar;
        }


	    protected void UpdateSimulatedLiveState()
	    {
	        // For Binaural the left side decides whether tones are simulated.
	        SideContext context = State.GetSideContext(State.CurrentSide == Side.Binaural ? Side.Left : State.CurrentSide);

            // Tones are simulated unless the context is valid and initialized from CloudLocal.
            _audiometerManager.Simulated = (!context.IsValidContext || context.ContextInitializeCondition != FittingInstrumentSource.CloudLocal);
	    }
		#endregion Events
	}
}
