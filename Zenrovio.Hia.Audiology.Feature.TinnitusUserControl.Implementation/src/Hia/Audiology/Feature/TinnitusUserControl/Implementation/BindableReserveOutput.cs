using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// The reserve output setting of a level controller as a view binds to it: the options, the selected one and
    /// whether the setting is enabled. Selecting an option runs the setter the controller attached to it.
    /// </summary>
    internal class BindableReserveOutput : PropertyChangedHelper, IBindableTinnitusReserveOutput
    {
        private readonly TinnitusLevelController _controller;

        public BindableReserveOutput(TinnitusLevelController controller)
        {
            _controller = controller;
            // The controller raises its option and selection names whenever the provider changes;
            // the enabled state changes only together with the option list.
            _controller.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ReserveOutputOptions))
                {
                    RaisePropertyChanged(() => ReserveOutputEnabled);
                    RaisePropertyChanged(() => ReserveOutputOptions);
                }
                else if (e.PropertyName == nameof(SelectedReserveOutputOption))
                {
                    RaisePropertyChanged(() => SelectedReserveOutputOption);
                }
            };
        }

        public bool ReserveOutputEnabled => _controller.IsLevelControlReserveOutputEnabled;

        public IEnumerable<AudiologyAdjustmentOption> ReserveOutputOptions => _controller.ReserveOutputOptions;

        public AudiologyAdjustmentOption SelectedReserveOutputOption
        {
            get => _controller.SelectedReserveOutputOption;
            // An option without an action (e.g. the default value) selects nothing.
            set => value.SelectionAction?.Invoke();
        }
    }
}
