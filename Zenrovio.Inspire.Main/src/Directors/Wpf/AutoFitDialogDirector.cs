/*
 * Hosts the autopath wizard inside a WPF fitting dialog. The constructor builds the wizard view
 * model from a fitting child container, works out which sides support autopath and which side to
 * start on, titles the dialog, and wires one WizardController to three listeners: a next/close
 * button controller, a WizardStateMachine and the view model itself. Show puts the wizard into the
 * dialog, subscribes to instrument and side events, saves the current mute state of both
 * instruments, mutes them and then starts the state machine. Hide removes those subscriptions,
 * records finished sides as autofit device bits, may offer a cancelled-autopath dialog, resets the
 * current side and restores the saved mute states.
 */
namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.Main.Autofit;
    using Zenrovio.Inspire.Main.Autofit.WPF;
    using Zenrovio.Inspire.Main.Dialogs;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// This class is the director for the overall autofit wizard.
    /// </summary>
    public class AutoFitDialogDirector : FittingDirector {

        private Boolean _isInitial;
        private PediatricGroup _PediatricGroup;
        private Zenrovio.Inspire.Main.Autofit.WPF.AutoPathWizardView _HostPanel = null;

        /// <summary>
        /// The controller reads the current side and the selected steps through the getter lambdas
        /// given to it in the constructor.
        /// </summary>
        private WizardController wizardController;
        private WizardStateMachine stateMachine;
        /// <summary>
        /// Set only in OnWizardClosing, so WasCloseForced can tell a close started from the wizard
        /// apart from a forced close.
        /// </summary>
        private Boolean closedByUser;

        public AutoPathWizardViewModel AutoPathWizardViewModel { get; set; }
        /// <summary>
        /// Holds the left and right mute states saved in Show. Both stay false until Show runs, so
        /// Hide restores them as unmuted if it runs first.
        /// </summary>
        private GenericPair<Boolean> muteStates = new GenericPair<Boolean>(false, false);

        public AutoFitDialogDirector(WPFFittingDialog parentDialog, PediatricGroup pediatricGroup = PediatricGroup.None, Boolean isInitial = false, Boolean openedByReceiverChange = false) : base(parentDialog) {
            this._PediatricGroup = pediatricGroup;
            this._isInitial = isInitial;

            var container = this.Controller.CreateFittingChildContainer();
            var controller = this.Controller;

            this.AutoPathWizardViewModel = container.GetExportedValue<AutoPathWizardViewModel>();

            this._HostPanel = new AutoPathWizardView(controller, pediatricGroup, isInitial);

            this._HostPanel.DataContext = this.AutoPathWizardViewModel;
            AutoPathWizardViewModel.InspireFittingController = controller;
            AutoPathWizardViewModel.HasSeenExperienceManagerDialog = AppController.Instance.HasSeenExperienceManagerDialog;
            AutoPathWizardViewModel.PediatricGroup = pediatricGroup;
            AutoPathWizardViewModel.IsInitial = isInitial;

            AutoPathWizardViewModel.FeatureSupportedSide = DetermineAutoPathSupportedSide();
            // DetermineStartingSide returns Side.None when no supported side has its device bit
            // unset; the current side is then left as it was.
            Side startingSide = DetermineStartingSide();
            if (startingSide != Side.None) {
                this.State.CurrentSide = startingSide;
            }

            // An initial run takes precedence over a pediatric group when choosing the title; the
            // plain wizard title is used only when neither applies.
            if (isInitial) {
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.autopath_first_time_user_title);
            } else if (pediatricGroup != PediatricGroup.None) {
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.autopath_wizard_title_pedgrp_direct_title);
            } else {
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.autopath_wizard_title);
            }

            AutoPathWizardViewModel.WizardClose += OnWizardClosing;

            // The lambdas run each time the controller asks for them, so they return the side and
            // step selection at that moment, not at construction.
            wizardController = new WizardController(AutoPathWizardViewModel, new WizardParametersGetter(() => {
                return State.CurrentSide;
            }, () => {
                return GetSelectedSteps();
            }));

            // Runs before CreateAlreadyCompletedSteps, which calls each completed step's
            // AutoPathStepManager.
            AutoPathWizardViewModel.CreateStepManagers();
            AutoPathWizardViewModel.AutofitWizardPanelButtons = _HostPanel.AutofitButtons;

            CreateAlreadyCompletedSteps();

            // The button controller, the state machine and the view model are registered as
            // listeners in that order.
            var nextCloseButtonController = AutoPathWizardViewModel.CreateNextCloseButtonController(_HostPanel.AutofitButtons);
            wizardController.AddWizardControllerListener(nextCloseButtonController);

            stateMachine = new WizardStateMachine(nextCloseButtonController);

            wizardController.AddWizardControllerListener(stateMachine);
            wizardController.AddWizardControllerListener(AutoPathWizardViewModel);
        }

        /// <summary>
        /// Determines the starting side for autofit.
        /// </summary>
        /// <returns>
        /// The starting side.
        /// </returns>
        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2101:MethodMustNotContainMoreLinesThan", Justification = "Reviewed.")]
        private Side DetermineStartingSide() {
            // Collects every single side that qualifies, and its Side property gives the combined
            // result.
            SideHelper side = new SideHelper();

            // A side qualifies only when it is supported and its autofit device bit is still
            // unset.
            foreach (Side single in Side.Both.GetSingleSideIterator()) {
                if (State.SupportedSide.IsSideIncluded(single) && State.FittingDataManager.AutofitManager.DeviceBitUnset(single)) {
                    side.Add(single);
                }
            }

            return side.Side;
        }

        /// <summary>
        /// Determines the autopath supported side.
        /// </summary>
        /// <returns>The autopath supported side.</returns>
        private Side DetermineAutoPathSupportedSide() {
            SideHelper side = new SideHelper();

            foreach (Side single in Side.Both.GetSingleSideIterator()) {
                // A side qualifies only when it is supported and its instrument definition
                // supports the AutoPath feature.
                if (State.SupportedSide.IsSideIncluded(single) && State.FittingDataManager.GetInstrument(single).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoPath)) {
                    side.Add(single);
                }
            }
            return side.Side;
        }

        private void OnWizardClosing(Object sender, EventArgs e) {
            // Set before closing the dialog so that WasCloseForced returns false for this close.
            closedByUser = true;
            ((WPFDialog)Dialog).PerformClose();
        }

        public override void Show() {

            ((WPFDialog)Dialog).Content = _HostPanel;
            AutoPathWizardViewModel.IsActive = true;

            // Hide removes these handlers. Show and Hide must be called in pairs, or handlers pile
            // up on the instruments and the state.
            State.FittingDataManager.BinauralInstrumentChanged += FittingDataManager_BinauralInstrumentChanged;
            State.SideChanged += State_SideChanged;
            State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            // Sets the wizard's disconnected flag for the current side before anything is shown.
            RefreshDisconnectedState();

            base.Show();

            // Captured after base.Show and before both sides are forced to mute, so Hide can put
            // back the state the user had.
            muteStates.SetValue(Side.Left, LeftMuteSideManager.InstrumentMuted);
            muteStates.SetValue(Side.Right, RightMuteSideManager.InstrumentMuted);

            LeftMuteSideManager.SetMuteState(true);
            RightMuteSideManager.SetMuteState(true);

            // The state machine starts last, after the view is active and both instruments are
            // muted.
            stateMachine.Initialize(wizardController);
        }

        public override void Hide() {
            base.Hide();

            AutoPathWizardViewModel.IsActive = false;
            AutoPathWizardViewModel.WizardClose -= OnWizardClosing;
            State.SideChanged -= State_SideChanged;

            // When there is no fitting data manager, the instrument unsubscriptions, device bits,
            // cancelled dialog and mute restore are all skipped. The side-changed handler is still
            // removed above.
            if (State.FittingDataManager != null) {
                State.FittingDataManager.BinauralInstrumentChanged -= FittingDataManager_BinauralInstrumentChanged;
                State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;

                AutofitManager autofitManager = State.FittingDataManager.AutofitManager;

                // Only Both, Left or Right mark the device bit, so any other completed-side value
                // leaves the bits untouched.
                if (wizardController.CompletedSide == Side.Both ||
                    wizardController.CompletedSide == Side.Left ||
                    wizardController.CompletedSide == Side.Right) {
                    autofitManager.SetDeviceBit(wizardController.CompletedSide);
                }

                // Runs after the completed side's bits are set, so a side that finished is not
                // counted as cancelled.
                ShowCancelledDialogIfNecessary(autofitManager);
            }

            // With the monaural-only screen showing and both sides supported, the current side
            // becomes Right. Otherwise it becomes the supported side.
            if (State.ShowingMonauralOnlyScreen && State.SupportedSide == Side.Both) {
                State.CurrentSide = Side.Right;
            } else {
                State.CurrentSide = State.SupportedSide;
            }

            if (State.FittingDataManager != null) {
                LeftMuteSideManager.SetMuteState(muteStates.GetValue(Side.Left));
                RightMuteSideManager.SetMuteState(muteStates.GetValue(Side.Right));
            }
        }

        /// <summary>
        /// Get the mute manager for the left side.
        /// </summary>
        private MuteSideManager LeftMuteSideManager => State.FittingDataManager.GetInstrument(Side.Left).MuteSideManager;

        /// <summary>
        /// Get the mute manager for the right side.
        /// </summary>
        private MuteSideManager RightMuteSideManager => State.FittingDataManager.GetInstrument(Side.Right).MuteSideManager;

        /// <summary>
        /// False when there is no dialog. True only when the dialog reports a forced close and the
        /// close did not come from the wizard's own close event.
        /// </summary>
        private Boolean WasCloseForced {
            get {
                if (this.Dialog == null) {
                    return false;
                }
                return this.Dialog.WasCloseForced && !closedByUser;
            }
        }

        /// <summary>
        /// See checks/shows the cancel autofit dialog as needed.
        /// </summary>
        /// <remarks>
        /// Does not show the dialog if was close was forced. Was close is
        /// forced for other dialogs that may be shown on top of this one immediately after.
        /// </remarks>
        /// <param name="autofitManager">The autofit manager.</param>
        private void ShowCancelledDialogIfNecessary(AutofitManager autofitManager) {

            // Example: left bit set and right bit unset is enough to offer the dialog. It is
            // skipped when both bits are set or the close was forced.
            if (autofitManager.DeviceBitUnset(Side.Left) ||
                autofitManager.DeviceBitUnset(Side.Right)) {

                if (!WasCloseForced) {
                    var cancelView = new AutofitCancelledView();
                    cancelView.DataContext = State;
                    // Each checkbox receives whether autofit can be run on that side and whether
                    // its bit is still unset.
                    cancelView.UpdateLeftCheckBox(autofitManager.AutofitCanBeRun(Side.Left), autofitManager.DeviceBitUnset(Side.Left));
                    cancelView.UpdateRightCheckBox(autofitManager.AutofitCanBeRun(Side.Right), autofitManager.DeviceBitUnset(Side.Right));

                    WPFDialog cancelDialog = new WPFDialog {
                        Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.cancelled_autopath_title),
                        Content = cancelView,
                        ResizeMode = ResizeMode.NoResize,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        RequiresForceClose = true,
                        ShowSystemMenu = false
                    };

                    cancelView.CloseClicked += (s, a) => {
                        cancelDialog.PerformClose();
                    };

                    // Blocks until the view's CloseClicked handler closes the dialog; the
                    // checkboxes are read afterwards.
                    cancelDialog.ShowDialog();

                    // Checking left marks the left side done, and also the right side when the
                    // CROS transmitter is on the right. Checking right below mirrors this.
                    if (cancelView.LeftCheckBoxChecked) {
                        autofitManager.SetDeviceBit(Side.Left);
                        if (State.CrosTransmitterSide == Side.Right) {
                            autofitManager.SetDeviceBit(Side.Right);
                        }
                    }

                    if (cancelView.RightCheckBoxChecked) {
                        autofitManager.SetDeviceBit(Side.Right);
                        if (State.CrosTransmitterSide == Side.Left) {
                            autofitManager.SetDeviceBit(Side.Left);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the and sets the autopath steps that has been set as complete before the autopath dialog has been opened.
        /// </summary>
        private void CreateAlreadyCompletedSteps() {
            // Runs in the constructor, after the starting side has been applied, so each step's
            // completion side comes from the current side chosen there.
            IEnumerable<AutoPathStepViewModel> previousCompletedSteps = AutoPathWizardViewModel.StepViewModels.Where(s => s.CompletedBeforeAutoPathDialog);

            foreach (AutoPathStepViewModel stepViewModel in previousCompletedSteps) {
                // A fresh wizard step is created only to read its results into the view model.
                IWizardStep step = stepViewModel.AutoPathStepManager.CreateWizardStep(Controller);
                stepViewModel.SetResults(step.GetResults());
                stepViewModel.SetCompleteSide(Controller.Model.CurrentSide);
            }
        }

        /// <summary>
        /// Builds new step instances on every call, taking only the steps currently marked as
        /// selected and keeping their list order.
        /// </summary>
        private List<IWizardStep> GetSelectedSteps() {
            List<IWizardStep> wizardSteps = new List<IWizardStep>();

            foreach (var stepViewModel in AutoPathWizardViewModel.StepViewModels) {
                if (stepViewModel.IsSelected) {
                    wizardSteps.Add(stepViewModel.AutoPathStepManager.CreateWizardStep(Controller));
                }
            }

            return wizardSteps;
        }

        /// <summary>
        /// Called when the sides of the two instruments change becomes different or the same.
        /// If the wizard hasn't been started, restart it.
        /// </summary>
        private void FittingDataManager_BinauralInstrumentChanged(Object sender, EventArgs e) {

            // Both sides are muted again at once. Re-initialization is queued through BeginInvoke
            // and is skipped if the state machine is already in progress.
            LeftMuteSideManager.SetMuteState(true);
            RightMuteSideManager.SetMuteState(true);

            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() => {
                if (!stateMachine.InProgress) {
                    stateMachine.Initialize(wizardController);
                }
            }));
        }

        // Called when the current side changes(ex. right to left) and so that we can update the disconnections
        // state when the current side changes.
        private void State_SideChanged(Object sender, EventArgs e) {
            RefreshDisconnectedState();
        }

        /// <summary>
        /// Handles when the fitting data manager's two instruments become the the same or different.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(Object sender, EventArgs e) {
            RefreshDisconnectedState();
        }

        /// <summary>
        /// Refreshes the disconnected state of the autopath screen.
        /// </summary>
        private void RefreshDisconnectedState() {
            // For Both, the wizard counts as disconnected if either instrument cannot talk to a
            // live device; for a single side, only that side's instrument is checked.
            if (State.CurrentSide == Side.Both) {
                wizardController.SetDisconnected(!State.FittingDataManager.GetInstrument(Side.Left).CanCommunicateWithLiveInstrument || !State.FittingDataManager.GetInstrument(Side.Right).CanCommunicateWithLiveInstrument);
            } else {
                wizardController.SetDisconnected(!State.FittingDataManager.GetInstrument(State.CurrentSide).CanCommunicateWithLiveInstrument);
            }
        }
    }
}
