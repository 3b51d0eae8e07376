/*
 * Base of the AutoPath state machine: each event method returns the next state, and all states
 * share one WizardController. Next, Close, input wait and completion throw
 * InvalidOperationException unless overridden, so a state allows only the transitions it declares.
 */
using System;

namespace Zenrovio.Inspire.Main.Autofit.WizardStates
{
    public abstract class WizardStateBase : IWizardState
    {
        protected readonly WizardController controller;

        public WizardStateBase(WizardController controller)
        {
            this.controller = controller;
        }

        public virtual IWizardState NextClicked()
        {
            throw new InvalidOperationException("Invalid State Transition");
        }

        public virtual IWizardState CloseClicked()
        {
            throw new InvalidOperationException("Invalid State Transition");
        }

        public virtual IWizardState WizardWaitingForInput()
        {
            throw new InvalidOperationException("Invalid State Transition");
        }

        public virtual IWizardState WizardComplete()
        {
            throw new InvalidOperationException("Invalid State Transition");
        }

        /// <summary>
        /// Any state that does not override this returns to Busy when a step becomes busy again.
        /// </summary>
        public virtual IWizardState StepBecameBusyAgain()
        {
            return new BusyWizardState(controller);
        }

        /// <summary>
        /// By default any connection change leads to InstrumentDisconnected, and the connected
        /// value is not read.
        /// </summary>
        public virtual IWizardState LiveDisconnectedModeChanged(bool connected)
        {
            return new InstrumentDisconnectedWizardState(controller);
        }
    }
}
