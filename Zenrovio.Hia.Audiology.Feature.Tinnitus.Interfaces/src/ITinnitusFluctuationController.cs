using System.ComponentModel;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to control access to specific tinnitus fluctuation functionality
    /// </summary>
    public interface ITinnitusFluctuationController : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets whether fluctuation is required for the specific device model.  If this is false, fluctuation properties
        /// and interfaces will not be available.
        /// </summary>
        bool FluctuationEnabled { get; }

        /// <summary>
        /// The fluctuations the controller's memory offers (what the tinnitus feature implements).
        /// </summary>
        System.Collections.Generic.IEnumerable<AudiologyAdjustmentOption> FluctuationOptions { get; }

        /// <summary>
        /// The fluctuation selected for the controller's memory (what the tinnitus feature implements).
        /// </summary>
        AudiologyAdjustmentOption SelectedFluctuationOption { get; set; }
    }
}
