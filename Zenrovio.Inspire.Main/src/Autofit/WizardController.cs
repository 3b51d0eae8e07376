/*
 * Drives an ordered list of wizard steps through a single enumerator and relays each stage of the
 * wizard to the registered listeners. Begin lets listeners veto the run, lets the
 * AutoPathWizardViewModel listener configure its options, and then starts the first step on a
 * later dispatcher turn. Each step's Completed event moves to the next step unless the wizard is
 * disconnected. Before each move, the old step's handlers are removed and its Finish is called.
 * Pause, Resume and SkipToEnd notify listeners at once but queue the step action on the
 * dispatcher. Progress is read from the enumerator: no enumerator means not started, and a null
 * Current means complete.
 */
using Zenrovio.Inspire.Main.Autofit.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;
using Autodata = Zenrovio.DataTracking.TrackData;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Holds two callbacks that are invoked only when Begin's queued action runs, so the side and
    /// the step list reflect the state at that moment.
    /// </summary>
    public class WizardParametersGetter
    {
        public WizardParametersGetter(SideGetter getSide, WizardStepGetter getWizardSteps)
        {
            GetSide = getSide;
            GetWizardSteps = getWizardSteps;
        }

        public readonly SideGetter GetSide;
        public readonly WizardStepGetter GetWizardSteps;

        public delegate Side SideGetter();
        public delegate List<IWizardStep> WizardStepGetter();
    }
    public class WizardController
    {
        public AutoPathWizardViewModel AutoPathWizardViewModel { get; }

        public WizardController(AutoPathWizardViewModel autoPathWizardViewModel, WizardParametersGetter parametersGetter)
        {
            this.AutoPathWizardViewModel = autoPathWizardViewModel;
            this.parametersGetter = parametersGetter;
        }

        /// <summary>
        /// Clears selection only on selectable steps that have not run yet, so steps that already
        /// ran stay selected.
        /// </summary>
        public void DeselectAll()
        {
            var unselectableSteps =
                AutoPathWizardViewModel.StepViewModels.Where(
                    step => step.IsSelectableStep && step.HasRun == false);

            foreach (var step in unselectableSteps)
                step.IsSelected = false;
        }

        public bool InProgress
        {
            get
            {
                return GetProgressStatus() == ProgressStatus.InProgress;
            }
        }

        public Side CompletedSide { get; private set; }

        public void AddWizardControllerListener(IWizardControllerListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Listeners are told before the state is cleared. Dropping the enumerator makes the
        /// progress status NotStarted again.
        /// </summary>
        public void Reset()
        {
            listeners.ForEach(listener => listener.WizardResetting());

            stepEnumerator = null;
            CompletedSide = Side.Undefined;
            hasRunRealEarMeasurementWizardStep = false;
        }

        /// <summary>
        /// The order is: listener veto, option configuration, the Begun notice, then the deferred
        /// start. The out flag reports only a listener veto, because an early close after
        /// configuration returns with canceled still false.
        /// </summary>
        public void Begin(out bool canceled)
        {
            canceled = NotifyBeginning();
            if (canceled)
            {
                return;
            }

            bool alreadyClosed = ConfigureDSL();
            if (alreadyClosed)
            {
                Close();
                return;
            }

            NotifyBegun();

            // BeginInvoke queues the work on the current thread's dispatcher, so Begin returns
            // before any step runs and before CurrentStep can be read.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                RunningSide = parametersGetter.GetSide();

                var wizardSteps = parametersGetter.GetWizardSteps();
                this.stepEnumerator = wizardSteps.GetEnumerator();
                // FindLast with an always-true predicate gives the last step, or null when the
                // list is empty.
                this.finalStep = wizardSteps.FindLast(a => true);

                // Positions the enumerator before the first element, so the MoveNext in
                // RunNextStep lands on the first step.
                stepEnumerator.Reset();
                RunNextStep();
            }));
        }

        private bool NotifyBeginning()
        {
            bool anyListenerCancelled = false;
            // All listeners share one ref flag and every listener is called, so a single veto is
            // enough to cancel.
            listeners.ForEach(listener => listener.WizardBeginning(ref anyListenerCancelled));
            return anyListenerCancelled;
        }

        private void NotifyBegun()
        {
            listeners.ForEach(listener => listener.WizardBegun());
        }

        private bool ConfigureDSL()
        {
            var isAlreadyClosed = false;
            // First throws if no listener is an AutoPathWizardViewModel, so one must be registered
            // before Begin.
            var autoPathWizardViewModel = listeners.OfType<AutoPathWizardViewModel>().First();
            autoPathWizardViewModel.ConfigureDSLv5Options(ref isAlreadyClosed);
            return isAlreadyClosed;
        }

        public void Pause(bool stopCompletely)
        {
            listeners.ForEach(listener => listener.WizardPausing(stopCompletely));
            // The Cancel delegate is bound to the step that is current when Pause is called, not
            // when the dispatcher runs it.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(this.CurrentStep.Cancel));
        }

        public void Resume()
        {
            listeners.ForEach(listener => listener.WizardResuming());
            // Resume calls the current step's Run again rather than advancing to the next step.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(RunCurrentStep));
        }

        public void SkipToEnd()
        {
            listeners.ForEach(listener => listener.WizardSkippingToEnd());
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(SkipToFinalStep));
        }

        /// <summary>
        /// CompletedSide is set only when the run was not cancelled, and the tracking call happens
        /// either way.
        /// </summary>
        public void Finish(bool cancelled)
        {
            listeners.ForEach(listener => listener.WizardFinishing(cancelled));
            if (!cancelled)
            {
                CompletedSide = RunningSide;
            }
            Autodata.WizardFinished("Auto Path");
        }

        public void Close()
        {
            listeners.ForEach(listener => listener.WizardClosing());
        }

        /// <summary>
        /// Listeners hear only real changes, and they receive the connected state, which is the
        /// inverse of the flag.
        /// </summary>
        internal void SetDisconnected(bool disconnectedNow)
        {
            if (disconnectedNow != disconnected)
            {
                disconnected = disconnectedNow;
                listeners.ForEach(listener => listener.LiveDisconnectedModeChanged(!disconnected,
                    GetProgressStatus()));
            }
        }

        private void BindToEvents(IWizardStep step)
        {
            step.Completed += currentStep_Completed;
            step.WaitingForInput += currentStep_WaitingForInput;
            step.BecameBusyAgain += currentStep_BecameBusyAgain;
        }

        private void UnbindFromEvents(IWizardStep step)
        {
            // Finish is called while the handlers are still attached, so events it raises still
            // reach this controller.
            step.Finish();
            step.Completed -= currentStep_Completed;
            step.WaitingForInput -= currentStep_WaitingForInput;
            step.BecameBusyAgain -= currentStep_BecameBusyAgain;
        }

        private void currentStep_BecameBusyAgain(object sender, EventArgs e)
        {
            listeners.ForEach(listener => listener.WizardStepBecameBusyAgain());
        }

        private void currentStep_WaitingForInput(object sender, EventArgs e)
        {
            listeners.ForEach(listener => listener.WizardWaitingForInput());
        }

        /// <summary>
        /// When disconnected, the completed step stays current with its handlers still bound.
        /// </summary>
        private void currentStep_Completed(object sender, EventArgs e)
        {
            // If disconnected, don't continue to next step, just stop.
            if (!disconnected)
            {
                RunNextStep();
            }
        }

        private void RunNextStep()
        {
            var oldStep = CurrentStep;
            if (oldStep != null)
            {
                UnbindFromEvents(oldStep);
            }

            // Moving past the last step leaves Current null, which GetProgressStatus reports as
            // Complete.
            bool hasMoreSteps = stepEnumerator.MoveNext();

            // Listeners always receive the old and new steps, and the new step is null when the
            // wizard has ended.
            this.listeners.ForEach(listener => listener.WizardStepChanging(new ChangeEventArgs<IWizardStep>(oldStep, this.CurrentStep)));

            if (hasMoreSteps)
            {
                BindToEvents(this.CurrentStep);
                RunCurrentStep();
            }
        }

        private void RunCurrentStep()
        {
            //track wizard steps
            var stepName = this.CurrentStep.GetType().Name;
            // The two real-ear step types are tracked only the first time either one runs. Every
            // other step is tracked on each run, including runs after a Resume.
            if (hasRunRealEarMeasurementWizardStep == false && (
                this.CurrentStep is AdvancedRealEarMeasurementWizardStep ||
                this.CurrentStep is RealEarMeasurementWizardStep))
            {
                //tracking run REM Step once before it started
                Autodata.AutoPathStep(stepName);
                hasRunRealEarMeasurementWizardStep = true;
            }
            else if (!(this.CurrentStep is AdvancedRealEarMeasurementWizardStep || this.CurrentStep is RealEarMeasurementWizardStep))
            {
                //tracking running any other Steps that are not REM Step
                Autodata.AutoPathStep(stepName);

            }
            this.CurrentStep.Run(RunningSide);
        }

        /// <summary>
        /// The loop compares by reference with the final step recorded in Begin, and the final step
        /// is reached with RunningSide set to Undefined.
        /// </summary>
        private void SkipToFinalStep()
        {
            // The final step runs with Side.Undefined.
            RunningSide = Side.Undefined;
            UnbindFromEvents(CurrentStep);

            while (stepEnumerator.Current != finalStep)
            {
                this.stepEnumerator.MoveNext();
            }

            RunNextStep();
        }

        /// <summary>
        /// For example, after Begin's queued action runs, Current is the first step, so the status
        /// is InProgress.
        /// </summary>
        private ProgressStatus GetProgressStatus()
        {
            if (stepEnumerator == null)
            {
                return ProgressStatus.NotStarted;
            }

            if (stepEnumerator.Current == null)
            {
                return ProgressStatus.Complete;
            }

            return ProgressStatus.InProgress;
        }

        /// <summary>
        /// Reads through to the enumerator, so it is only usable after Begin's queued action has
        /// created it.
        /// </summary>
        IWizardStep CurrentStep
        {
            get
            {
                return stepEnumerator.Current;
            }
        }

        /// <summary>
        /// Set from the side callback in Begin and passed unchanged to each step's Run.
        /// </summary>
        Side RunningSide { get; set; }

        private readonly WizardParametersGetter parametersGetter;

        private readonly List<IWizardControllerListener> listeners = new List<IWizardControllerListener>();
        /// <summary>
        /// Becomes true through SetDisconnected and blocks automatic moves to the next step.
        /// </summary>
        private bool disconnected = false;

        private IEnumerator<IWizardStep> stepEnumerator = null;
        private IWizardStep finalStep = null;
        /// <summary>
        /// Cleared by Reset, so real-ear tracking happens once per wizard run.
        /// </summary>
        private bool hasRunRealEarMeasurementWizardStep;
    }

    /// <summary>
    /// Carries the previous and new values of a change, and either may be the type's default.
    /// </summary>
    public class ChangeEventArgs<T> : EventArgs
    {
        public readonly T old;
        public readonly T current;

        public ChangeEventArgs(T old, T current)
        {
            this.old = old;
            this.current = current;
        }
    }
}
