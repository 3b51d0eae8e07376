using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Access to speech mapping wizard controls
    /// </summary>
    public interface IManipulateSpeechMappingWizardControls
    {
        /// <summary>
        /// Show the buttons passed in.  
        /// Setting a bit takes precedence over clearing it.
        /// </summary>
        /// <param name="buttonIndicator">The button indicator.</param>
        void ShowButtons(ButtonIndicator buttonIndicator);

        /// <summary>
        /// Enable the buttons passed in.  Setting a bit takes precedence over clearing it.
        /// Setting a bit means "I want this enabled"
        /// </summary>
        /// <param name="buttonIndicator">The button indicator.</param>
        void EnableButtons(ButtonIndicator buttonIndicator);

        /// <summary>
        /// Set the text for the buttons indicated
        /// </summary>
        /// <param name="buttonIndicator">The button indicator.</param>
        /// <param name="text">The text.</param>
        void SetButtonText(ButtonIndicator buttonIndicator, string text);

        /// <summary>
        /// Event raised when the Close button is clicked.
        /// </summary>
        event EventHandler CloseButtonClick;

        /// <summary>
        /// Event raised when the Next button is clicked.
        /// </summary>
        event EventHandler NextButtonClick;

        /// <summary>
        /// Event raised when the Retry button is clicked.
        /// </summary>
        event EventHandler RetryButtonClick;

        /// <summary>
        /// Event raised when the Cancel button is clicked.
        /// </summary>
        event EventHandler CancelButtonClick;

        /// <summary>
        /// Event raised when the Recapture button is clicked.
        /// </summary>
        event EventHandler RecaptureButtonClick;

        /// <summary>
        /// Event raised when the SoundCalibration button is clicked. GC only
        /// </summary>
        event EventHandler SoundCalibrationButtonClick;

        /// <summary>
        /// Event raised when the PatientCalibration button is clicked.
        /// </summary>
        event EventHandler PatientCalibrationButtonClick;

        /// <summary>
        /// Moves to the next step of the wizard.
        /// </summary>
        void MoveNext();

        /// <summary>
        /// Moves to the previous step of the wizard.
        /// </summary>
        void MovePrevious();

        /// <summary>
        /// Input gauge panel visibility indicator
        /// </summary>
        bool InputGaugePanelVisible { get; set; }

        /// <summary>
        /// The text of the Instructions
        /// </summary>
        string InstructionsText { get; set; }

        /// <summary>
        /// Sets the control in the lower left panel.
        /// </summary>
        /// <param name="control">The control.</param>
        void SetLowerLeftPanelContents(Control control);

        /// <summary>
        /// Sets the control in the top panel.
        /// </summary>
        /// <param name="control">The control.</param>
        void SetTopPanelContents(Control control);

        /// <summary>
        /// Sets the control in the middle panel.
        /// </summary>
        /// <param name="control">The control.</param>
        void SetMiddlePanelContents(Control control);

        /// <summary>
        /// Used by remote programmer to display first screen of speech mapping immediately.
        /// </summary>
        FittingViewType UserSpecifiedLandingView { get; set; }
    }
}
