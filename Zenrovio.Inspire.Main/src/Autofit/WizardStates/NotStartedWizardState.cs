/*
 * Idle state. Creating it resets the controller, Next begins a run and moves to Busy, and Close
 * closes the wizard.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class NotStartedWizardState : WizardStateBase
    {
        public NotStartedWizardState(WizardController controller) : base(controller)
        {
            controller.Reset();
        }

        public override IWizardState NextClicked()
        {
            bool resumingAfterDisconnect;
            controller.Begin(out resumingAfterDisconnect);
            return new BusyWizardState(controller);
        }

        public override IWizardState CloseClicked()
        {
            controller.Close();
            return this;
        }

        /// <summary>
        /// Connection changes are ignored before a run starts, so this state never moves to
        /// InstrumentDisconnected.
        /// </summary>
        public override IWizardState LiveDisconnectedModeChanged(bool connected)
        {
            return this;
        }
    }
}
