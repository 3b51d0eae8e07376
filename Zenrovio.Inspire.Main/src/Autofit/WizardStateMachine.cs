/*
 * Tracks wizard progress as a chain of state objects: wizard listener callbacks and the next/close
 * button events are passed to the current IWizardState, and the state it returns replaces it. No
 * state exists until Initialize sets a NotStartedWizardState, and each forwarding call checks for
 * null, so events that arrive earlier are dropped. Only step changes, waiting for input,
 * busy-again steps, live/disconnected changes and the two button clicks drive transitions; the
 * other callbacks do nothing.
 */
using System;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class WizardStateMachine : IWizardControllerListener
    {
        private IWizardState currentState;

        public WizardStateMachine(NextCloseButtonController nextCloseController)
        {
            nextCloseController.NextClicked += nextCloseController_NextClicked;
            nextCloseController.CloseClicked += nextCloseController_CloseClicked;
        }

        public void Initialize(WizardController controller)
        {
            currentState = new WizardStates.NotStartedWizardState(controller);
        }

        public bool InProgress
        {
            // Before Initialize the state is null, which is not a NotStartedWizardState, so this
            // reports true.
            get { return !(currentState is WizardStates.NotStartedWizardState); }
        }

        public void WizardResetting()
        { }

        public void WizardBeginning(ref bool cancel)
        { }

        public void WizardBegun()
        { }

        public void WizardStepChanging(ChangeEventArgs<IWizardStep> e)
        {
            // A change whose new current step is null is handed to the state as wizard completion.
            if (e.current == null && currentState != null)
                currentState = currentState.WizardComplete();
        }

        public void WizardWaitingForInput()
        {
            if (currentState != null)
                currentState = currentState.WizardWaitingForInput();
        }

        public void WizardResuming()
        {}

        public void WizardStepBecameBusyAgain()
        {
            if (currentState != null)
                currentState = currentState.StepBecameBusyAgain();
        }

        public void WizardSkippingToEnd()
        {}

        public void WizardPausing(bool stoppingCompletely)
        { }

        public void WizardClosing()
        { }

        public void WizardFinishing(bool cancelled)
        { }

        public void LiveDisconnectedModeChanged(bool connected, ProgressStatus progress)
        {
            if (currentState != null)
                currentState = currentState.LiveDisconnectedModeChanged(connected);
        }

        private void nextCloseController_NextClicked(object sender, EventArgs e)
        {
            if (currentState != null)
                currentState = currentState.NextClicked();
        }

        private void nextCloseController_CloseClicked(object sender, EventArgs e)
        {
            if (currentState != null)
                currentState = currentState.CloseClicked();
        }
    }
}
