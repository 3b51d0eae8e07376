using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// what step of the speech mapping wizard it is
    /// </summary>
    public enum SpeechMappingWizardSteps
    {
        /// <summary>
        /// Sound Calibration
        /// </summary>
        SurroundTownSoundCalibration = 0,

        /// <summary>
        /// Welcome
        /// </summary>
        Welcome,

        /// <summary>
        /// Patient Calibration
        /// </summary>
        PatientCalibration,

        /// <summary>
        /// Pre-speech capture
        /// </summary>
        PreSpeechCapture,

        /// <summary>
        /// Speech Capture/PreDiscovery
        /// </summary>
        SpeechCapture,

        /// <summary>
        /// Final
        /// </summary>
        Final
    }

    /// <summary>
    /// interface that provides the needs any step in the speech mapping wizard requires.
    /// Primarily the canceled property and Hide/Show/Cancel functions
    /// </summary>
    public interface ISpeechMappingWizardStep
    {
        /// <summary>
        /// Shows the specified old step.
        /// </summary>
        /// <param name="oldStep">The old step.</param>
        void Show(ISpeechMappingWizardStep oldStep);

        /// <summary>
        /// Hides the specified new step.
        /// </summary>
        /// <param name="newStep">The new step.</param>
        void Hide(ISpeechMappingWizardStep newStep);

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets the step id.
        /// </summary>
        /// <value>
        /// The step id.
        /// </value>
        SpeechMappingWizardSteps StepId { get;  }

        /// <summary>
        /// Gets a value indicating whether this instance is canceled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is canceled; otherwise, <c>false</c>.
        /// </value>
        bool Canceled { get; }
    }
}
