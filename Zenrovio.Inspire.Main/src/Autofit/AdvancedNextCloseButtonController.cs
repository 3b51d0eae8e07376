/*
 * Links the wizard panel's next, close and speech-mapping buttons to the controller's base-class
 * processing. The constructor shows the panel and subscribes one handler per button event, and
 * each handler forwards to the matching base Process method. The base class sends button state
 * back through the UpdateButtons and CloseIsDefault overrides, which write it onto the panel.
 */
using Zenrovio.Inspire.Main.Autofit.WPF;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class AdvancedNextCloseButtonController : NextCloseButtonController
    {
        //-------------------------------
        // The constructor hooks up an event handler to the buttons but never disconnects.
        //
        // Arguments:
        //     [in] AutofitWizardPanelButtons buttons
        //     [in] AutoPathStepManagerCollection stepMgrs
        //     [in] AutoPathWizardViewModel wizVM
        public AdvancedNextCloseButtonController(AutofitWizardPanelButtons buttons, AutoPathStepManagerCollection stepMgrs, AutoPathWizardViewModel wizVM)
            : base(buttons, stepMgrs, wizVM)
        {
            // The base constructor runs before this body, so the panel is shown only after base
            // initialisation has finished.
            _buttons.Visibility = Visibility.Visible;
            // These handlers are added to the panel's public delegate fields with +=, so any
            // handlers already in those fields still run.
            buttons.NextButtonClick += new EventHandler(NextButton_Click);
            buttons.CloseButtonClick += new EventHandler(CloseButton_Click);
            buttons.SpeechMappingButtonClick += new EventHandler(SpeechMappingButton_Click); 
        }

        //-------------------------------
        private void CloseButton_Click(object sender, EventArgs e)
        {
            ProcessCloseClick();
        }

        //-------------------------------
        private void NextButton_Click(object sender, EventArgs e)
        {
            ProcessNextClick();
        }

        private void SpeechMappingButton_Click(object sender, EventArgs e)
        {
            ProcessSpeechMappingClick();
        }

        

        //-------------------------------
        // Set button controls to match the arguments.
        protected override void UpdateButtons(bool nextButtonEnabled, string nextButtonText, bool closeButtonEnabled, string closeButtonText)
        {
            // A null caption leaves the current text in place, but both enabled flags are always
            // written. For example, UpdateButtons(false, null, true, "Finish") keeps the next
            // caption and disables next, then sets close to "Finish" and enables it.
            if (nextButtonText != null)
            {
                _buttons.NextButtonText = nextButtonText;
            }
            if (closeButtonText != null)
            {
                _buttons.CloseButtonText = closeButtonText;
            }

            _buttons.NextButtonEnabled = nextButtonEnabled;
            _buttons.CloseButtonEnabled = closeButtonEnabled;
        }

        /// <summary>
        /// Passing true makes close the Enter-key default and clears the default from next; passing
        /// false does the reverse.
        /// </summary>
        protected override void CloseIsDefault(bool setCloseToDefault)
        {
            _buttons.SetDefaultButton(setCloseToDefault);
        }
    }
}
