/*
 * Mediates the tinnitus level controls, step size and reserve output, between bound views,
 * external handlers and the user control provider, which holds the positions and enabled flags.
 * Option lists come from the provider and are re-mapped on every read to selection actions.
 * Picking an option runs SetReserveOutput or SetStepSizeAndCascadeChanges, which check that some
 * control source exists before writing through the reserve output calculator. The Respond methods
 * react to control-source changes by enabling, disabling or defaulting the controls, then Refresh
 * raises change notifications. Binaural syncing is signalled through events and through an
 * optional binaural controller set after construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    internal class TinnitusLevelController : PropertyChangedHelper, ITinnitusLevelController
    {
        private readonly ITinnitusUserControlFeature UserControlFeature;
        protected IUserControlTinnitusProvider TinnitusLevelControlProvider { get; set; }
        /// <summary>
        /// Gates only ReserveOutputBinauralSyncRequired. SetLevelControlsToDefaultPosition clears
        /// it while applying defaults and sets it back to true in its finally block.
        /// </summary>
        protected bool _allowBinauralEvent = true;
        protected ITinnitusBandReserveOutputFunctions TinnitusReserveOutputFunctions { get; set; }
        private ITinnitusUserControlReserveOutputCalculator ReserveOutputCalculator { get; set; }
        private ITinnitusUserControlReserveOutputFunctions TinnitusUserControlReserveOutputFunctions { get; set; }
        private ITinnitusE2EFeatureProvider TinnitusE2EFeatureProvider { get; set; }

        /// <summary>
        /// Created lazily by BindableReserveOutput and BindableStepSize, each wrapping this
        /// controller.
        /// </summary>
        private BindableReserveOutput _bindableReserveOutput;
        private BindableStepSize _bindableStepSize;
        /// <summary>
        /// Null until SetBinauralController is called. While null, reserve output changes skip
        /// binaural validation and default positioning skips E2E synchronization.
        /// </summary>
        protected IReserveOutputStepSizeBinauralController _binauralController;

        #region [Constructor]

        public TinnitusLevelController(IAudiologyProviderFactory providerFactory,
                                       ITinnitusUserControlFeature userControlFeature,
                                       [Import] ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator)
        {
            UserControlFeature = userControlFeature;
            TinnitusLevelControlProvider = providerFactory.GetAudiologyProvider<IUserControlTinnitusProvider>();
            TinnitusUserControlReserveOutputFunctions = providerFactory.GetAudiologyProvider<ITinnitusUserControlReserveOutputFunctions>();
            TinnitusReserveOutputFunctions = providerFactory.GetAudiologyProvider<ITinnitusBandReserveOutputFunctions>();
            TinnitusE2EFeatureProvider = providerFactory.GetAudiologyProvider<ITinnitusE2EFeatureProvider>();

            ReserveOutputCalculator = reserveOutputCalculator;
            // Initialized before the provider handlers below are installed, so the calculator is
            // ready when those handlers route into SetReserveOutput.
            ReserveOutputCalculator.Initialize();

            // Reserve output changes arriving from the provider go through the protected
            // four-argument SetReserveOutput with default flags, so they need a control intent and
            // can trigger binaural sync.
            TinnitusLevelControlProvider.ExternalReserveOutputHandler = (newLevel, currentLevel) => SetReserveOutput(
                                                                              newLevel,
                                                                              currentLevel);
            // External step size arrives as a position: SetStepSize maps 0 to 2 dB and 1 to 4 dB
            // and ignores other values.
            TinnitusLevelControlProvider.ExternalStepSizeHandler = (newStepSize, currentStepSize) => SetStepSize(newStepSize,
                                                                           currentStepSize);

            // E2E events are subscribed only when the provider is present; without it the E2E
            // intent checks return false.
            if (TinnitusE2EFeatureProvider != null) // check for Tinnitus E2E feature is enabled or not
            {
                TinnitusE2EFeatureProvider.E2ETinnitusVolumeControlPostionChanged += (sender, args) => RespondToE2ENewPosition();
                TinnitusLevelControlProvider.SidesLinkedForE2ETinnitusControlChanged += (sender, args) => RespondToSidesLinkedviaE2EChange();
            }

            // Only the IsUserControlSetToAnyTinnitus property name triggers a refresh; RefreshAll
            // ignores all other names.
            userControlFeature.PropertyChanged += (o, e) => RefreshAll(e.PropertyName);
        }

        #endregion

        #region [Shared Behavior]

        private void RefreshAll(string propertyNameFromUserControlFeature)
        {
            if (propertyNameFromUserControlFeature == "IsUserControlSetToAnyTinnitus")
            {
                Refresh();
            }
        }

        /// <summary>
        /// Raises notifications for both selected options and both option lists so bound views
        /// re-read them from the provider; nothing is cached here.
        /// </summary>
        protected virtual void Refresh()
        {
            RaisePropertyChanged(() => SelectedReserveOutputOption);
            RaisePropertyChanged(() => SelectedStepSizeOption);
            RaisePropertyChanged(() => ReserveOutputOptions);
            RaisePropertyChanged(() => StepSizeOptions);
        }

        /// <summary>
        /// Re-mapped on each read, so every get builds new option objects and callers cannot rely
        /// on reference equality between reads.
        /// </summary>
        public IEnumerable<AudiologyAdjustmentOption> StepSizeOptions
        {
            get { return MapStepSizeOptionsToActions(TinnitusLevelControlProvider.StepSizeOptions); }
        }

        public IEnumerable<AudiologyAdjustmentOption> ReserveOutputOptions
        {
            get { return MapReserveOutputOptionsToActions(TinnitusLevelControlProvider.ReserveOutputOptions); }
        }

        /// <summary>
        /// Lazy iterator, so an unrecognized taper throws while enumerating, not when the property
        /// is read. Tapers are compared exactly, so only the exact values 0, 2, 4, 6, 8, 10 and 12
        /// map; a 5.0 taper throws. Each option is copied with its selection action attached.
        /// </summary>
        private IEnumerable<AudiologyAdjustmentOption> MapReserveOutputOptionsToActions(
            IEnumerable<AudiologyAdjustmentOption> reserveOutputOptionsFromProvider)
        {
            foreach (var option in reserveOutputOptionsFromProvider)
            {
                Action selectionAction = null;
                if (option.Taper == 0.0)
                {
                    // Resolves to the parameterless public overload, the only one matching Action;
                    // the protected overload takes a bool.
                    selectionAction = SetReserveOutputTo0dB;
                }
                else if (option.Taper == 2.0)
                {
                    selectionAction = SetReserveOutputTo2dB;
                }
                else if (option.Taper == 4.0)
                {
                    selectionAction = SetReserveOutputTo4dB;
                }
                else if (option.Taper == 6.0)
                {
                    selectionAction = SetReserveOutputTo6dB;
                }
                else if (option.Taper == 8.0)
                {
                    selectionAction = SetReserveOutputTo8dB;
                }
                else if (option.Taper == 10.0)
                {
                    selectionAction = SetReserveOutputTo10dB;
                }
                else if (option.Taper == 12.0)
                {
                    selectionAction = SetReserveOutputTo12dB;
                }
                else
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No function mapping reserve output {0} to a feature action is present", option.Taper));
                }

                yield return new AudiologyAdjustmentOption(option) {SelectionAction = selectionAction};
            }
        }

        /// <summary>
        /// Returns the first option whose Position equals the provider's current step size
        /// position, or null when none matches.
        /// </summary>
        public AudiologyAdjustmentOption SelectedStepSizeOption
        {
            get
            {
                return StepSizeOptions.Where(
                    stepSizeOption => stepSizeOption.Position == TinnitusLevelControlProvider.LevelControlStepSizePosition).FirstOrDefault();
            }
        }

        public AudiologyAdjustmentOption SelectedReserveOutputOption
        {
            get
            {
                // Same lookup against the provider's reserve output position; null when no option
                // matches.
                return ReserveOutputOptions.Where(
                    reserveOutputOption => reserveOutputOption.Position == TinnitusLevelControlProvider.LevelControlReserveOuputPosition).FirstOrDefault();
            }
        }

        /// <summary>
        /// Same pattern as the reserve output mapping, but only 2 and 4 dB tapers are accepted;
        /// anything else throws during enumeration.
        /// </summary>
        private IEnumerable<AudiologyAdjustmentOption> MapStepSizeOptionsToActions(
            IEnumerable<AudiologyAdjustmentOption> stepSizeOptionsFromProvider)
        {
            foreach (var option in stepSizeOptionsFromProvider)
            {
                Action selectionAction = null;
                if (option.Taper == 2.0)
                {
                    selectionAction = SetStepSizeTo2dB;
                }
                else if (option.Taper == 4.0)
                {
                    selectionAction = SetStepSizeTo4dB;
                }
                else
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No function mapping step size {0} to a feature action is present", option.Taper));
                }
                yield return new AudiologyAdjustmentOption(option) {SelectionAction = selectionAction};
            }
        }

        public int LevelControlStepSizePosition
        {
            get { return TinnitusLevelControlProvider.LevelControlStepSizePosition; }
        }

        public double LevelControlStepSizeIndB
        {
            get { return TinnitusLevelControlProvider.LevelControlStepSizeIndB; }
        }

        public int NumberOfStepsUpFromUseOutput
        {
            get { return TinnitusLevelControlProvider.NumberOfStepsUpFromUseOutput; }
        }

        public int NumberOfStepsDownFromUseOutput
        {
            get { return TinnitusLevelControlProvider.NumberOfStepsDownFromUseOutput; }
        }

        public bool IsLevelControlStepSizeEnabled
        {
            get { return TinnitusLevelControlProvider.IsLevelControlStepSizeEnabled; }
        }

        public double LevelControlReserveOutputIndB
        {
            get { return TinnitusLevelControlProvider.LevelControlReserveOuputIndB; }
        }

        public bool IsLevelControlReserveOutputEnabled
        {
            get { return TinnitusLevelControlProvider.IsLevelControlReserveOutputEnabled; }
        }

        public int LevelControlReserveOuputPosition
        {
            get { return TinnitusLevelControlProvider.LevelControlReserveOuputPosition; }
        }

        public void SetStepSizeTo4dB()
        {
            SetStepSizeAndCascadeChanges(4.0);
        }

        public void SetStepSizeTo2dB()
        {
            SetStepSizeAndCascadeChanges(2.0);
        }

        /// <summary>
        /// Called with true by ResetTinnitusLevelControlPositions to force 0 dB when no control
        /// intent exists, which SetReserveOutput would otherwise refuse.
        /// </summary>
        protected void SetReserveOutputTo0dB(bool overrideIntentCheck = false)
        {
            SetReserveOutput(0, overrideIntentCheck);
        }

        public void SetReserveOutputTo0dB()
        {
            SetReserveOutput(0);
        }

        public void SetReserveOutputTo2dB()
        {
            SetReserveOutput(2);
        }

        public void SetReserveOutputTo4dB()
        {
            SetReserveOutput(4);
        }

        public void SetReserveOutputTo6dB()
        {
            SetReserveOutput(6);
        }

        public void SetReserveOutputTo8dB()
        {
            SetReserveOutput(8);
        }

        public void SetReserveOutputTo10dB()
        {
            SetReserveOutput(10);
        }

        public void SetReserveOutputTo12dB()
        {
            SetReserveOutput(12);
        }

        /// <summary>
        /// Sets the step size by position and lets the provider update reserve output internals.
        /// Unlike SetStepSizeAndCascadeChanges, it checks no intent, remaps no reserve level and
        /// raises no binaural event.
        /// </summary>
        public virtual void SetLevelControlStepSizeToPosition(int position)
        {
            TinnitusLevelControlProvider.SetLevelControlStepSizeToPosition(position);
            RaisePropertyChanged(() => StepSizeOptions);
            UpdateReserveOutputInternalsWhenStepSizeChanges();
        }

        /// <summary>
        /// Moves only the provider's reserve output position without calling the calculator, so
        /// SetStepSizeAndCascadeChanges follows it with SetReserveOutput.
        /// </summary>
        public void SetLevelControlReserveOutputToPosition(int position)
        {
            TinnitusLevelControlProvider.SetLevelControlReserveOutputToPosition(position);
            RaisePropertyChanged(() => ReserveOutputOptions);
        }

        /// <summary>
        /// Measures against the current value from the reserve output functions, not against the
        /// provider's dB value that SetReserveOutput passes as the current level.
        /// </summary>
        public bool DoesReserveOutputSettingRequireCurveFlatten(int requestedLevel)
        {
            return ReserveOutputCalculator.DoesReserveOutputSettingRequireCurveFlatten(requestedLevel, TinnitusUserControlReserveOutputFunctions.GetCurrentReserveOutputValue());
        }

        /// <summary>
        /// Same check, also reporting which memories the flattening would affect.
        /// </summary>
        public bool DoesReserveOutputSettingRequireCurveFlatten(int requestedLevel, out IEnumerable<int> affectedMemories)
        {
            return ReserveOutputCalculator.DoesReserveOutputSettingRequireCurveFlatten(requestedLevel, TinnitusUserControlReserveOutputFunctions.GetCurrentReserveOutputValue(), out affectedMemories);
        }

        /// <summary>
        /// Asks subscribers only when the change needs curve flattening; with no flattening or no
        /// subscribers, the change goes ahead. All subscribers share one args object, and its
        /// Cancel value after the last handler decides.
        /// </summary>
        private bool UserCancelledReserveOutput(int newReserveLevel, int currentLevel)
        {
            if (ReserveOutputCalculator.DoesReserveOutputSettingRequireCurveFlatten(newReserveLevel, currentLevel))
            {
                if (CancelReserveOutputSettingChange != null)
                {
                    var cro = new CancelReserveOutputArgs();
                    CancelReserveOutputSettingChange(this, cro);
                    return cro.Cancel;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies a level only when a control intent exists or overrideIntentCheck is true, the
        /// provider accepts the value, and no subscriber cancels. With a binaural controller
        /// attached, it proceeds only when ValidateReserveOutputLevelChange returns false. The
        /// level is snapped down to a taper value before the calculator writes it.
        /// </summary>
        protected void SetReserveOutput(int newReserveLevel, int currentLevel, bool overrideIntentCheck = false, bool allowBinauralSync = true)
        {
            if ((LevelControlIntentExists() || overrideIntentCheck) && TinnitusLevelControlProvider.IsReserveOutputNewValueValid(newReserveLevel) && !UserCancelledReserveOutput(newReserveLevel, currentLevel))
            {
                if (_binauralController == null || !_binauralController.ValidateReserveOutputLevelChange(UserControlFeature, newReserveLevel))
                {
                    var validatedNewReserveLevel = SnapReserveOutputLevelToNearestValueButNotOver(newReserveLevel);
                    ReserveOutputCalculator.SetTinnitusReserveOutput(currentLevel, validatedNewReserveLevel);

                    // Compares the requested level, not the snapped one, with the current level.
                    // The event is suppressed while defaults are applied or when allowBinauralSync
                    // is false.
                    if (newReserveLevel != currentLevel && _allowBinauralEvent && allowBinauralSync && ReserveOutputBinauralSyncRequired != null)
                        ReserveOutputBinauralSyncRequired(this, EventArgs.Empty);
                }
            }
            // Raised whether or not the level changed, so bound views re-read the provider's
            // position even after a rejected change.
            RaisePropertyChanged(() => SelectedReserveOutputOption);
        }

        public event EventHandler ReserveOutputBinauralSyncRequired;
        public event EventHandler StepSizeBinauralSyncRequired;

        /// <summary>
        /// Treats newStepSize as a position. Values other than 0 and 1, or a call without control
        /// intent, do nothing.
        /// </summary>
        public void SetStepSize(int newStepSize, int currentStepSize)
        {
            if (LevelControlIntentExists())
            {
                switch (newStepSize)
                {
                    case 0:
                        SetStepSizeTo2dB();
                        break;
                    case 1:
                        SetStepSizeTo4dB();
                        break;
                }
            }
        }

        public void SetBinauralController(IReserveOutputStepSizeBinauralController controller)
        {
            _binauralController = controller;
        }

        /// <summary>
        /// Skipped while the provider reports a user control synch in progress, apart from the
        /// final Refresh. Losing all intent disables the controls and resets them to 0 dB. Intent
        /// from the user control, when DTMF does not already provide it and the controls are
        /// disabled, enables them and applies defaults.
        /// </summary>
        public void RespondToUserControlChanges()
        {
            if (NotInMiddleOfSynch())
            {
                if (!LevelControlIntentExists())
                {
                    DisableLevelControls();
                }
                else if (!LevelControlIntentExistsViaDTMF() && LevelControlIntentExistsViaUserControl() && !AreLevelControlsEnabled())
                {
                    EnableLevelControls();
                    SetLevelControlsToDefaultPosition();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Uses the reserve output enabled flag alone as the enabled state for both controls.
        /// </summary>
        protected virtual bool AreLevelControlsEnabled()
        {
            return IsLevelControlReserveOutputEnabled;
        }

        /// <summary>
        /// Only matches the enabled state to intent; unlike RespondToUserControlChanges, it neither
        /// resets positions nor applies defaults.
        /// </summary>
        public void RespondToUserControlSynch()
        {
            if (!LevelControlIntentExists())
            {
                ChangeLevelControlsEnabledState(false);
            }
            else
            {
                ChangeLevelControlsEnabledState(true);
            }

            Refresh();
        }

        /// <summary>
        /// Maps T2 keys first. Defaults are applied only when DTMF is the sole source among user
        /// control, E2E and DTMF. The enabled state is not checked, so defaults are reapplied on
        /// each such position change.
        /// </summary>
        public void RespondToDTMFNewPosition()
        {
            SetDTMFTinnitusParameters();

            if (!LevelControlIntentExists())
            {
                DisableLevelControls();
            }
            else if (!LevelControlIntentExistsViaUserControl() && !LevelControlIntentExistsViaE2E() && LevelControlIntentExistsViaDTMF())
            {
                EnableLevelControls();
                SetLevelControlsToDefaultPosition();
            }

            Refresh();
        }

        public void RespondToDTMFSynch()
        {
        }

        /// <summary>
        /// Same rules as RespondToUserControlChanges, with E2E as the source that triggers enabling
        /// and defaults.
        /// </summary>
        public void RespondToE2ENewPosition()
        {
            if (NotInMiddleOfSynch())
            {
                if (!LevelControlIntentExists())
                {
                    DisableLevelControls();
                }
                else if (!LevelControlIntentExistsViaDTMF() && LevelControlIntentExistsViaE2E() && !AreLevelControlsEnabled())
                {
                    EnableLevelControls();
                    SetLevelControlsToDefaultPosition();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Has no synch check. Phone or DTMF intent enables the controls and applies defaults only
        /// when they are disabled.
        /// </summary>
        public void RespondToTinnitusStimulusNewPosition()
        {
            if (!LevelControlIntentExists())
            {
                DisableLevelControls();
            }
            else if (LevelControlIntentExistsViaPhone() || LevelControlIntentExistsViaDTMF())
            {
                if (!AreLevelControlsEnabled())
                {
                    EnableLevelControls();
                    SetLevelControlsToDefaultPosition();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Intent from E2E on the other side enables the controls and applies defaults unless DTMF
        /// already provides intent or they are already enabled.
        /// </summary>
        public void RespondToSidesLinkedviaE2EChange()
        {
            if (!LevelControlIntentExists())
            {
                DisableLevelControls();
            }
            else if (!LevelControlIntentExistsViaDTMF() && LevelControlIntentExistsViaE2EOnOtherSide() && !AreLevelControlsEnabled())
            {
                EnableLevelControls();
                SetLevelControlsToDefaultPosition();
            }

            Refresh();
        }

        /// <summary>
        /// Event-handler signatures let these be subscribed directly. Both pass through the intent
        /// check in SetStepSizeAndCascadeChanges.
        /// </summary>
        public void LevelControlStepSizeChangedExternallyTo2dB(object sender, EventArgs e)
        {
            SetStepSizeTo2dB();
        }

        public void LevelControlStepSizeChangedExternallyTo4dB(object sender, EventArgs e)
        {
            SetStepSizeTo4dB();
        }

        private bool NotInMiddleOfSynch()
        {
            return !TinnitusLevelControlProvider.InMiddleOfUserControlSynchOperation();
        }

        private void SetDTMFTinnitusParameters()
        {
            // Passes true when the T2 controller's DTMF position is 1, false for any other
            // position.
            TinnitusLevelControlProvider.SetT2KeyMappingsForTinnitus(UserControlFeature.GetT2Controller().DTMFCurrentPosition == 1);
        }

        protected virtual void EnableLevelControls()
        {
            TinnitusLevelControlProvider.EnableLevelControlStepSizeAndReserveOutput();
        }

        /// <summary>
        /// Enables or disables without touching positions, unlike DisableLevelControls.
        /// </summary>
        protected virtual void ChangeLevelControlsEnabledState(bool enable)
        {
            if (enable)
                TinnitusLevelControlProvider.EnableLevelControlStepSizeAndReserveOutput();
            else
                TinnitusLevelControlProvider.DisableLevelControlStepSizeAndReserveOutput();
        }

        /// <summary>
        /// Disabling also resets reserve output to 0 dB. That reset overrides the intent check
        /// because this runs when no intent exists.
        /// </summary>
        protected virtual void DisableLevelControls()
        {
            TinnitusLevelControlProvider.DisableLevelControlStepSizeAndReserveOutput();
            ResetTinnitusLevelControlPositions();
        }

        protected virtual void ResetTinnitusLevelControlPositions()
        {
            SetReserveOutputTo0dB(true);
        }

        /// <summary>
        /// Applies a 2 dB step size and a reserve output of at most 6 dB, capped by the band's
        /// minimum headroom and snapped down to a taper. For example, headroom 4 gives min(6, 4) =
        /// 4, and headroom 9 gives 6.
        /// </summary>
        protected virtual void SetLevelControlsToDefaultPosition()
        {
            // When E2E level control is on either side, per-change reserve sync events are
            // suppressed and one E2E synchronization runs at the end instead. The step size event
            // raised by SetStepSizeAndCascadeChanges does not check this flag.
            var needStepSizeSync = (_binauralController != null && _binauralController.IsE2ELevelControlOnEitherSide);
            {
                if (needStepSizeSync)
                {
                    _allowBinauralEvent = false;
                }
            }

            try
            {
                SetStepSizeTo2dB();
                var newReserveOutput = Math.Min(6, TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom());
                SetReserveOutputToClosestAllowedLevel(newReserveOutput);
            }
            finally
            {
                {
                    // Restored even if a step throws, and set to true regardless of its earlier
                    // value.
                    _allowBinauralEvent = true;
                    if (needStepSizeSync)
                    {
                        _binauralController.E2EBinauralSynchronize();
                    }
                }
            }
        }

        protected void UpdateReserveOutputInternalsWhenStepSizeChanges()
        {
            TinnitusLevelControlProvider.UpdateReserveOutputInternalsWhenStepSizeChanges();
            RaisePropertyChanged(() => ReserveOutputOptions);
        }

        /// <summary>
        /// Intent from any one of the five sources is enough. Reserve output writes, step size
        /// changes and defaults all depend on this.
        /// </summary>
        protected bool LevelControlIntentExists()
        {
            return LevelControlIntentExistsViaDTMF() || LevelControlIntentExistsViaUserControl() ||
                   LevelControlIntentExistsViaE2E() || LevelControlIntentExistsViaPhone() || LevelControlIntentExistsViaE2EOnOtherSide();
        }

        private bool LevelControlIntentExistsViaFunctionsLikeDigitalRotaryTinnitus()
        {
            return TinnitusLevelControlProvider.FunctionsLikeDigitalRotaryTinnitus;
        }

        private bool LevelControlIntentExistsViaPhone()
        {
            return TinnitusLevelControlProvider.IsUserControlAvailableViaPhone;
        }

        private bool LevelControlIntentExistsViaDTMF()
        {
            return TinnitusLevelControlProvider.IsUserControlAvailableViaDTMF;
        }

        private bool LevelControlIntentExistsViaUserControl()
        {
            return TinnitusLevelControlProvider.IsUserControlSetToAnyTinnitus;
        }

        /// <summary>
        /// A null E2E provider, which the constructor also checks, counts as no intent.
        /// </summary>
        private bool LevelControlIntentExistsViaE2E()
        {
            return TinnitusE2EFeatureProvider != null && TinnitusE2EFeatureProvider.IsE2ETinnitusControlSet;
        }

        private bool LevelControlIntentExistsViaE2EOnOtherSide()
        {
            return TinnitusE2EFeatureProvider != null && TinnitusE2EFeatureProvider.SidesLinkedViaTinnitusE2E;
        }

        /// <summary>
        /// Reads the current level from the provider and truncates it to int, so 5.7 dB becomes 5
        /// before it is compared and passed to the calculator. Calls with two ints pick the
        /// four-argument overload, because this one needs a bool second argument.
        /// </summary>
        private void SetReserveOutput(int reserveLevel, bool overrideIntentCheck = false)
        {
            SetReserveOutput(reserveLevel, (int)TinnitusLevelControlProvider.LevelControlReserveOuputIndB, overrideIntentCheck);
            RaisePropertyChanged(() => SelectedReserveOutputOption);
        }

        /// <summary>
        /// Snapped here and again inside SetReserveOutput. Snapping an already snapped value
        /// returns it unchanged.
        /// </summary>
        public void SetReserveOutputToClosestAllowedLevel(double arbitraryLevel)
        {
            SetReserveOutput(SnapReserveOutputLevelToNearestValueButNotOver(arbitraryLevel));
        }

        /// <summary>
        /// Returns the largest taper value not above the request, or 0 when no positive taper fits.
        /// Convert.ToInt32 rounds halves to even, so 6.5 becomes 6 and 7.5 becomes 8. For example,
        /// tapers 0, 2, 4, 6, 8 and a request of 7.0 give 6.
        /// </summary>
        private int SnapReserveOutputLevelToNearestValueButNotOver(double requestedReserveOutput)
        {
            var convertedRequestedReserveOutput = Convert.ToInt32(requestedReserveOutput);
            var validatedReserveOutputValueFound = 0;
            foreach (var value in TinnitusUserControlReserveOutputFunctions.GetAllReserveOutputTaperValues())
            {
                int convertedTaperValue = Convert.ToInt32(value);
                if (convertedTaperValue > validatedReserveOutputValueFound &&
                    convertedTaperValue <= convertedRequestedReserveOutput)
                {
                    validatedReserveOutputValueFound = convertedTaperValue;
                }
            }

            return validatedReserveOutputValueFound;
        }

        #endregion

        #region [Tinnitus Tuing Object Temp Behavior]

        /// <summary>
        /// Changes the step size, then moves reserve output to a level on the new step grid. Does
        /// nothing without control intent.
        /// </summary>
        protected virtual void SetStepSizeAndCascadeChanges(double dbValue)
        {
            if (LevelControlIntentExists())
            {
                // Read before the step size changes, because the provider update below can alter
                // the reserve output state.
                var existingReserveOutputPosition = TinnitusLevelControlProvider.LevelControlReserveOuputPosition;
                var currentLevel = (int)TinnitusLevelControlProvider.LevelControlReserveOuputIndB;

                TinnitusLevelControlProvider.SetLevelControlStepSizeToValue(dbValue);
                UpdateReserveOutputInternalsWhenStepSizeChanges();

                var newStepSizePosition = TinnitusLevelControlProvider.LevelControlStepSizePosition;
                // In SetStepSize, position 0 selects 2 dB and 1 selects 4 dB. Other positions
                // leave reserve output untouched but still raise notifications and the step size
                // sync event.
                switch (newStepSizePosition)
                {
                    case 0:
                        // Old positions map to 0, 4 or 6 dB. For old positions 1 to 3, the
                        // position is set explicitly before the level; any other old position
                        // keeps its level.
                        switch (existingReserveOutputPosition)
                        {
                            case 0:
                                SetReserveOutput(0, currentLevel);
                                break;
                            case 1:
                                SetLevelControlReserveOutputToPosition(2);
                                SetReserveOutput(4, currentLevel);
                                break;
                            case 2:
                            case 3:
                                SetLevelControlReserveOutputToPosition(3);
                                SetReserveOutput(6, currentLevel);
                                break;
                        }

                        break;
                    case 1:
                        // Headroom adds back the current reserve level, so a higher level is
                        // chosen only if it fits. For example, headroom 5 and current level 4 give
                        // 9: old position 3 and old position 2 then both get 8 dB, and old
                        // position 1 gets 4 dB.
                        var minHeadRoom = TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom() + currentLevel;

                        switch (existingReserveOutputPosition)
                        {
                            case 0:
                                SetReserveOutput(0, currentLevel); // R.O. remains off, equivalent to 0dB
                                break;
                            case 1:
                                if (minHeadRoom < 4)
                                {
                                    SetReserveOutput(0, currentLevel);
                                }
                                else
                                {
                                    SetReserveOutput(4, currentLevel);
                                }

                                break;
                            case 2:
                                if (minHeadRoom < 8)
                                {
                                    SetReserveOutput(4, currentLevel);
                                }
                                else
                                {
                                    SetReserveOutput(8, currentLevel);
                                }

                                break;
                            case 3:
                                if (minHeadRoom < 8)
                                {
                                    SetReserveOutput(4, currentLevel);
                                }
                                else if (minHeadRoom < 12)
                                {
                                    SetReserveOutput(8, currentLevel);
                                }
                                else
                                {
                                    SetReserveOutput(12, currentLevel);
                                }

                                break;
                        }

                        break;
                }

                RaisePropertyChanged(() => SelectedStepSizeOption);
                RaisePropertyChanged(() => SelectedReserveOutputOption);

                // Raised on every step size change that has intent, without the
                // _allowBinauralEvent check used for reserve output.
                CheckAndSyncBinuarally();
            }
        }

        protected void CheckAndSyncBinuarally()
        {
            if (StepSizeBinauralSyncRequired != null)
                StepSizeBinauralSyncRequired(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// The wrapper is created once on first read and then reused.
        /// </summary>
        public IBindableTinnitusReserveOutput BindableReserveOutput
        {
            get
            {
                if (_bindableReserveOutput == null)
                {
                    _bindableReserveOutput = new BindableReserveOutput(this);
                }
                return _bindableReserveOutput;
            }
        }

        public IBindableTinnitusStepSize BindableStepSize
        {
            get
            {
                if (_bindableStepSize == null)
                {
                    _bindableStepSize = new BindableStepSize(this);
                }
                return _bindableStepSize;
            }
        }

        /// <summary>
        /// Raised before a reserve output change that needs curve flattening; a handler that sets
        /// Cancel stops the change.
        /// </summary>
        public event EventHandler<CancelReserveOutputArgs> CancelReserveOutputSettingChange;

        /// <summary>
        /// Lets callers make bound views re-read the selected reserve output option.
        /// </summary>
        public void RefreshSelectedReserveOutputItem()
        {
            RaisePropertyChanged(() => SelectedReserveOutputOption);
        }
    }
}
