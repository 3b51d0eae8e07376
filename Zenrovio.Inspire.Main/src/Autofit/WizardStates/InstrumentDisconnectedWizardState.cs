/*
 * Entered on a live connection mode change from any state except not-started and complete. It
 * decides what Close and the next connection change do, based on whether a run is in progress.
 */
namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class InstrumentDisconnectedWizardState : WizardStateBase
    {
        public InstrumentDisconnectedWizardState(WizardController controller)
            : base(controller)
        {

        }

        public override IWizardState CloseClicked()
        {
            if (controller.InProgress)
            {
                controller.SkipToEnd();
            }
            else
            {
                controller.Close();
            }

            return this;
        }

        public override IWizardState WizardComplete()
        {
            return new CompleteWizardState(controller, true);
        }

        /// <summary>
        /// The connected flag is not read: any further change goes to Waiting during a run and
        /// otherwise to NotStarted, which resets the controller.
        /// </summary>
        public override IWizardState LiveDisconnectedModeChanged(bool connected)
        {
            if (controller.InProgress)
            {
                return new WaitingWizardState(controller);
            }

            return new NotStartedWizardState(controller);
        }
    }
}
