/*
 * Follows Next in Busy and waits for the controller to reach an input wait or finish; clicks here
 * throw, as WizardStateBase defines.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class PausingWizardState : WizardStateBase
    {
        public PausingWizardState(WizardController controller)
            : base(controller)
        {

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
