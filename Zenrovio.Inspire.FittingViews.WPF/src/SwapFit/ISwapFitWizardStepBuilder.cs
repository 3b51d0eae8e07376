/*
 * Describes a builder that creates the swap fit wizard pages and the step list from the wizard
 * data.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    public interface ISwapFitWizardStepBuilder
    {
        ObservableCollection<ISwapFitWizardViewModel> WizardSteps { get; }
        ISwapFitStepsViewModel StepsViewModel { get; }
        Framework.FittingLogicCore.FeatureCommandParameters.SwapFitWizardData WizardData { get; }

        /// <summary>
        /// Takes a progress callback, given an int and a side, and the command that moves the
        /// wizard forward.
        /// </summary>
        void BuildSteps(Action<int, Side> updateProgress, ICommand nextCommand);
    }
}
