using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// The attenuation limit setting of a level controller as a view binds to it: the options, the selected one and
    /// whether the setting is enabled. Selecting an option runs the setter the controller attached to it.
    /// </summary>
    internal class BindableAttenuationLimit : PropertyChangedHelper, IBindableTinnitusAttenuationLimit
    {
        private readonly TeslaTinnitusLevelController _controller;

        public BindableAttenuationLimit(TeslaTinnitusLevelController controller)
        {
            _controller = controller;
            // The controller raises its option and selection names whenever the provider changes;
            // the enabled state changes only together with the option list.
            _controller.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(AttenuationLimitOptions))
                {
                    RaisePropertyChanged(() => AttenuationLimitEnabled);
                    RaisePropertyChanged(() => AttenuationLimitOptions);
                }
                else if (e.PropertyName == nameof(SelectedAttenuationLimitOption))
                {
                    RaisePropertyChanged(() => SelectedAttenuationLimitOption);
                }
            };
        }

        public bool AttenuationLimitEnabled => _controller.IsLevelControlAttenuationLimitEnabled;

        public IEnumerable<AudiologyAdjustmentOption> AttenuationLimitOptions => _controller.AttenuationLimitOptions;

        public AudiologyAdjustmentOption SelectedAttenuationLimitOption
        {
            get => _controller.SelectedAttenuationLimitOption;
            // An option without an action (e.g. the default value) selects nothing.
            set => value.SelectionAction?.Invoke();
        }
    }
}
