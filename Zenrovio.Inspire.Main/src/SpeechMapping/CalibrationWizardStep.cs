/*
 * Runs the patient calibration step of the speech-mapping wizard. Show checks which sides are
 * connected, sets up the wizard controls, subscribes to four calibration coordinator events and
 * starts the calibration sound. Those events then drive the step: progress updates rewrite the
 * instructions, a finished gather reports which sides calibrated, and a termination can start a
 * second left-only pass. Every outcome goes through UpdateCalibrationIsValidUI, which picks the
 * buttons and message and saves or clears the calibration data for each side. Hide removes every
 * handler that Show or the result path added, so Show must run before the coordinator's events are
 * handled.
 */
namespace Zenrovio.Inspire.Main.SpeechMapping
{
    using System;
    using System.Globalization;
    using System.Linq;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;

    /// <summary>
    /// The calibration wizard step.
    /// </summary>
    public class CalibrationWizardStep : ISpeechMappingWizardStep
    {
        /// <summary>
        /// The _ wizard director.
        /// </summary>
        private SpeechMappingWizardDirector _WizardDirector;

        /// <summary>
        /// The _ side to calibrate.
        /// </summary>
        private SideHelper _SideToCalibrate;

        /// <summary>
        /// The _ canceled.
        /// </summary>
        private bool _Canceled;

        /// <summary>
        /// The _ last calibrated sides.
        /// </summary>
        private SideHelper _LastCalibratedSides;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationWizardStep"/> class.
        /// </summary>
        /// <param name="wizardDirector">
        /// The wizard director.
        /// </param>
        public CalibrationWizardStep(SpeechMappingWizardDirector wizardDirector)
        {
            // The step keeps this director for its lifetime. Show, Hide and every handler go
            // through it.
            this._WizardDirector = wizardDirector;
        }

        /// <summary>The show.</summary>
        /// <param name="oldStep">The old step.</param>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            // If the current side is already live-disconnected, report the result right away with
            // a default SideHelper. Returning here means no handlers are subscribed and no sound
            // is started.
            if (this._WizardDirector.GetLiveDisconnectedSide().IsSideIncluded(this._WizardDirector.State.CurrentSide))
            {
                this.UpdateCalibrationIsValidUI(new SideHelper());
                return;
            }

            // Clear any earlier cancel so that terminations in this run are handled.
            this.Canceled = false;
            // Reset the coordinator before subscribing and before the sound starts, so no earlier
            // state leaks into this run.
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.Initialize();
            this._WizardDirector.IManipulateWizardControls.ShowButtons(ButtonIndicator.Close | ButtonIndicator.Cancel);
            this._WizardDirector.IManipulateWizardControls.EnableButtons(ButtonIndicator.Cancel);
            this._WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = true;
            // The first paragraph is filled with the director's average input level. The increase
            // instruction follows after a blank line.
            this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                                                                                CultureInfo.CurrentCulture,
                                                                                UITranslator.GetString(
                                                                                    InspireStringEnums
                                                                                        .InspireStringKeys
                                                                                        .SMInstructText),
                                                                                this._WizardDirector
                                                                                    .AverageInputLevel.ToString(
                                                                                        CultureInfo.CurrentCulture))
                                              + Environment.NewLine + Environment.NewLine
                                              +
                                              UITranslator.GetString(
                                                  InspireStringEnums.InspireStringKeys.SMInstructIncrease);
            this._WizardDirector.IsSpeakerCalibrationAnimated = true;
            this._WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Calibration;
            // Lock the side selector so the side cannot change while calibration is running.
            this._WizardDirector.CalibrationSideButtonDecorator.LockCurrentSide();
            // All four handlers are attached before PlayCalibrationSound, so events raised once
            // the sound starts are caught.
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.CalibrationStatusChanged
                += this.CalibrationCoordinator_CalibrationStatusChanged;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.GatherCalibrationDataComplete
                += this.CalibrationCoordinator_GatherCalibrationDataComplete;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.CalibrationTerminated
                += this.CalibrationCoordinator_CalibrationTerminated;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.StartingCalibration
                += this.CalibrationCoordinator_StartingCalibration;

            // Set side to calibrate
            var toCalibrate = new SideHelper(this._WizardDirector.State.CurrentSide);

