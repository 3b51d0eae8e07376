/*
 * State while a step waits for user input. Next resumes into Busy, Close skips to the end, and
 * completion from here counts as cancelled.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class WaitingWizardState : WizardStateBase
    {
        public WaitingWizardState(WizardController controller)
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

        /// <summary>
        /// A repeated input-wait event keeps this state instead of throwing.
        /// </summary>
        public override IWizardState WizardWaitingForInput()
        {
            return this;
        }
    }
}
