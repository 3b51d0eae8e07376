/*
 * Tracks the ordered swap-fit wizard steps and which one is current, through each step's
 * Completion state: Incomplete, CurrentStep or Complete. Steps start Incomplete, and none is
 * current until MoveCurrentStepToNext first runs. Moving forward completes the current step and
 * promotes the first incomplete one. Moving back reopens the current step and promotes the last
 * completed one, or else the first step.
 */
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
	[Export(typeof(ISwapFitStepsViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SwapFitStepsViewModel : PropertyChangedViewModel, ISwapFitStepsViewModel
	{
		public ObservableCollection<WizardStep> SwapFitSteps { get; private set; }

		[ImportingConstructor]
		public SwapFitStepsViewModel()
		{
			SwapFitSteps = new ObservableCollection<WizardStep>();
		}

		public void AddStep(string stepName)
		{
			SwapFitSteps.Add(new WizardStep{Name = stepName});
		}

		/// <summary>
		/// Leaves no step current, so a following MoveCurrentStepToNext only promotes the first
		/// incomplete step.
		/// </summary>
		public void CompleteCurrentStepWithoutMoving()
		{
			var currentStep = GetCurrentWizardStep();
			if (currentStep != null)
			{
				currentStep.Completion = WizardStepState.Complete;
			}
		}

		public void MoveCurrentStepToNext()
		{
			var currentStep = GetCurrentWizardStep();
			if (currentStep != null)
			{
				currentStep.Completion = WizardStepState.Complete;
			}

			// With steps A, B, C and A current, A becomes Complete and B current; once all steps
			// are complete, no step is current.
			var newCurrentStep = SwapFitSteps.FirstOrDefault(step => step.Completion == WizardStepState.Incomplete);
			if (newCurrentStep != null)
			{ 
				newCurrentStep.Completion = WizardStepState.CurrentStep;
			}
		}

		public void MoveCurrentStepToPrevious()
		{
			var currentStep = GetCurrentWizardStep();

			if (currentStep != null)
			{
				currentStep.Completion = WizardStepState.Incomplete;
			}
			
			// With A complete and B current, B goes back to Incomplete and A becomes current
			// again.
			var newCurrentStep = SwapFitSteps.LastOrDefault(step => step.Completion == WizardStepState.Complete);

			if (newCurrentStep != null)
			{
				newCurrentStep.Completion = WizardStepState.CurrentStep;
			}
			else
			{
				// Reached when no step is complete; First throws if no steps were ever added.
				MoveCurrentStepToBeginning();
			}
		}

		private WizardStep GetCurrentWizardStep()
		{
			return SwapFitSteps.FirstOrDefault(step => step.Completion == WizardStepState.CurrentStep);
		}

		private void MoveCurrentStepToBeginning()
		{
			SwapFitSteps.First().Completion = WizardStepState.CurrentStep;
		}
	}

	public class WizardStep : PropertyChangedViewModel
	{
		private string _Name;
		private WizardStepState _completion;

		public WizardStep()
		{
			Completion = WizardStepState.Incomplete;
		}

		public string Name
		{
			get => _Name;
			set
			{
				_Name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		public WizardStepState Completion
		{
			get => _completion;
			set
			{
				_completion = value;
				RaisePropertyChanged(()=>Completion);
			}
		}

	}
}
