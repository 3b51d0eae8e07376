using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{    
    /// <summary>
    /// Interface between the bindable user control object and AB40's implementation of the object.
    /// </summary>
    public interface IBindableTinnitusReserveOutput : INotifyPropertyChanged
    {
        /// <summary>
        /// Is the Reserve Output enabled for uses.
        /// </summary>
        bool ReserveOutputEnabled { get; }

        /// <summary>
        /// Gets the reserve output options.
        /// </summary>
        IEnumerable<AudiologyAdjustmentOption> ReserveOutputOptions { get; }

        /// <summary>
        /// Gets or sets the selected reserve output option.
        /// </summary>
        AudiologyAdjustmentOption SelectedReserveOutputOption { get; set; }
    }
}
