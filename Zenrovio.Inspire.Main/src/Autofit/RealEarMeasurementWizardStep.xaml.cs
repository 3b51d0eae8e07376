/*
 * Runs the real-ear measurement step of the auto-fit wizard as a four-part state machine held in
 * subStep: show insertion instructions, start the measurement, wait for it, then let the patient
 * remove the tubes. Each wizard Run acts on the current sub-step, while the command manager's
 * initiated and completed events and the OnCompleted override move subStep forward or back. A
 * cancelled measurement steps back to BeginREM. An instrument that cannot reach a live device
 * either ends the step at once or sends it back to BeginREM, depending on when this is detected.
 * Only a measured or hybrid result writes a result text.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows.Forms.Integration;
using Zenrovio.Inspire.Main.FittingPanels;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows;
using Zenrovio.Inspire.Main.Autofit.WPF;


namespace Zenrovio.Inspire.Main.Autofit
{
    public class RealEarMeasurementWizardStep : WizardStepBase
    {
        /// <summary>
        /// Values are stepped with ++ and --, so their order is the order of the workflow.
        /// </summary>
        enum SubStep
        {
            LetPatientInsertTubes,
            BeginREM,
            WaitForREMToFinish,
            LetPatientRemoveTubes
        }

        /// <summary>
        /// Starts at LetPatientInsertTubes, the enum's first value.
        /// </summary>
        SubStep subStep;
        Side sideToRun = Side.None;
        /// <summary>
        /// The side actually handed to the command manager after narrowing; results are posted for
        /// this side.
        /// </summary>
        Side attemptedSide;
        readonly FeatureCommandExecutor realEarCommandManager;
        /// <summary>
        /// Starts true and becomes false only when a measurement completes on a side whose
        /// instruments can all talk to live devices.
        /// </summary>
        bool remIncomplete = true;
        RealEarMeasurementPanel remPanel;

        public RealEarMeasurementWizardStep(InspireFittingController controller)
            : base(controller)
        {
            realEarCommandManager = GetRealEarCommandManager(controller.Model);
        }

        /// <summary>
        /// False outside full mode. Otherwise the predicate given to Either needs three things: an
        /// instrument, a side the real-ear command manager accepts, and support for real-ear
        /// measurement in connected or disconnected form.
        /// </summary>
        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return false;
            }

            return fitting.GetGenericInstrumentPair()
                .Either((ai, side) =>
                {
                    if (ai == null)
                    {
                        return false;
                    }
                    FeatureCommandExecutor commandManager = GetRealEarCommandManager(fitting);
                    Side validSide = commandManager.DetermineValidSideForFeature(side);
                    if (validSide == Side.None)
                    {
                        return false;
                    }
                    return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement)
                        || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement_DisconnectedMode);
                });
        }

        static FeatureCommandExecutor GetRealEarCommandManager(FittingModel model)
        {
            return model.FittingDataManager.RealEarMeasurementManager.RealEarMeasurementCommandManager;
        }

        public override void Run(Side side)
        {
            // Each wizard Run acts on the current sub-step; the command events and OnCompleted
            // change subStep between calls.
            switch (subStep)
            {
                case SubStep.LetPatientInsertTubes:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.LegacyRealEar);
                    ShowInstructionsPanel();

                    // Moves to BeginREM so the next Run starts the measurement; both side fields
                    // start as the requested side.
                    subStep++;
                    attemptedSide = side;
                    sideToRun = side;
                    OnWaitingForInput(new EventArgs());
                    break;
                case SubStep.BeginREM:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.LegacyRealEar);
                    // The graph switches to the real-ear response before the command starts.
                    FittingController.GraphDisplayModeMediator.SwitchToRealEarResponse();
                    BeginFeature(sideToRun);
                    break;
                // While measuring, Run only keeps the real-ear panel visible.
                case SubStep.WaitForREMToFinish:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.LegacyRealEar);
                    break;
                case SubStep.LetPatientRemoveTubes:
                    StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
                    // Results are written only when the last measurement counted as complete.
                    if (!remIncomplete)
                    {
                        UpdateResults(attemptedSide);
                    }
                    // Goes through the override, which in this sub-step passes to the base and
                    // ends the step.
                    OnCompleted(new EventArgs());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When an instrument cannot talk to a live device, the base completion is raised directly,
        /// skipping the override's sub-step handling. Otherwise the side is narrowed and the
        /// command begun; if no side is valid, nothing starts.
        /// </summary>
        void BeginFeature(Side side)
        {
            if (InLiveDisconnectedMode(side))
            {
                remIncomplete = true;
                base.OnCompleted(EventArgs.Empty);
            }
            else
            {
                // Remove-then-add leaves one initiated subscription however many times a
                // measurement is started.
                realEarCommandManager.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
                realEarCommandManager.FeatureCommandInitiated += this.commandManager_FeatureCommandInitiated;

                attemptedSide = realEarCommandManager.DetermineValidSideForFeature(side);

                if (attemptedSide != Side.None)
                {
                    realEarCommandManager.Begin(attemptedSide);
                }
            }
        }

        /// <summary>
        /// Cancels a running command, whose completed event then arrives with a cancelled status;
        /// with nothing running, the base completion is raised directly.
        /// </summary>
        public override void Cancel()
        {
            StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.LegacyRealEar);
            if (realEarCommandManager.InProgress)
            {
                realEarCommandManager.Cancel();
            }
            else
            {
                base.OnCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The hosted panel content is cleared before the WinForms panel is disposed.
        /// </summary>
        public override void Finish()
        {
            StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
            StepViewModel.ParentViewModel.SetLegacyRealEarContent(null);
            if (remPanel != null)
            {
                remPanel.Dispose();
                remPanel = null;
            }
            realEarCommandManager.FeatureCommandInitiated -= this.commandManager_FeatureCommandInitiated;
            base.Finish();
        }

        /// <summary>
        /// Only WaitForREMToFinish and LetPatientRemoveTubes act here. An incomplete measurement
        /// steps back to BeginREM without raising an event; a complete one advances to
        /// LetPatientRemoveTubes and waits for the patient.
        /// </summary>
        protected override void OnCompleted(EventArgs args)
        {
            switch (subStep)
            {
                case SubStep.WaitForREMToFinish:
                    if (remIncomplete)
                    {
                        subStep--;
                    }
                    else
                    {
                        subStep++;
                        base.OnWaitingForInput(new EventArgs());
                    }
                    break;
                case SubStep.LetPatientRemoveTubes:
                    base.OnCompleted(args);
                    break;           
                case SubStep.BeginREM:
                case SubStep.LetPatientInsertTubes:
                    break;
            }
        }

        /// <summary>
        /// The completed and exception handlers are attached per command. Starting a new
        /// measurement from LetPatientRemoveTubes steps back to WaitForREMToFinish and marks the
        /// step busy again; from BeginREM it advances to WaitForREMToFinish.
        /// </summary>
        void commandManager_FeatureCommandInitiated(object sender, EventArgs e)
        {
            realEarCommandManager.FeatureCommandCompleted += this.commandManager_FeatureCommandCompleted;
            realEarCommandManager.UnexpectedExceptionEaten += this.commandManager_UnexpectedExceptionEaten;
            switch (subStep)
            {
                case SubStep.LetPatientRemoveTubes:
                    subStep--;
                    OnBecameBusyAgain(new EventArgs());
                    break;
                case SubStep.BeginREM:
                    subStep++;
                    break;
                default:
                    break;
            }
        }

        void commandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            realEarCommandManager.FeatureCommandCompleted -= this.commandManager_FeatureCommandCompleted;
            realEarCommandManager.UnexpectedExceptionEaten -= this.commandManager_UnexpectedExceptionEaten;

            // The cast expects the command manager to report a
            // RealEarMeasurementCompletedEventArgs. The side's result text is blanked before the
            // outcome is known.
            sideToRun = ((RealEarMeasurementCompletedEventArgs)e).SideREMPerformedOn;
            UpdateResults(sideToRun, string.Empty);
            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Cancelled)
            {
                // On cancel, WaitForREMToFinish steps back to BeginREM, so the next Run starts the
                // measurement again.
                subStep--;
                OnWaitingForInput(new EventArgs());
                return;
            }

            // OnCompleted then uses remIncomplete to decide whether to retry or move on.
            remIncomplete = InLiveDisconnectedMode(attemptedSide);
            sideToRun = attemptedSide;
            OnCompleted(new EventArgs());
        }

        void commandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            string message = string.Empty;
            if (e != null)
            {
                // The message is translated from the exception; a null argument still yields a
                // translated message for a null exception.
                message = REMExceptionHandler.GetTranslatedErrorMessage(e.Exception);
            }
            else
            {
                message = REMExceptionHandler.GetTranslatedErrorMessage(null);
            }

            SimpleCustomWpfMessageBox.Show(message,
                                     UITranslator.GetString(InspireStringKeys.MainForm_Title),
                                     MessageBoxButtons.OK,
                                     CustomMessageBoxIcon.Warning,
                                     "",
                                     null,
                                     false);
        }

        void ShowInstructionsPanel()
        {
            // A new WinForms panel is built on each call and hosted in a stretched
            // WindowsFormsHost inside the WPF view; its advance and continue buttons both use the
            // next-question text.
            remPanel = new RealEarMeasurementPanel();
            remPanel.SetContainedMode(RealEarMeasurementPanel.ContainedMode.AutoFitWizard);
            remPanel.SetClickOnButtonStringKey(RealEarMeasurementPanel.ButtonID.AdvanceFromInitialInstructionsButton, InspireStringKeys.Global_NextQuestion);
            remPanel.SetClickOnButtonStringKey(RealEarMeasurementPanel.ButtonID.ContinueAfterSuccessButton, InspireStringKeys.Global_NextQuestion);
            remPanel.Update(FittingController.Model, FittingController);
            WindowsFormsHost remHost = new WindowsFormsHost
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                    Child = remPanel,
                };
            StepViewModel.ParentViewModel.SetLegacyRealEarContent(remHost);
        }

        void UpdateResults(Side side)
        {
            // Binaural is split into left then right, and each is written separately.
            if (side == Side.Binaural)
            {
                UpdateResults(Side.Left);
                UpdateResults(Side.Right);
                return;
            }

            // Reads the real-ear mode from the bound fitting state; modes other than measured or
            // hybrid leave the side's text unchanged.
            switch (CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.RealEarMode)
            {
                case RealEarMode.Measured:
                    UpdateResults(side, UITranslator.GetString(InspireStringKeys.Autofit_WizardStep_RealEar_Complete));
                    break;
                case RealEarMode.HybridBypassRealEarMeasurement:
                    UpdateResults(side, UITranslator.GetString(InspireStringKeys.Autofit_WizardStep_RealEar_Complete_Hybrid));
                    break;
            }
        }

        bool InLiveDisconnectedMode(Side side)
        {
            // Binaural counts as disconnected when either ear's instrument cannot talk to a live
            // device.
            if (side == Side.Binaural)
            {
                return InLiveDisconnectedMode(Side.Left) || InLiveDisconnectedMode(Side.Right);
            }
            return !FittingState.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument;
        }
    }
}
