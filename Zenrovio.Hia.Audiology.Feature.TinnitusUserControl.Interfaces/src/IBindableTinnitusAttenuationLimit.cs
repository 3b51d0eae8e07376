using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{    
    /// <summary>
    /// Interface between the bindable user control object and AB40's implementation of the object.
    /// </summary>
    public interface IBindableTinnitusAttenuationLimit : INotifyPropertyChanged
    {
        /// <summary>
        /// Is the Attenuation Limit enabled for uses.
        /// </summary>
        bool AttenuationLimitEnabled { get; }

        /// <summary>
        /// Gets the attenuation limit options.
        /// </summary>
        IEnumerable<AudiologyAdjustmentOption> AttenuationLimitOptions { get; }

        /// <summary>
        /// Gets or sets the selected attenuation limit option.
        /// </summary>
        AudiologyAdjustmentOption SelectedAttenuationLimitOption { get; set; }
    }
}
