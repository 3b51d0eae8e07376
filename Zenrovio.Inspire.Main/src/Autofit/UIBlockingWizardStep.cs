/*
 * Runs a step's work synchronously on the calling thread. Application.DoEvents pumps pending
 * messages before and after the work, so a Cancel clicked in between sets the flag and stops
 * Completed from being raised. Cancel clears the results and reports WaitingForInput, and the next
 * Run resets the flag.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.Autofit
{
    public abstract class UIBlockingWizardStep : WizardStepBase
    {
        public UIBlockingWizardStep(InspireFittingController controller)
            : base(controller)
        {
        }

        public override void Run(Side side)
        {
            this.cancelled = false;

            Application.DoEvents();
            if (cancelled) return;

            PerformWork(side);

            Application.DoEvents();
            if (cancelled) return;

            OnCompleted(new EventArgs());
        }

        protected abstract void PerformWork(Side side);

        public override void Cancel()
        {
            this.cancelled = true;

            ClearResults();
            OnWaitingForInput(new EventArgs());
        }

        private bool cancelled;
    }
}
