/*
 * State while AutoPath steps run. Next asks the controller to pause, Close asks it to pause and
 * then stop, and controller events move to waiting or complete.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    internal class BusyWizardState : WizardStateBase
    {
        public BusyWizardState(WizardController controller)
            : base(controller)
        {

        }

        public override IWizardState NextClicked()
        {
            // The returned state decides what a later input wait does: Pausing moves to Waiting,
            // while Stopping skips to the end.
            controller.Pause(false);
            return new PausingWizardState(controller);
        }

        public override IWizardState CloseClicked()
        {
            controller.Pause(true);
            return new StoppingWizardState(controller);
        }

        public override IWizardState WizardWaitingForInput()
        {
            return new WaitingWizardState(controller);
        }

        public override IWizardState WizardComplete()
        {
            return new CompleteWizardState(controller, false);
        }
    }
}
