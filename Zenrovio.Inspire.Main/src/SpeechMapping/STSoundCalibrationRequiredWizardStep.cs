using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Handles the logic for when SurroundTown requires a SoundCalibration
    /// </summary>
    class STSoundCalibrationRequiredWizardStep : ISpeechMappingWizardStep
    {
        private SpeechMappingWizardDirector _WizardDirector;
        private bool _Canceled;

        /// <summary>
        /// COnstructs a new STSoundCalibrationRequiredWizardStep object
        /// </summary>
        /// <param name="wizardDirector"></param>
        public STSoundCalibrationRequiredWizardStep(SpeechMappingWizardDirector wizardDirector)
        {
            _WizardDirector = wizardDirector;
        }

        #region Implementation of ISpeechMappingWizardStep

        /// <summary>
        /// Shows this step
        /// </summary>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            Canceled = false;

            // SoundCalibration is always offered here. PatientCalibration never is, because sound
            // calibration must come first.
            ButtonIndicator indicator = ButtonIndicator.Next | ButtonIndicator.Close | ButtonIndicator.SoundCalibration;

            _WizardDirector.IManipulateWizardControls.ShowButtons(indicator);
            // The Next text is replaced while this step is shown; Hide puts a different text back.
            _WizardDirector.IManipulateWizardControls.SetButtonText(ButtonIndicator.Next, UITranslator.GetString(InspireStringKeys.SpeechMapSoundCalibrationRequiredNextButton));
            _WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = false;

            _WizardDirector.IManipulateWizardControls.InstructionsText = string.Empty;

            _WizardDirector.TopPanelLabel.Text = UITranslator.GetString(InspireStringKeys.SpeechMapSoundCalibrationRequired);
            // The label text is set before switching the top panel to Text, so the message shows
            // right away.
            _WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Text;

            // No live measurement runs until calibration has been done.
            _WizardDirector.StopRealTime();
        }

        /// <summary>
        /// Undoes Show
        /// </summary>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            // Hide restores Next to the sound-deficit-conflict text rather than a generic default.
            _WizardDirector.IManipulateWizardControls.SetButtonText(ButtonIndicator.Next, UITranslator.GetString(InspireStringKeys.SpeechMapSoundDeficitConflictNextButton));
        }

        /// <summary>
        /// Retry on the next step
        /// </summary>
        public void Retry()
        {

        }

        /// <summary>
        /// Other steps can request this step be cancel
        /// </summary>
        public void Cancel()
        {

        }

        /// <summary>
        /// The step id of this step
        /// </summary>
        public SpeechMappingWizardSteps StepId
        {
            get { return SpeechMappingWizardSteps.SurroundTownSoundCalibration; }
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
    }
}
