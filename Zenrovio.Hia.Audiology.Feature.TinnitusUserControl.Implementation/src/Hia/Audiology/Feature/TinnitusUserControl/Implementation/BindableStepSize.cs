using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// The step size setting of a level controller as a view binds to it: the options, the selected one and
    /// whether the setting is enabled. Selecting an option runs the setter the controller attached to it.
    /// </summary>
    internal class BindableStepSize : PropertyChangedHelper, IBindableTinnitusStepSize
    {
        private readonly TinnitusLevelController _controller;

        public BindableStepSize(TinnitusLevelController controller)
        {
            _controller = controller;
            // The controller raises its option and selection names whenever the provider changes;
            // the enabled state changes only together with the option list.
            _controller.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(StepSizeOptions))
                {
                    RaisePropertyChanged(() => StepSizeEnabled);
                    RaisePropertyChanged(() => StepSizeOptions);
                }
                else if (e.PropertyName == nameof(SelectedStepSizeOption))
                {
                    RaisePropertyChanged(() => SelectedStepSizeOption);
                }
            };
        }

        public bool StepSizeEnabled => _controller.IsLevelControlStepSizeEnabled;

        public IEnumerable<AudiologyAdjustmentOption> StepSizeOptions => _controller.StepSizeOptions;

        public AudiologyAdjustmentOption SelectedStepSizeOption
        {
            get => _controller.SelectedStepSizeOption;
            // An option without an action (e.g. the default value) selects nothing.
            set => value.SelectionAction?.Invoke();
        }
    }
}