            // Can only calibrate connected sides
            toCalibrate.Remove(this._WizardDirector.GetLiveDisconnectedSide().Side);
            // Store the side before starting playback, because the termination and result handlers
            // read it. Example: current side Both with Right disconnected gives Left.
            this._SideToCalibrate = toCalibrate;
            this._WizardDirector.SpeechMappingSoundMediator.PlayCalibrationSound(toCalibrate.Side);
        }

        /// <summary>
        /// The calibration coordinator_ starting calibration.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CalibrationCoordinator_StartingCalibration(object sender, SideEventArgs e)
        {
            // Restart real-time processing for the side the coordinator is about to calibrate. Any
            // stream already running is stopped first.
            this._WizardDirector.StopRealTime();
            this._WizardDirector.StartRealTime(e.Side);
        }

        /// <summary>The hide.</summary>
        /// <param name="newStep">The new step.</param>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            // Detach the same four handlers Show attached. Removing a handler that was never
            // attached, as on Show's early-return path, does nothing.
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.CalibrationStatusChanged
                -= this.CalibrationCoordinator_CalibrationStatusChanged;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.GatherCalibrationDataComplete
                -= this.CalibrationCoordinator_GatherCalibrationDataComplete;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.CalibrationTerminated
                -= this.CalibrationCoordinator_CalibrationTerminated;
            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.StartingCalibration
                -= this.CalibrationCoordinator_StartingCalibration;
            this._WizardDirector.SpeechMappingSoundMediator.StopCalibrationSound(this._SideToCalibrate.Side);

            this._WizardDirector.CalibrationSideButtonDecorator.UnlockCurrentSide();
            // This handler is attached only after a partial single-side result. Removing it here
            // stops a later Next click in another step from running the check.
            this._WizardDirector.NextButtonClickPreProcessing -= this.WizardDirector_NextButtonClickPreProcessing;
            // Ends the real-time stream started by the StartingCalibration handler.
            this._WizardDirector.StopRealTime();
        }

        /// <summary>The cancel.</summary>
        public void Cancel()
        {
            // The flag is set before CancelSounds so that a termination event raised as the sounds
            // stop is ignored.
            this.Canceled = true;
            this._WizardDirector.CancelSounds();
        }

        /// <summary>Gets the step id.</summary>
        public SpeechMappingWizardSteps StepId
        {
            get
            {
                // Fixed id that the wizard uses to identify this step.
                return SpeechMappingWizardSteps.PatientCalibration;
            }
        }

        /// <summary>Gets or sets a value indicating whether canceled.</summary>
        public bool Canceled
        {
            get
            {
                return this._Canceled;
            }

            // Only Show and Cancel change this. Other code may read it but not set it.
            private set
            {
                this._Canceled = value;
            }
        }

        /// <summary>
        /// The calibration coordinator_ calibration status changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CalibrationCoordinator_CalibrationStatusChanged(object sender, CalibrationStatus e)
        {
            // Only progress reports update the instructions. Status changes without a
            // ProgressResult are ignored.
            if (e.ProgressResult != null)
            {
                SpeechMappingCalibrationProgressResult result = e.ProgressResult;
                string labelText = string.Empty;

                switch (result.ProgressMode)
                {
                    case CalibrationProgressMode.InitialWait:
                        // Shows the remaining wait, InitialWaitTotal minus InitialWaitElapsed.
                        // Example: total 5 and elapsed 2 show 3.
                        labelText = string.Format(
                                        CultureInfo.CurrentCulture,
                                        UITranslator.GetString(
                                            InspireStringEnums.InspireStringKeys.SMInstructTimer),
                                        result.InitialWaitTotal - result.InitialWaitElapsed);
                        break;
                    case CalibrationProgressMode.InProgress:
                        // NaN means no input level has been gathered yet, so the first-reading
                        // prompt is shown instead of a number.
                        if (double.IsNaN(result.LastGatheredInputLevel))
                        {
                            labelText = string.Format(
                                            CultureInfo.CurrentCulture,
                                            UITranslator.GetString(
                                                InspireStringEnums.InspireStringKeys.SMInstructFirstReading),
                                            CommonFittingDataFunctions.GetSideText(result.Side));
                        }
                        else
                        {
                            // The gathered level is truncated toward zero before display. Example:
                            // 64.8 shows as 64 beside the target level.
                            labelText = string.Format(
                                            CultureInfo.CurrentCulture,
                                            UITranslator.GetString(
                                                InspireStringEnums.InspireStringKeys.SMInstructReading),
                                            CommonFittingDataFunctions.GetSideText(result.Side),
                                            Math.Truncate(result.LastGatheredInputLevel),
                                            result.TargetInputLevel);
                        }

                        break;
                    case CalibrationProgressMode.Cancelled:
                        // Uses the side carried on the status itself, not the side on the progress
                        // result.
                        labelText = string.Format(
                                        CultureInfo.CurrentCulture,
                                        UITranslator.GetString(
                                            InspireStringEnums.InspireStringKeys.SMInstructCanceled),
                                        CommonFittingDataFunctions.GetSideText(e.Side));
                        break;
                    default:
                        // Any other progress mode clears the instruction text.
                        labelText = string.Empty;
                        break;
                }

                this._WizardDirector.IManipulateWizardControls.InstructionsText = labelText;
            }
        }

        /// <summary>
        /// The calibration coordinator_ gather calibration data complete.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CalibrationCoordinator_GatherCalibrationDataComplete(object sender, CalibrationStatus e)
        {
            // A completion without a Result is ignored, and the step waits for a later event.
            if (e.Result != null)
            {
                // The sides the coordinator reports as calibrated decide between the success path
                // and the failure or partial path.
                this.UpdateCalibrationIsValidUI(e.Result.CalibratedSides);
            }
        }

        /// <summary>
        /// The calibration coordinator_ calibration terminated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CalibrationCoordinator_CalibrationTerminated(object sender, CalibrationStatus e)
        {
            // Ignore terminations after a cancel, so the cancellation message is not replaced with
            // a failure result.
            if (this.Canceled)
            {
                return;
            }

            // When a both-sides run ends on the right, try again for the left side only, instead
            // of reporting a result.
            if (this._SideToCalibrate.Side == Side.Both && e.Side == Side.Right)
            {
                this._SideToCalibrate.Side = Side.Left;
                // Whether Left is still connected is checked when the action runs, not when it is
                // queued.
                Action action = () =>
                    {
                        if (!this._WizardDirector.LiveDisconnectedPostWizardShowSide.IsSideIncluded(
                                this._SideToCalibrate.Side))
                        {
                            // This starts another potential calibration for left side only
                            // Expectation is to increase success likelihood by trying a second pass
                            this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator.Initialize();
                            this._WizardDirector.SpeechMappingSoundMediator.PlayCalibrationSound(
                                this._SideToCalibrate.Side);
                        }
                    };

                // Queued through the application's BeginInvoke rather than run here, so the
                // restart does not run inside the coordinator's own event call.
                AppController.Instance.BeginInvoke.BeginInvoke(action);
            }
            else if (this._SideToCalibrate.IsSideIncluded(e.Side))
            {
                // Report the run as calibrating nothing, but only for terminations of a side this
                // step was calibrating. Other terminations are ignored.
                this.UpdateCalibrationIsValidUI(new SideHelper());
            }
        }

        /// <summary>
        /// The update calibration is valid ui.
        /// </summary>
        /// <param name="calibratedSides">
        /// The calibrated sides.
        /// </param>
        private void UpdateCalibrationIsValidUI(SideHelper calibratedSides)
        {
            // The calibration is over, so stop the animation, hide the gauge and stop the sound
            // before any result is shown.
            this._WizardDirector.IsSpeakerCalibrationAnimated = false;
            this._WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = false;
            this._WizardDirector.SpeechMappingSoundMediator.StopCalibrationSound(this._SideToCalibrate.Side);
            SideHelper currentInputSide = this._WizardDirector.GetCurrentSide();
            // Success means the calibrated sides exactly equal the current input side. Anything
            // else, including a single side of a binaural fit, takes the failure or partial
            // branch.
            if (calibratedSides.Side == currentInputSide.Side)
            {
                this._WizardDirector.IManipulateWizardControls.ShowButtons(
                    ButtonIndicator.Next | ButtonIndicator.Close | ButtonIndicator.PatientCalibration);
                this._WizardDirector.IManipulateWizardControls.SetButtonText(
                    ButtonIndicator.PatientCalibration,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SMRecalibrateMessage));

                // Three lines: the error text, the completed text naming the calibrated side, and
                // the recalibrate text.
                this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                                                                                    CultureInfo.CurrentCulture,
                                                                                    "{0}\r\n{1}\r\n{2}",
                                                                                    UITranslator.GetString(
                                                                                        InspireStringEnums
                                                                                            .InspireStringKeys
                                                                                            .SMInstructError),
                                                                                    string.Format(
                                                                                        CultureInfo.CurrentCulture,
                                                                                        UITranslator
                                                                                            .GetString(
                                                                                                InspireStringEnums
                                                                                                    .InspireStringKeys
                                                                                                    .SMInstructCompleted),
                                                                                        CommonFittingDataFunctions.GetSideText(calibratedSides.Side)),
                                                                                    UITranslator.GetString(
                                                                                        InspireStringEnums
                                                                                            .InspireStringKeys
                                                                                            .SMInstructRecalibrate));

                // Store calibration results only for the sides that were actually calibrated
                foreach (Side eachSingleSide in new SideHelper(Side.Both).SingleSideIterator.Reverse())
                {
                    // The loop covers both sides, not just the current one. With current and
                    // calibrated side Left, Left is saved and Right's data is set to null.
                    if (calibratedSides.IsSideIncluded(eachSingleSide))
                    {
                        this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator
                            .GetLastCalibrationResult(eachSingleSide).SaveToModel();
                    }
                    else
                    {
                        this._WizardDirector.State.SetSpeechMappingSoundCalibrationData(
                            eachSingleSide, null);
                    }
                }
            }
            else
            {
                this._WizardDirector.IManipulateWizardControls.ShowButtons(
                    ButtonIndicator.Next | ButtonIndicator.Close | ButtonIndicator.Retry);

                // Kept for WizardDirector_NextButtonClickPreProcessing, which checks it against
                // the current side when Next is clicked.
                this._LastCalibratedSides = new SideHelper(calibratedSides.Side);
                // The current side minus what was calibrated. Example: current Both and calibrated
                // Left give Right.
                SideHelper calibrationComplementSide = new SideHelper(
                    currentInputSide.GetComplement(calibratedSides.Side));
                SideHelper liveDisconnectedSideHelper = this._WizardDirector.GetLiveDisconnectedSide();
                string messageFormat;
                if (calibratedSides.Side == Side.None)
                {
                    if (currentInputSide.IsSingleSide)
                    {
                        // For a single-side fit, use the disconnected-device text if that side is
                        // the one disconnected, and the nothing-calibrated text otherwise.
                        messageFormat = currentInputSide.Side == liveDisconnectedSideHelper.Side
                                            ? UITranslator.GetString(
                                                InspireStringEnums.InspireStringKeys.SMIntructDCErrorSingle)
                                            : UITranslator.GetString(
                                                InspireStringEnums.InspireStringKeys.SMInstruct0SideSingle);
                        this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                            CultureInfo.CurrentCulture,
                            messageFormat,
                            CommonFittingDataFunctions.GetSideText(currentInputSide.Side));
                    }
                    else
                    {
                        // For a binaural fit, the message depends on which sides are disconnected:
                        // both, none, or one, in which case the connected side is named alongside
                        // it.
                        switch (liveDisconnectedSideHelper.Side)
                        {
                            case Side.Both:
                                this._WizardDirector.IManipulateWizardControls.InstructionsText =
                                    UITranslator.GetString(
                                        InspireStringEnums.InspireStringKeys.SMInstructCancelRightContinueLeft);
                                break;
                            case Side.None:
                                this._WizardDirector.IManipulateWizardControls.InstructionsText =
                                    UITranslator.GetString(
                                        InspireStringEnums.InspireStringKeys.SMInstructWithoutHA);
                                break;
                            default:
                                this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                                    CultureInfo.CurrentCulture,
                                    UITranslator.GetString(
                                        InspireStringEnums.InspireStringKeys.SMInstructCancelSideContinueSide),
                                    CommonFittingDataFunctions.GetSideText(currentInputSide.GetComplement(liveDisconnectedSideHelper.Side)),
                                    CommonFittingDataFunctions.GetSideText(liveDisconnectedSideHelper.Side));
                                break;
                        }
                    }

                    // Nothing calibrated, so the stored calibration data for every current side is
                    // set to null.
                    foreach (Side eachSingleSide in currentInputSide.SingleSideIterator.Reverse())
                    {
                        this._WizardDirector.State.SetSpeechMappingSoundCalibrationData(eachSingleSide, null);
                    }

                    // After a total failure, only Close and Retry are passed to EnableButtons.
                    this._WizardDirector.IManipulateWizardControls.EnableButtons(
                        ButtonIndicator.Close | ButtonIndicator.Retry);
                }
                else
                {
                    if (calibratedSides.IsSingleSide)
                    {
                        // If the side that failed is disconnected, name it with the
                        // disconnected-device text. Otherwise use the cancel-one-side,
                        // continue-with-other message.
                        if (liveDisconnectedSideHelper.IsSideIncluded(calibrationComplementSide.Side))
                        {
                            this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                                CultureInfo.CurrentCulture,
                                UITranslator.GetString(
                                    InspireStringEnums.InspireStringKeys.SMIntructDCErrorSingle),
                                CommonFittingDataFunctions.GetSideText(calibrationComplementSide.Side));
                        }
                        else
                        {
                            this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                                CultureInfo.CurrentCulture,
                                UITranslator.GetString(
                                    InspireStringEnums.InspireStringKeys.SMInstructCancelSideContinueSide),
                                CommonFittingDataFunctions.GetSideText(calibrationComplementSide.Side),
                                CommonFittingDataFunctions.GetSideText(calibratedSides.Side));
                        }

                        //Save current results before we go on to the other side
                        this._WizardDirector.SpeechMappingSoundMediator.CalibrationCoordinator
                            .GetLastCalibrationResult(calibratedSides.Side).SaveToModel();
                        // The side that did not calibrate has its stored data set to null, so only
                        // the side just saved keeps a result.
                        this._WizardDirector.State.SetSpeechMappingSoundCalibrationData(
                            currentInputSide.GetComplement(calibratedSides.Side), null);
                        // Attached so that a Next click runs the side check in
                        // WizardDirector_NextButtonClickPreProcessing. Hide detaches it.
                        this._WizardDirector.NextButtonClickPreProcessing
                            += this.WizardDirector_NextButtonClickPreProcessing;
                    }
                    else
                    {
                        // Reached when the calibrated side is neither None, a single side, nor
                        // equal to the current side. Example: current Left with Both reported.
                        throw new Exception(
                            "You should never see this from the SpeechMappingWizardDirector -- "
                            + currentInputSide.Side.ToString() + " check");
                    }
                }
            }
        }

        /// <summary>
        /// The wizard_ next button click pre processing.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void WizardDirector_NextButtonClickPreProcessing(object sender, EventArgs e)
        {
            // Checks that the last calibrated sides cover the current input side. A mismatch
            // throws before Next is handled.
            SideHelper inputSide = this._WizardDirector.GetCurrentSide();

            // For a binaural fit, any of Left, Right or Both is accepted, so a one-sided result
            // may continue.
            if (inputSide.Side == Side.Both
                && this._LastCalibratedSides.Side != Side.Left && this._LastCalibratedSides.Side != Side.Right
                && this._LastCalibratedSides.Side != Side.Both)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Invalid to continue when InputSupportedSide = {0} and calibrated Side = {1}",
                        inputSide.Side.ToString(), this._LastCalibratedSides.Side.ToString()));
            }

            // Example: current Left with last calibrated Right throws. Left or Both passes.
            if (inputSide.Side == Side.Left && this._LastCalibratedSides.Side != Side.Both
                && this._LastCalibratedSides.Side != Side.Left)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Invalid to continue when InputSupportedSide = {0} and calibrated Side = {1}",
                        inputSide.Side.ToString(), this._LastCalibratedSides.Side.ToString()));
            }

            // Same rule for the right side. Any current side other than Both, Left or Right passes
            // every check.
            if (inputSide.Side == Side.Right && this._LastCalibratedSides.Side != Side.Both
                && this._LastCalibratedSides.Side != Side.Right)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Invalid to continue when InputSupportedSide = {0} and calibrated Side = {1}",
                        inputSide.Side.ToString(), this._LastCalibratedSides.Side.ToString()));
            }
        }
    }
}
