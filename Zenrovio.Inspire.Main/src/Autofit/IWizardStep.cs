/*
 * A wizard step run for one side; its events signal waiting, completion or renewed busyness, and
 * it reports the completed side and a GenericPair of string results.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.Autofit.WPF;
using System;

namespace Zenrovio.Inspire.Main.Autofit
{
    public interface IWizardStep
    {
        void Run(Side side);
        void Cancel();
        void Finish();

        event EventHandler WaitingForInput;
        event EventHandler<EventArgs> Completed;
        event EventHandler BecameBusyAgain;

        Side GetCompletedSide();
        GenericPair<string> GetResults();

        AutoPathStepViewModel StepViewModel { get; set; }
    }
}
