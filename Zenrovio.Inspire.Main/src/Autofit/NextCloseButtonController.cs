using System;
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Listens to wizard lifecycle events and maps each one to Next/Close enabled states and
    /// labels; derived classes apply them through UpdateButtons and CloseIsDefault.
    /// </summary>
    public class NextCloseButtonController : IWizardControllerListener
    {
        /// <summary>
        /// Triggered when 'next' button clicked in either the Click or NextStep controller
        /// </summary>
        public event EventHandler NextClicked;

        /// <summary>
        /// Triggered when 'close' button clicked in either the Click or NextStep controller
        /// </summary>
        public event EventHandler CloseClicked;
        public event EventHandler SpeechMappingClicked;

        protected readonly AutofitWizardPanelButtons _buttons;
        protected readonly AutoPathStepManagerCollection _stepMgrs;

        public NextCloseButtonController(AutofitWizardPanelButtons buttons, AutoPathStepManagerCollection stepMgrs,
            WPF.AutoPathWizardViewModel wizVM)
        {
            _buttons = buttons;
            // The buttons start hidden; this class never makes them visible again, so that is left
            // to other code.
            _buttons.Visibility = Visibility.Hidden;
            _stepMgrs = stepMgrs;
            _wizardViewModel = wizVM;
        }

        /// <summary>
        /// Used by other classes to trigger an update of button enabling
        /// </summary>
        public void UpdateButtonStates()
        {
            _buttons.NextButtonEnabled = DetermineNextButtonEnabledStatus();
        }

        /// <summary>
        /// Runs once per subscription: it unsubscribes itself first, so a later change of the
        /// initial-read flag cannot fire a second Next click.
        /// </summary>
        private void CommunicationsMgr_InitialReadCompleteChanged(Hia.Audiology.Side side)
        {
            State.FittingDataManager.CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged -= CommunicationsMgr_InitialReadCompleteChanged;
            // Retries the whole Next path, so if Autofit is still not ready the handler is simply
            // attached again.
            ProcessNextClick();
        }

        /// <summary>
        /// Performs the user assigned action when the close button is clicked in either the middle or right panel.
        /// </summary>
        protected void ProcessCloseClick()
        {
            // notify subscribers
            if (CloseClicked != null)
                CloseClicked.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Performs the user assigned action when the next button is clicked in either the middle or right panel.
        /// If AutoFit Manager is not ready, kicks off speech measurement to trigger objective read
        /// </summary>
        protected void ProcessNextClick()
        {
            // Subscribers to NextClicked only hear about a click once Autofit is ready for the
            // current side.
            if (State.FittingDataManager.AutofitManager.AutofitReady(State.CurrentSide))
            {
                // notify subscribers
                if (NextClicked != null)
                    NextClicked.Invoke(this, new EventArgs());
            }
            else
            {
                // Next and Close are disabled while waiting, with the speech measurement text on
                // Next; nothing here restores them, so the following lifecycle event or
                // UpdateButtonStates must.
                UpdateButtons(false, UITranslator.GetString(InspireStringKeys.INS_SpeechMeasurement_UI_TXT_Year1640963), false, null);

                // Removing before adding keeps at most one subscription when Next is clicked
                // several times before the read completes.
                State.FittingDataManager.CommServices
                    .GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged
                    -= CommunicationsMgr_InitialReadCompleteChanged;
                State.FittingDataManager.CommServices
                    .GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged
                    += CommunicationsMgr_InitialReadCompleteChanged;
            }
        }

        /// <summary>
        /// Performs the user assigned action when the Speech Mapping button is clicked in either the middle or right panel.
        /// If AutoFit Manager is not ready, does nothing
        /// </summary>
        protected void ProcessSpeechMappingClick()
        {
            // Unlike Next, no retry is set up here: a click while Autofit is not ready is dropped.
            if (State.FittingDataManager.AutofitManager.AutofitReady(State.CurrentSide))
            {
                if (SpeechMappingClicked != null)
                    SpeechMappingClicked.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read fresh on each access, so every call can see a different bound fitting; none of it
        /// is cached.
        /// </summary>
        protected FittingModel State
        {
            get
            {
                // translate because we may be looking at a Preview
                // this isn't the case with AnyFit at this time, but could be in the future
                return CurrentViewManager.Instance.BoundFittingState;
            }
        }

        //used by derived classes in Wizard implementation
        protected virtual void UpdateButtons(bool nextButtonEnabled, string nextButtonText, bool closeButtonEnabled, string closeButtonText)
        { }

        protected virtual void CloseIsDefault(bool setCloseToDefault)
        { }

        /// <summary>
        /// Determines what the expected enabled status of the next button should be
        /// </summary>
        /// <returns>whether the 'next' button should be enabled or not</returns>
        protected bool DetermineNextButtonEnabledStatus()
        {
            // Each null check guards the next member access; a missing step collection or fitting
            // data gives false instead of throwing. At least one toggle button must also be
            // active.
            return _stepMgrs != null && State != null && State.FittingDataManager != null && State.FittingDataManager.AutofitManager != null
                && State.FittingDataManager.AutofitManager.AutofitCanBeRun(State.CurrentSide) 
                && _wizardViewModel.AnyToggleButtonActive;
        }

        /// <summary>
        /// Back to the idle layout: Next reads Start and follows the usual enabled rules, Close
        /// reads Cancel, and the normal button order comes back.
        /// </summary>
        public void WizardResetting()
        {
            InspireStringKeys nextButtonLabel = InspireStringKeys.INS_Things_CMD_Start1640940;
            UpdateButtons(DetermineNextButtonEnabledStatus(),
                            UITranslator.GetString(nextButtonLabel),
                            true,
                            UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Cancel1640939));
            CloseIsDefault(false);
            _buttons.InvertCloseAndNext = false;
        }

        public void WizardBeginning(ref bool cancel)
        {
        }

        public void WizardBegun()
        {
            UpdateButtons(true,
                            UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Next1640936),
                            true,
                            UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Close1640937));
        }

        public void WizardStepChanging(ChangeEventArgs<IWizardStep> args)
        {
        }

        /// <summary>
        /// Only the Next label changes depending on wizardPausing: Resume after a pause, Finish
        /// otherwise.
        /// </summary>
        public void WizardWaitingForInput()
        {
            UpdateButtons(true,
                            wizardPausing
                                ? UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Resume1640941)
                                : UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Finish1640944),
                            true, null);

            // clear flag
            wizardPausing = false;
        }

        public void WizardPausing(bool stoppingCompletely)
        {
            // With a complete stop, Close turns into Retry and Next keeps its label. With a
            // partial stop, Next turns into Skip. Both buttons are disabled in either case.
            if (stoppingCompletely)
            // we'll have to restart everything from the beginning
            {
                UpdateButtons(false,
                              null,
                              false,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Retry1640943));
            }
            else
            // we can skip to the next step
            {
                UpdateButtons(false,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Skip1640942),
                              false, null);
            }

            // Read and cleared by WizardWaitingForInput.
            wizardPausing = true;
        }

        public void WizardResuming()
        {
            UpdateButtons(true,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Next1640936),
                              true,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Close1640937));
        }

        public void WizardStepBecameBusyAgain()
        {
            UpdateButtons(true,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Next1640936),
                              true,
                              UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Close1640937));
        }

        public void WizardSkippingToEnd()
        {
        }

        public void WizardFinishing(bool cancelled)
        {
            UpdateButtons(true,
                            UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Cancel1640939),
                            true,
                            UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Done1640938));
            CloseIsDefault(false);
            // Goes with the Cancel/Done labels above; WizardResetting puts the normal order back.
            _buttons.InvertCloseAndNext = true; 
        }

        public void WizardClosing()
        {
        }

        public void LiveDisconnectedModeChanged(bool connected, ProgressStatus progress)
        {
            // With ProgressStatus.Complete the buttons are left as they are. Next is enabled only
            // while connected, and Close stays enabled.
            switch (progress)
            {
                case ProgressStatus.NotStarted:
                    UpdateButtons(connected, null, true, null);
                    break;
                case ProgressStatus.InProgress:
                    UpdateButtons(connected,
                                  UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Resume1640941),
                                  true,
                                  UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Close1640937));
                    break;
                case ProgressStatus.Complete:
                    break;
            }
        }

        private bool wizardPausing;
        private WPF.AutoPathWizardViewModel _wizardViewModel;
    }
}
