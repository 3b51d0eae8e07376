using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Handles the logic for when the SpeechMapping Wizard Shows it's Welcome step
    /// </summary>
    public class WelcomeWizardStep : ISpeechMappingWizardStep
    {
        private SpeechMappingWizardDirector _WizardDirector;
        private bool _Canceled;

        /// <summary>
        /// Constructs a new WelcomeWizardStep object
        /// </summary>
        /// <param name="wizardDirector"></param>
        public WelcomeWizardStep(SpeechMappingWizardDirector wizardDirector)
        {
            _WizardDirector = wizardDirector;
        }

        #region Implementation of ISpeechMappingWizardStep

        /// <summary>
        /// Shows this step
        /// </summary>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            // Each Show starts uncanceled. The next step reads Canceled through oldStep.
            Canceled = false;

            ButtonIndicator indicator = ButtonIndicator.Next | ButtonIndicator.Close;

            SideHelper calibratedSide = new SideHelper(_WizardDirector.State.GetSpeechMappingCalibratedSide());
            // Unlike the other steps, this checks against the supported side, not the current
            // side, so recalibration is offered whenever any supported ear is calibrated.
            if (calibratedSide.DoesSideIntersect(_WizardDirector.State.SupportedSide))
            {
                indicator |= ButtonIndicator.PatientCalibration;
                _WizardDirector.IManipulateWizardControls.SetButtonText(ButtonIndicator.PatientCalibration, UITranslator.GetString(InspireStringKeys.SpeechMapRecalibrateButtonWelcome));

                // Subscribed only inside this branch, but Hide always unsubscribes. Removing a
                // handler that was never added is a no-op for events.
                _WizardDirector.State.SideChanged += new EventHandler(State_SideChanged);
            }

            _WizardDirector.IManipulateWizardControls.ShowButtons(indicator);

            // Every Show subscribes and Hide unsubscribes, so the handler count stays balanced as
            // long as each Show is paired with a Hide.
            _WizardDirector.NextButtonClickPreProcessing += new EventHandler(WizardDirector_NextButtonClickPreProcessing);
            
            // When the current side is not fully within the calibrated side, PatientCalibration is
            // left out of the enabled set, which disables it.
            if (!calibratedSide.IsSideIncluded(_WizardDirector.State.CurrentSide))
            {
                _WizardDirector.IManipulateWizardControls.EnableButtons(ButtonIndicator.Next | ButtonIndicator.Close);
            }
            
            _WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = false;

            _WizardDirector.IsSpeakerCalibrationAnimated = false;

            string speakerPositionString = _WizardDirector.SpeechMappingSoundMediator.SpeakerPosition == SpeakerPosition.Side ? UITranslator.GetString(InspireStringKeys.SideSpeakerPosition) : UITranslator.GetString(InspireStringKeys.FrontSpeakerPosition);
            string speakerInstructions = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SpeechMapWelcomeStepSpeakerPositioningInstructions1), speakerPositionString);
            _WizardDirector.IManipulateWizardControls.InstructionsText = speakerInstructions + Environment.NewLine + Environment.NewLine + UITranslator.GetString(InspireStringKeys.SpeechMapWelcomeStepSpeakerPositioningInstructions2);

            _WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Calibration;

            _WizardDirector.StopRealTime();
        }

        /// <summary>
        /// Undoes Show
        /// </summary>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            _WizardDirector.State.SideChanged -= State_SideChanged;
            _WizardDirector.NextButtonClickPreProcessing -= WizardDirector_NextButtonClickPreProcessing;
        }

        /// <summary>
        /// Other steps can request the Welcome step to be cancel
        /// </summary>
        public void Cancel()
        {

        }

        /// <summary>
        /// The step id of this step
        /// </summary>
        public SpeechMappingWizardSteps StepId
        {
            get { return SpeechMappingWizardSteps.Welcome; }
        }

        /// <summary>
        /// Did this step get Canceled?  Used by Display Options / AutoWarmUp to tell if this step was canceled or was it timed out
        /// </summary>
        public bool Canceled
        {
            get { return _Canceled; }
            private set { _Canceled = value; }
        }

        #endregion

        /// <summary>
        /// The side changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void State_SideChanged(object sender, EventArgs e)
        {
            // Same rule as in Show: PatientCalibration is enabled only while the current side lies
            // within the calibrated side.
            if (new SideHelper(_WizardDirector.State.GetSpeechMappingCalibratedSide()).IsSideIncluded(_WizardDirector.State.CurrentSide))
            {
                _WizardDirector.IManipulateWizardControls.EnableButtons(ButtonIndicator.Next | ButtonIndicator.Close | ButtonIndicator.PatientCalibration);
            }
            else
            {
                _WizardDirector.IManipulateWizardControls.EnableButtons(ButtonIndicator.Next | ButtonIndicator.Close);
            }
        }

        /// <summary>
        /// Handles the pre-processing of a click on the next button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WizardDirector_NextButtonClickPreProcessing(object sender, EventArgs e)
        {
        }
    }
}
