/*
 * Paused state: Next resumes into Busy. Close asks the controller to skip to the end and stays
 * here until completion, which is then reported as cancelled.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class PausedWizardState : WizardStateBase
    {
        public PausedWizardState(WizardController controller)
            : base(controller)
        {

        }

        public override IWizardState NextClicked()
        {
            controller.Resume();
            return new BusyWizardState(controller);
        }

        public override IWizardState CloseClicked()
        {
            controller.SkipToEnd();
            return this;
        }

        public override IWizardState WizardComplete()
        {
            return new CompleteWizardState(controller, true);
        }
    }
}
