/*
 * Runs the speech-map capture step of the wizard. Show sets up the buttons and the wait animation,
 * subscribes to capture-composite events, builds a CaptureProcessStepSequence and starts it.
 * CreateCaptureProcess chooses either one capture step per single side or one combined step, based
 * on OneSideAtATimeCaptureRequired and on which sides were disconnected at the start. When the
 * sequence finishes, the completion handler moves to the next step, or explains that a side
 * disconnected during the capture. Hide and Cancel use the sequence Show created, so they depend
 * on Show having run first.
 */
namespace Zenrovio.Inspire.Main.SpeechMapping
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.Main.SpeechMapping.CalibrationProcess;

    /// <summary>The capture wizard step.</summary>
    public class CaptureWizardStep : ISpeechMappingWizardStep
    {
        /// <summary>
        /// The _ wizard director.
        /// </summary>
        private SpeechMappingWizardDirector _WizardDirector;

        /// <summary>
        /// The _ initial live disconnected side helper.
        /// </summary>
        private SideHelper _InitialLiveDisconnectedSideHelper;

        /// <summary>
        /// The _ canceled.
        /// </summary>
        private bool _Canceled;

        /// <summary>
        /// The _ wait animation picture box.
        /// </summary>
        private PictureBox _WaitAnimationPictureBox;

        /// <summary>
        /// The capture process steps.
        /// </summary>
        private CaptureProcessStepSequence _captureProcessSteps;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureWizardStep"/> class.
        /// </summary>
        /// <param name="wizardDirector">
        /// The wizard director.
        /// </param>
        public CaptureWizardStep(SpeechMappingWizardDirector wizardDirector)
        {
            // The step keeps this director for its lifetime and reaches all wizard state through
            // it.
            this._WizardDirector = wizardDirector;
        }

        /// <summary>
        /// Finish setting up the screen
        /// </summary>
        /// <param name="oldStep">
        /// The copy of the screen
        /// </param>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            // Close and Cancel are always shown. The recalibrate button is added only when a
            // calibrated side overlaps the current side.
            this.Canceled = false;
            ButtonIndicator buttons = ButtonIndicator.Close | ButtonIndicator.Cancel;
            SideHelper calibrationSide =
                new SideHelper(this._WizardDirector.State.GetSpeechMappingCalibratedSide());
            if (calibrationSide.DoesSideIntersect(this._WizardDirector.State.CurrentSide))
            {
                buttons = buttons | ButtonIndicator.PatientCalibration;

                this._WizardDirector.IManipulateWizardControls.SetButtonText(
                    ButtonIndicator.PatientCalibration,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SMRecalibrateMessage));
            }

            this._WizardDirector.IManipulateWizardControls.ShowButtons(buttons);
            this._WizardDirector.IManipulateWizardControls.EnableButtons(ButtonIndicator.Cancel);
            this._WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = true;
            this._WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Graphs;
            this._WizardDirector.GraphsSideButtonDecorator.LockCurrentSide();
            // The spinner fills the lower-left panel while the capture runs. The completion
            // handler and Hide clear it.
            this._WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(
                this.WaitAnimationPictureBox);

            // Attached before the sequence starts, so captures produced as soon as it runs are
            // decorated.
            this._WizardDirector.State.FittingDataManager.RealTimeCaptureManager.CaptureCompositeAdded +=
                this.RealTimeCaptureManager_CaptureCompositeAdded;
            // The sequence must be built before it is run.
            this.CreateCaptureProcess();
            this.DoCaptureProcess();
        }

        /// <summary>
        /// Undo Show, for cleaning up and shutting down the screen
        /// </summary>
        /// <param name="newStep">
        /// The copy of the screen
        /// </param>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            // Detach the capture handler and clear the panel before disposing the sequence, so it
            // stops raising completion into this step.
            this._WizardDirector.State.FittingDataManager.RealTimeCaptureManager.CaptureCompositeAdded -=
                this.RealTimeCaptureManager_CaptureCompositeAdded;
            this._WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(null);
            this._WizardDirector.GraphsSideButtonDecorator.UnlockCurrentSide();
            this._captureProcessSteps.AllStepsCompleted -= this.CaptureProcessSteps_AllStepsCompleted;
            this._captureProcessSteps.Dispose();
            this._captureProcessSteps = null;
        }

        /// <summary>
        /// Respond to Cancel button click
        /// </summary>
        public void Cancel()
        {
            // Cancel the capture manager and the sounds before the sequence, then set the flag.
            this._WizardDirector.State.FittingDataManager.RealTimeCaptureManager.CancelSpeechMappingCapture();
            this._WizardDirector.CancelSounds();
            this._captureProcessSteps.Cancel();
            this.Canceled = true;
        }

        /// <summary>Gets the step id.</summary>
        public SpeechMappingWizardSteps StepId
        {
            get
            {
                return SpeechMappingWizardSteps.SpeechCapture;
            }
        }

        /// <summary>Gets or sets a value indicating whether canceled.</summary>
        public bool Canceled
        {
            get
            {
                return this._Canceled;
            }

            private set
            {
                this._Canceled = value;
            }
        }

        /// <summary>Gets the wait animation picture box.</summary>
        public PictureBox WaitAnimationPictureBox
        {
            get
            {
                // Created once, with the spinner image, and sized to match that image.
                if (this._WaitAnimationPictureBox == null)
                {
                    this._WaitAnimationPictureBox = new PictureBox();
                    this._WaitAnimationPictureBox.Image = ThemeManager.Instance.GetThemeImage(
                        ThemeImage.Spinner_Blue);
                    this._WaitAnimationPictureBox.Size = this._WaitAnimationPictureBox.Image.Size;
                }

                return this._WaitAnimationPictureBox;
            }
        }

        /// <summary>
        /// The create capture process.
        /// </summary>
        private void CreateCaptureProcess()
        {
            // Dispose any earlier sequence and detach from it, so a stale sequence cannot raise
            // completion later.
            if (this._captureProcessSteps != null)
            {
                this._captureProcessSteps.AllStepsCompleted -= this.CaptureProcessSteps_AllStepsCompleted;
                this._captureProcessSteps.Dispose();
                this._captureProcessSteps = null;
            }

            this._captureProcessSteps = new CaptureProcessStepSequence();
            this._captureProcessSteps.AllStepsCompleted += this.CaptureProcessSteps_AllStepsCompleted;

            // Taken now so completion can tell whether a side disconnected during the capture.
            this._InitialLiveDisconnectedSideHelper = this._WizardDirector.GetLiveDisconnectedSide();

            // Get current input support.
            SideHelper currentInputSide = this._WizardDirector.GetCurrentSide();

            // Calculate compliment
            SideHelper activeCaptureSide = new SideHelper(
                currentInputSide.GetComplement(this._InitialLiveDisconnectedSideHelper.Side));

            // Add individual capture if no side is disconnected and there is a reason we must do 
            // left and right individual captures
            if (this._InitialLiveDisconnectedSideHelper.Side == Side.None && this.OneSideAtATimeCaptureRequired)
            {
                BasicLogManager.GetLogger(this.GetType()).Info("One side at a time speech map capture being executed");
                foreach (Side eachSingleSide in activeCaptureSide.SingleSideIterator.Reverse())
                {
                    this._captureProcessSteps.Add(
                        new PerSideSpeechMappingCaptureProcessStep(eachSingleSide, this._WizardDirector));
                }
            }
            else
            {
                BasicLogManager.GetLogger(this.GetType()).Info("All at once speech map capture being executed");

                // Otherwise, do a combined capture -- "All at once"
                Side singleSide = currentInputSide.GetComplement(this._InitialLiveDisconnectedSideHelper.Side);
                // Example: current Both with Right disconnected adds one combined step for Left.
                // Current Left with Left disconnected gives None and adds no step.
                if (singleSide != Side.None) // Nothing to do if complement is Neither, because no live side
                {
                    this._captureProcessSteps.Add(
                        new AllAtOnceSpeechMappingCaptureProcessStep(singleSide, this._WizardDirector));
                }
            }
        }

        /// <summary>
        /// The capture process steps_ all steps completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CaptureProcessSteps_AllStepsCompleted(object sender, EventArgs e)
        {
            // Stop the wait animation
            this._WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(null);

            SideHelper currentLiveDisconnect = this._WizardDirector.GetLiveDisconnectedSide();
            SideHelper currentSide = this._WizardDirector.GetCurrentSide();

            // Move on if the disconnected sides are unchanged since the start, or if they do not
            // overlap the current side.
            if (currentLiveDisconnect.Side == this._InitialLiveDisconnectedSideHelper.Side
                || currentSide.GetIntersection(currentLiveDisconnect.Side) == Side.None)
            {
                // Example: nothing disconnected at the start and Left disconnected at the end of a
                // Both fit gives intersection Left, so the Retry branch below is taken.
                this._WizardDirector.IManipulateWizardControls.MoveNext();
            }
            else
            {
                // However, if there is something that we can't complete,
                // then we're not going to MoveNext(),
                // instead we get InstructionsText for why.
                this._WizardDirector.IManipulateWizardControls.ShowButtons(
                    ButtonIndicator.Next | ButtonIndicator.Close | ButtonIndicator.Retry);
                // One disconnected side is named in the message. Otherwise a both-sides warning is
                // shown.
                if (currentLiveDisconnect.IsSingleSide)
                {
                    this._WizardDirector.IManipulateWizardControls.InstructionsText = string.Format(
                        CultureInfo.CurrentCulture,
                        UITranslator.GetString(
                            InspireStringEnums.InspireStringKeys.SMSpeechProccessWhitoutHW),
                        CommonFittingDataFunctions.GetSideText(currentLiveDisconnect.Side));
                }
                else
                {
                    this._WizardDirector.IManipulateWizardControls.InstructionsText =
                        UITranslator.GetString(
                            InspireStringEnums.InspireStringKeys
                                .SMSpeechProccessWhitoutHWBothConnectedWarning);
                }
            }
        }

        /// <summary>Gets a value indicating whether one side at a time capture required.</summary>
        private bool OneSideAtATimeCaptureRequired
        {
            get
            {
                // Per-side capture is never required unless both sides are valid.
                if (!this._WizardDirector.State.IsSideValid(Side.Right)
                    || !this._WizardDirector.State.IsSideValid(Side.Left))
                {
                    return false;
                }

                // A connected HIPRO programmer always forces per-side capture.
                if (this._WizardDirector.State.FittingDataManager.CommServices
                        .GetInterface<IProgrammerServices>().IsHIPROProgrammerConnected)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(
                        "HIPRO Detected -- Doing One side at a time capture");
                    return true;
                }

                var userPreferences = new TargetAccessUserPreferencesFacade();
                // A TargetLevelMedium of zero or below falls back to 70. The configured offset is
                // then added to build the index used to look up the calibration data.
                int baselineTargetLevel = userPreferences.TargetLevelMedium <= 0
                                              ? 70
                                              : userPreferences.TargetLevelMedium;
                baselineTargetLevel += CalibrationProcess.CalibrationProcess.ConfigurabledBOffset;

                var leftCalibrationData = this._WizardDirector.State.GetSpeechMappingSoundCalibrationData(
                    Side.Left);
                var rightCalibrationData = this._WizardDirector.State.GetSpeechMappingSoundCalibrationData(
                    Side.Right);

                // The remaining checks apply only to a binaural fit. Any other current side
                // returns false below.
                if (this._WizardDirector.State.CurrentSide == Side.Both)
                {
                    if (this._WizardDirector.State.FittingDataManager.GetInstrument(Side.Right)
                            .Instrument.Definition.AudiologyInstrumentConfig.ProductType
                        != this._WizardDirector.State.FittingDataManager.GetInstrument(Side.Left)
                              .Instrument.Definition.AudiologyInstrumentConfig.ProductType)
                    {
                        BasicLogManager.GetLogger(this.GetType()).Info(
                            "Two sides differ by product type (custom vs. standard)");
                        return true;
                    }

                    // Per-side capture is chosen only when both values are numbers and differ by
                    // at least 0.75. Example: 1.0 and 0.5 differ by 0.5, so the combined path is
                    // used. 1.0 and 0.2 differ by 0.8, so per-side capture is used.
                    bool doIt = !(float.IsNaN(leftCalibrationData[baselineTargetLevel])
                                  || float.IsNaN(rightCalibrationData[baselineTargetLevel])
                                  || Math.Abs(
                                      leftCalibrationData[baselineTargetLevel]
                                      - rightCalibrationData[baselineTargetLevel]) < 0.75);
                    BasicLogManager.GetLogger(this.GetType()).Info(
                        string.Format(
                            CultureInfo.InvariantCulture, "Checking for reasons to not do a binaural speech capture - Result {0}", doIt));
                    return doIt;
                }

                BasicLogManager.GetLogger(this.GetType()).Info(
                    "No conditions found to force a one side at a time capture");
                return false;
            }
        }

        /// <summary>
        /// The do capture process.
        /// </summary>
        private void DoCaptureProcess()
        {
            // Run capture steps
            this._captureProcessSteps.RunInOrder();
        }

        /// <summary>
        /// The real time capture manager_ capture composite added.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void RealTimeCaptureManager_CaptureCompositeAdded(
            object sender,
            CaptureCompositeTransactionEventArgs e)
        {
            // Decoration is run for left-side and right-side capture events.
            if (e.RealTimeCaptureCompositeData.CaptureSide == Side.Right
                || e.RealTimeCaptureCompositeData.CaptureSide == Side.Left)
            {
                // Only single-side captures are decorated. Composites for any other side value are
                // skipped.
                this._WizardDirector.DecorateRealTimeCapture(e.RealTimeCaptureCompositeData.CaptureSide);
            }
        }
    }
}
