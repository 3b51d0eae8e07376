/*
 * Wizard state in which every event method returns an IWizardState, the state that handling that
 * event leads to.
 */
namespace Zenrovio.Inspire.Main.Autofit
{
    public interface IWizardState
    {
        IWizardState NextClicked();
        IWizardState CloseClicked();
        IWizardState WizardWaitingForInput();
        IWizardState WizardComplete();
        IWizardState StepBecameBusyAgain();
        IWizardState LiveDisconnectedModeChanged(bool connected);
    }
}
