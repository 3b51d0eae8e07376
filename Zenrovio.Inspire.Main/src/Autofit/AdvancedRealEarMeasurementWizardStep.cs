/*
 * Drives an Advanced Real Ear measurement as one AutoPath wizard step, moving through the SubStep
 * states each time the wizard calls Run and each time the measurement executor raises an event.
 * Run acts on the current sub-step. It may first ask before a pediatric custom RECD is replaced
 * and then build the instructions panel; on the next call it starts the measurement, and later it
 * moves the panel through tube removal and publishes results. Executor events move subStep forward
 * or back by one, so the enum's declaration order matters. The overridden OnCompleted lets
 * completion reach the base class only from the two terminal states, and Finish tears down the
 * panel, graph director and event subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms.Integration;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Main.Autofit.WPF;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class AdvancedRealEarMeasurementWizardStep : WizardStepBase, IServiceProvider, ICurrentSideProvider
    {
        #region private ENUMs

        /// <summary>
        /// Sub-step states in walking order; subStep++ and subStep-- in this class step by
        /// declaration position, so reordering or inserting members changes which state follows
        /// which.
        /// </summary>
        private enum SubStep
        {
            LetPatientInsertTubes,
            BeginREM,
            WaitForREMToFinish,
            WaitForRemoveTubeConfirmation,
            PatientConfirmedTubeRemoval,
            CancelledBeforeShowingInstructions
        }

        #endregion

        #region private fields
        /// <summary>
        /// Side the measurement is started on. It is set from the Run argument when instructions
        /// are shown, overwritten with the side the executor reports, and reset to attemptedSide
        /// after a run that was not cancelled.
        /// </summary>
        private Hia.Audiology.Side sideToRun = Side.Undefined;
        /// <summary>
        /// Starts true, so results are not published unless a completed measurement found every
        /// relevant instrument reachable; it is reassigned from InLiveDisconnectedMode after each
        /// completion that was not cancelled.
        /// </summary>
        private bool areIncomplete = true;
        /// <summary>
        /// Defaults to LetPatientInsertTubes, the first enum member.
        /// </summary>
        private SubStep subStep;

        /// <summary>
        /// First the side passed to Run, then replaced in BeginFeature by the executor's
        /// DetermineValidSideForFeature result; used for the reachability check and for publishing
        /// results.
        /// </summary>
        private Side attemptedSide;
        private AdvancedRealEarView advancedRealEarPanel;
        private AdvancedRealEarViewModel areViewModel;
        private AdvancedRealEarGraphDirector areGraphDirector;
        private readonly AdvancedRealEarServicesProvider _AdvancedRealEarServicesProvider;
        private readonly PediatricGroup _PediatricGroup;
        private readonly Color _PediatricTextColor;
        /// <summary>
        /// Re-read from FittingState on every access rather than cached.
        /// </summary>
        private AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager
        {
            get { return FittingState.FittingDataManager.AdvancedRealEarMeasurementManager; }
        }

        private ComprehensiveAdvancedRealEarCommandExecutor AdvancedRealEarCommandExecutor
        {
            get { return AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor; }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Configures the measurement manager before anything else: only the average level is
        /// enabled, the levels come from the user's target preferences, and both ears' current
        /// memory indices are passed. GetInstrument must therefore return an object for both
        /// Side.Right and Side.Left, or reading CurrentMemoryIndex throws.
        /// </summary>
        public AdvancedRealEarMeasurementWizardStep (InspireFittingController controller, PediatricGroup pediatricGroup, Color pediatricTextColor) : base(controller)
        {
            this._PediatricGroup = pediatricGroup;
            this._PediatricTextColor = pediatricTextColor;

            TargetAccessUserPreferencesFacade userPreferences = new TargetAccessUserPreferencesFacade();

            AdvancedRealEarMeasurementManager.SetAdvancedRealEarParameters(softLevelEnable: false,
                averageLevelEnable: true,
                loudLevelEnable: false,
                softLevel: userPreferences.TargetLevelSoft,
                averageLevel: userPreferences.TargetLevelMedium,
                rightMemoryIndex: FittingState.FittingDataManager.GetInstrument(Side.Right).CurrentMemoryIndex,
                leftMemoryIndex: FittingState.FittingDataManager.GetInstrument(Side.Left).CurrentMemoryIndex);
            _AdvancedRealEarServicesProvider = new AdvancedRealEarServicesProvider(controller);
        }

        #endregion

        #region WizardStep members
        public override void Run(Side side)
        {
            // Removing before adding keeps exactly one subscription even though Run is called
            // repeatedly on the same step.
            FittingState.SideChanged -= FittingState_SideChanged;
            FittingState.SideChanged += FittingState_SideChanged;
            switch (subStep)
            {
                case SubStep.LetPatientInsertTubes:
                    // False only when the user declines the custom RECD prompt.
                    if (PromptToOverrideCustomRECD(side))
                    {
                        StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.AdvancedRealEar);
                        ShowInstructionsPanel();          // The Advanced Real Ear view is shown even if the user cancels
                        // the step here because the test is canceled afterwards.
                        subStep = SubStep.BeginREM;
                        // Both side fields start from the wizard's side; later Run calls ignore
                        // their argument and use sideToRun.
                        attemptedSide = side;
                        sideToRun = side;
                        // The step now waits for the user to confirm the tubes are in, and the
                        // next Run call finds BeginREM.
                        this.OnWaitingForInput(new EventArgs());
                    }
                    else
                    {
                        StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
                        ClearResults();
                        // Advanced Real Ear view was not shown because the user canceled the
                        // 'Custom RECD will be overridden' prompt.
                        subStep = SubStep.CancelledBeforeShowingInstructions;
                        // Goes through the override, which forwards to the base class because the
                        // sub-step is now CancelledBeforeShowingInstructions.
                        OnCompleted(new EventArgs());
                    }
                    break;
                case SubStep.BeginREM:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.AdvancedRealEar);
                    // The sub-step is not advanced here; commandManager_FeatureCommandInitiated
                    // moves it to WaitForREMToFinish once the executor actually starts a command.
                    BeginFeature(sideToRun);
                    break;
                case SubStep.WaitForREMToFinish:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.AdvancedRealEar);
                    //this method shouldn't get called when this step is in this state,
                    //but if it is, just wait for REM to finish
                    break;
                case SubStep.WaitForRemoveTubeConfirmation:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.AdvancedRealEar);
                    this.areViewModel.NextCommand.Execute(null);     // go to the "remove microphone" step on the Advanced Real Ear panel
                    subStep = SubStep.PatientConfirmedTubeRemoval;    // don't need to wait for REM measurement to finish if
                                                                  // we're in this state
                    this.OnWaitingForInput(System.EventArgs.Empty);
                    break;
                case SubStep.PatientConfirmedTubeRemoval:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
                    this.areViewModel.NextCommand.Execute(null);     // close the Advanced Real Ear graph
                    // Results are published only when the last measurement completed with every
                    // relevant instrument reachable.
                    if (!this.areIncomplete)
                    {
                        UpdateResults(attemptedSide);
                    }
                    // Reaches base.OnCompleted because the state is PatientConfirmedTubeRemoval.
                    this.OnCompleted(new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Asks before a pediatric fitting's RECD is replaced and returns whether to proceed. Adult
        /// fittings are never prompted. For other groups, each single side from SideHelper is
        /// checked, and any side in RealEarMode.AdvancedRemCollect brings up a Yes/No box, where
        /// any answer other than Yes returns false. With no such side the result is true without a
        /// prompt.
        /// </summary>
        private bool PromptToOverrideCustomRECD(Side side)
        {
            //Custom RECDs only exist on Pedi instruments
            bool customRecdExists = false;
            if (FittingState.PediatricGroup != PediatricGroup.Adult)
            {
                foreach (Side s in new SideHelper(side).SingleSideIterator)
                {
                    if (FittingState.GetSideContext(s).FittingInstrument.ModelAndTargetParameters.RealEarMode == RealEarMode.AdvancedRemCollect)
                    {
                        customRecdExists = true;
                    }
                }
            }

            if (customRecdExists)
            {
                string response = SimpleCustomWpfMessageBox.Show(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.Advanced_Real_Ear_warning_title),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.Advanced_Real_Ear_warning_message),
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    Framework.CustomMessageCore.CustomMessageBoxIcon.Question);

                return response == CustomMessageBoxResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Starts the measurement on the executor. If any relevant instrument is unreachable, it
        /// calls base.OnCompleted directly, bypassing the override's sub-step filter, with
        /// areIncomplete set so that no results are published.
        /// </summary>
        private void BeginFeature(Side side)
        {
            if (InLiveDisconnectedMode(side))
            {
                areIncomplete = true;
                base.OnCompleted(EventArgs.Empty);
                return;
            }
            // Each side's fitting formula is reset to the default for the pediatric group and the
            // instrument's firmware before measuring.
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                FittingInstrument fInstrument = FittingState.FittingDataManager.GetInstrument(s);
                FittingFormula formula = ModelAndTargetParameters.GetDefaultFittingFormula(_PediatricGroup, fInstrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware);
                FittingState.FittingDataManager.GetInstrument(s).ModelAndTargetParameters.FittingFormula = formula;
            }

            // Remove-then-add avoids a second subscription when BeginFeature runs again after a
            // cancelled or incomplete attempt.
            this.AdvancedRealEarCommandExecutor.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
            this.AdvancedRealEarCommandExecutor.FeatureCommandInitiated += this.commandManager_FeatureCommandInitiated;

            // The executor may narrow the requested side, and the narrowed side is what later
            // result updates and reachability checks use.
            this.attemptedSide = AdvancedRealEarCommandExecutor.DetermineValidSideForFeature(side);
            this.AdvancedRealEarCommandExecutor.Begin(this.attemptedSide, _PediatricGroup);
        }

        /// <summary>
        /// While a measurement is running, only the executor is cancelled, and the step's state
        /// changes later through the executor's events. Otherwise completion goes straight to the
        /// base class, skipping the sub-step logic in the override.
        /// </summary>
        public override void Cancel()
        {
            StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.AdvancedRealEar);
            if (this.AdvancedRealEarCommandExecutor.InProgress)
            {
                this.AdvancedRealEarCommandExecutor.Cancel();
            }
            else
            {
                base.OnCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Undoes ShowInstructionsPanel and the subscriptions: it deactivates the view model,
        /// detaches both graph hosts, clears the parent's Advanced Real Ear view and hides the
        /// graph director. The null checks cover a step that finishes without the panel ever being
        /// built, as after the RECD prompt is declined.
        /// </summary>
        public override void Finish()
        {
            StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
            FittingState.SideChanged -= FittingState_SideChanged;
            if (this.areViewModel != null)
            {
                this.areViewModel.IsActive = false;
            }

            if (this.advancedRealEarPanel != null)
            {
                this.advancedRealEarPanel.LeftGraphHost = null;
                this.advancedRealEarPanel.RightGraphHost = null;
            }
            StepViewModel.ParentViewModel.SetAdvancedRealEarView(null, null);

            if (this.areGraphDirector != null)
            {
                this.areGraphDirector.Hide();
                this.areGraphDirector = null;
            }

            this.AdvancedRealEarCommandExecutor.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
            base.Finish();
        }

        /// <summary>
        /// Filters completion by sub-step. At WaitForREMToFinish the step never completes: an
        /// incomplete run steps from 2 back to 1 (BeginREM) so the next Run measures again, and a
        /// complete run steps to 3 (WaitForRemoveTubeConfirmation) and asks for input. Only the two
        /// terminal states reach base.OnCompleted; the call is dropped in any other sub-step.
        /// </summary>
        protected override void OnCompleted(EventArgs args)
        {
            switch (subStep)
            {
                case SubStep.WaitForREMToFinish:
                    if (areIncomplete)
                    {
                        subStep--;              // go back to waiting to insert tubes
                    }
                    else
                    {
                        subStep++;              // move on to waiting for HA's tubes to be removed
                        base.OnWaitingForInput(new EventArgs());
                    }
                    break;
                case SubStep.PatientConfirmedTubeRemoval:
                case SubStep.CancelledBeforeShowingInstructions:
                    base.OnCompleted(args);
                    break;
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Raised when the executor starts a command. The completion and exception handlers are
        /// attached here and removed in the completion handler, so each command gets one
        /// subscription.
        /// </summary>
        void commandManager_FeatureCommandInitiated(object sender, EventArgs e)
        {
            AdvancedRealEarCommandExecutor.FeatureCommandCompleted += commandManager_FeatureCommandCompleted;
            AdvancedRealEarCommandExecutor.UnexpectedExceptionEaten += commandManager_UnexpectedExceptionEaten;
            switch (subStep)
            {
                case SubStep.BeginREM:
                    subStep++;      // move on to wait for measurement to finish

                    break;
                // A new measurement started from the remove-tube screen: 3 minus 1 gives
                // WaitForREMToFinish, and the wizard is told the step is busy again.
                case SubStep.WaitForRemoveTubeConfirmation:
                    subStep--;              // go back to waiting to insert tubes
                    OnBecameBusyAgain(new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Detaches the per-command handlers, clears the result text for the side the executor
        /// reports, then branches on status. A cancelled run steps from WaitForREMToFinish back to
        /// BeginREM and waits for input. Any other status records reachability and routes through
        /// the OnCompleted override, which decides whether to advance.
        /// </summary>
        void commandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            AdvancedRealEarCommandExecutor.FeatureCommandCompleted -= commandManager_FeatureCommandCompleted;
            AdvancedRealEarCommandExecutor.UnexpectedExceptionEaten -= commandManager_UnexpectedExceptionEaten;

            // The cast requires the executor to deliver RealEarMeasurementCompletedEventArgs; any
            // other subtype throws InvalidCastException.
            this.sideToRun = ((RealEarMeasurementCompletedEventArgs)e).SideREMPerformedOn;

            UpdateResults(this.sideToRun, string.Empty);

            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Canceled)
            {
                subStep--;              // go back to waiting to insert tubes
                OnWaitingForInput(new EventArgs());
            }
            else
            {
                this.areIncomplete = InLiveDisconnectedMode(attemptedSide);
                this.sideToRun = attemptedSide;
                OnCompleted(new EventArgs());
            }
        }

        /// <summary>
        /// Shows a translated warning for an exception the executor swallowed; a null argument
        /// still gets a message from GetTranslatedErrorMessage(null). The sub-step is not changed
        /// here.
        /// </summary>
        void commandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            string message = string.Empty;
            if (e != null)
            {
                message = AdvancedRealEarExceptionHandler.GetTranslatedErrorMessage(e.Exception);
            }
            else
            {
                message = AdvancedRealEarExceptionHandler.GetTranslatedErrorMessage(null);
            }

            SimpleCustomWpfMessageBox.Show(
                    message,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.CaptionText_Error),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    Framework.CustomMessageCore.CustomMessageBoxIcon.Warning);
        }

        /// <summary>
        /// Builds a new view model, graph director and view on every call and hands them to the
        /// parent view model; Finish releases them.
        /// </summary>
        private void ShowInstructionsPanel()
        {
            DataContextServiceProvider dataContextServiceProvider = new DataContextServiceProvider(this.FittingController.Model);

            areViewModel = new AdvancedRealEarViewModel(AdvancedRealEarViewModel.AdvancedRealEarContainerType.AutoPath, _AdvancedRealEarServicesProvider, dataContextServiceProvider, dataContextServiceProvider);
            areGraphDirector = new AdvancedRealEarGraphDirector(FittingController, areViewModel, _AdvancedRealEarServicesProvider);
            advancedRealEarPanel = new AdvancedRealEarView();
            if (_PediatricGroup != PediatricGroup.Adult)
            {
                // The System.Drawing color is copied channel by channel into a WPF color for the
                // pediatric foreground brush.
                System.Windows.Media.Color backgroundColor = System.Windows.Media.Color.FromArgb(_PediatricTextColor.A, _PediatricTextColor.R, _PediatricTextColor.G, _PediatricTextColor.B);
                advancedRealEarPanel.Foreground = new System.Windows.Media.SolidColorBrush(backgroundColor);
                advancedRealEarPanel.BottomContentBackground = System.Windows.Media.Brushes.Transparent;
            }
            // The view's left host gets the Right side's graph, and its right host gets the Left
            // side's graph.
            advancedRealEarPanel.LeftGraphHost = this.areGraphDirector.GetGraphHost(Side.Right);
            advancedRealEarPanel.RightGraphHost = this.areGraphDirector.GetGraphHost(Side.Left);

            advancedRealEarPanel.DataContext = this.areViewModel;
            this.areViewModel.IsActive = true;
            this.areGraphDirector.Show();

            StepViewModel.ParentViewModel.SetAdvancedRealEarView(advancedRealEarPanel, areViewModel);
        }

        /// <summary>
        /// Splits Binaural into Left then Right. For a single side, the result text is Result_2cc
        /// when the instrument's RealEarMode is TargetConformed2cc and Result_Adult for every other
        /// mode.
        /// </summary>
        private void UpdateResults(Side side)
        {
            if (side == Side.Binaural)
            {
                UpdateResults(Side.Left);
                UpdateResults(Side.Right);
                return;
            }

            UpdateResults(side, FittingState.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.RealEarMode == RealEarMode.TargetConformed2cc
                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Result_2cc)
                : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Result_Adult));
        }

        /// <summary>
        /// True when the instrument cannot talk to a live device; for Binaural, true if either side
        /// cannot.
        /// </summary>
        private bool InLiveDisconnectedMode(Side side)
        {
            if (side == Side.Binaural)
            {
                return InLiveDisconnectedMode(Side.Left) || InLiveDisconnectedMode(Side.Right);
            }

            return (!FittingState.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument);
        }

        #endregion

        #region IServiceProvider
        /// <summary>
        /// Returns the Advanced Real Ear services provider for that interface and this step itself
        /// for every other type, so it never returns null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAdvancedRealEarServicesProvider))
            {
                return this._AdvancedRealEarServicesProvider;
            }

            return this;
        }
        #endregion

        #region ICurrentSideEventSupplier
        public Side CurrentSide
        {
            get
            {
                return FittingState.CurrentSide;
            }
            set
            {
                FittingState.CurrentSide = value;
            }
        }

        public event EventHandler CurrentSideChanged;

        public Side CrosTransmitterSide
        {
            get { return FittingState.CrosTransmitterSide; }
        }

        public bool ShowCrosTransmitterData
        {
            get { return FittingState.ShowCrosTransmitterData; }
        }

        /// <summary>
        /// Re-raises FittingState's side change as CurrentSideChanged with this step as sender; the
        /// subscription is made in Run and removed in Finish.
        /// </summary>
        private void FittingState_SideChanged(object sender, EventArgs e)
        {
            if (this.CurrentSideChanged != null)
            {
                this.CurrentSideChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
