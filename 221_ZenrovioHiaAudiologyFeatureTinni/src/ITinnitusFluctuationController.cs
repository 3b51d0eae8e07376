using System.ComponentModel;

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
    }
}
