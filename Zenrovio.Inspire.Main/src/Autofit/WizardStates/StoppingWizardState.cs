/*
 * Entered after Close during a run, and waits for the controller to stop.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class StoppingWizardState : WizardStateBase
    {
        /// <summary>
        /// Set once an input wait forced a skip to the end; a run that completes before any input
        /// wait is reported as not cancelled.
        /// </summary>
        private bool skippedToEnd;

        public StoppingWizardState(WizardController controller)
            : base(controller)
        {

        }

        public override IWizardState WizardWaitingForInput()
        {
            controller.SkipToEnd();
            skippedToEnd = true;
            return this;
        }

        public override IWizardState WizardComplete()
        {
            return new CompleteWizardState(controller, skippedToEnd);
        }
    }
}
