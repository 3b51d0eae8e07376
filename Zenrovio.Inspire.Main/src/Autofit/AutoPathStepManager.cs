using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using System;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Class that manages the creation of step controllers and gui items
    /// </summary>
    public class AutoPathStepManager
    {
        /// <summary>
        /// Delegate to be used for determining if the action is supported
        /// </summary>
        /// <param name="fitting">The fitting that we want to check if it supports an AutopathStep</param>
        /// <param name="pediatricGroup"></param>
        /// <param name="isPreFitting"></param>
        /// <returns>True, if the fitting supports the action that we are checking for</returns>
        public delegate bool StepIsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting);        

        /// <summary>
        /// Steps are created fresh on every CreateWizardStep call, but the view model is made once
        /// and reused.
        /// </summary>
        Func<InspireFittingController, IWizardStep> _stepCreator;
        Func<AutoPathStepManager, WPF.AutoPathWizardViewModel, WPF.AutoPathStepViewModel> _stepViewModelCreator;
        StepIsSupported _stepIsSupported;
        readonly bool _isPreFitting;
        readonly string[] _descriptionText;

        public string Label { get; private set; }

        /// <summary>
        /// Never changed here, so the UnsupportedWizardStep branch below cannot run from this
        /// class.
        /// </summary>
        bool supportedByState = true; // this is used for handling the User State. (Not currently implemented)
        WPF.AutoPathStepViewModel _autoPathStepViewModel;

        public AutoPathStepManager(Func<InspireFittingController, IWizardStep> stepCreator, Func<AutoPathStepManager, WPF.AutoPathWizardViewModel, WPF.AutoPathStepViewModel> stepViewModelCreator, StepIsSupported stepIsSupported,
            string label, bool isPreFitting, params string[] descriptionText)
        {
            _stepCreator = stepCreator;
            _stepViewModelCreator = stepViewModelCreator;
            _stepIsSupported = stepIsSupported;
            Label = label;
            _descriptionText = descriptionText;
            _isPreFitting = isPreFitting;
        }

        public bool IsStepSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            return _stepIsSupported(fitting, pediatricGroup, isPreFitting);
        }

        public string[] DescriptionText
        {
            get { return _descriptionText; }
        }

        public WPF.AutoPathStepViewModel GetStepViewModel(WPF.AutoPathWizardViewModel apWizardVM)
        {
            // Created on first request and cached; later calls ignore apWizardVM.
            return _autoPathStepViewModel ?? (_autoPathStepViewModel = _stepViewModelCreator(this, apWizardVM));
        }

        /// <summary>
        /// Creates the Step depending on the supported side
        /// </summary>
        /// <param name="fittingController"></param>
        /// <returns></returns>
        public IWizardStep CreateWizardStep(InspireFittingController fittingController)
        {
            if (supportedByState)
            {
                var step = _stepCreator(fittingController);
                // Before GetStepViewModel is called the view model is null, and the step receives
                // null.
                if (_autoPathStepViewModel != null)
                {
                    _autoPathStepViewModel.SetWizardStep(step);
                }
                step.StepViewModel = _autoPathStepViewModel;
                return step;
            }
            else
            {   // just plug in a stub that'll just skip itself when its turn comes up
                // Placeholder step that skips itself when its turn comes.
                return new UnsupportedWizardStep(fittingController);
            }
        }
    }
}
