/*
 * Final state; entering it finishes the controller's run, marked cancelled or not as the caller
 * passes.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public class CompleteWizardState : WizardStateBase
    {
        public CompleteWizardState(WizardController controller, bool cancelled) : base(controller)
        {
            controller.Finish(cancelled);
        }

        public override IWizardState NextClicked()
        {
            // Starting over clears the global undo stacks, and the new NotStarted state resets the
            // controller in its constructor.
            GlobalFittingData.Instance.UndoMgr.ClearStacks();
            return new NotStartedWizardState(controller);
        }

        public override IWizardState CloseClicked()
        {
            controller.Close();
            return this;
        }

        public override IWizardState LiveDisconnectedModeChanged(bool connected)
        {
            return this;
        }
    }
}
