/*
 * Callbacks a listener receives across a wizard's life: reset, begin, step changes, waiting,
 * pause, resume, finish and close. WizardBeginning passes cancel by reference, so a listener can
 * set it.
 */
namespace Zenrovio.Inspire.Main.Autofit
{
    public interface IWizardControllerListener
    {
        void WizardResetting();
        void WizardBeginning(ref bool cancel);
        void WizardBegun();
        void WizardStepChanging(ChangeEventArgs<IWizardStep> args);
        void WizardWaitingForInput();
        void WizardPausing(bool stoppingCompletely);
        void WizardResuming();
        void WizardStepBecameBusyAgain();
        void WizardSkippingToEnd();
        void WizardFinishing(bool cancelled);
        void WizardClosing();
        void LiveDisconnectedModeChanged(bool connected, ProgressStatus progress);
    }
}
