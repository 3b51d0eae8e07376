using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Defines the swap fit steps
    /// </summary>
    public interface ISwapFitStepsViewModel
    {
        /// <summary>
        /// A view model collection containing all of the steps for the given dialog
        /// </summary>
        ObservableCollection<WizardStep> SwapFitSteps { get; }

        /// <summary>
        /// A generic method for moving the current swap fit step to the next step
        /// </summary>
        void MoveCurrentStepToNext();

        /// <summary>
        /// A generic method for moving the current swap fit step to the previous step
        /// </summary>
        void MoveCurrentStepToPrevious();

        /// <summary>
        /// Marks the current step as complete without automatically incrementing 
        /// the index. This assumes that another function will move forward or back
        /// thus we need to mark the current step as complete now, and let the other
        /// process handle moving to the next step.
        /// </summary>
        void CompleteCurrentStepWithoutMoving();

        /// <summary>
        /// Adds a single step to the current SwapFitSteps ObservableCollection
        /// </summary>
        /// <param name="stepName"></param>
        void AddStep(string stepName);
    }

    /// <summary>
    /// Defines the allowable states for the wizard steps
    /// </summary>
    public enum WizardStepState
    {
        /// <summary>
        /// Incomplete has value 0, so a step with no state set counts as incomplete.
        /// CompleteCurrentStepWithoutMoving marks a step Complete but leaves the index where it is,
        /// so a later MoveCurrentStepToNext or MoveCurrentStepToPrevious call has to set the next
        /// CurrentStep.
        /// </summary>
        Incomplete,
        CurrentStep,
        Complete
    }
}
