using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Interface between the bindable user control object and AB40's implementation of the object.
    /// </summary>
    public interface IBindableTinnitusStepSize : INotifyPropertyChanged
    {
        /// <summary>
        /// Is the step size enabled for user.
        /// </summary>
        bool StepSizeEnabled { get; }

        /// <summary>
        /// Gets the step size options.
        /// </summary>
        IEnumerable<AudiologyAdjustmentOption> StepSizeOptions { get; }

        /// <summary>
        /// Gets or sets the selected step size option.
        /// </summary>
        AudiologyAdjustmentOption SelectedStepSizeOption { get; set; }
    }
}
