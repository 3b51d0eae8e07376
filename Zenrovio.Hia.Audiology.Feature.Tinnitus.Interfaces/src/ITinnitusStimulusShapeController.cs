using System.ComponentModel;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to control access to the tinnitus stimulus shape feature
    /// </summary>
    public partial interface ITinnitusStimulusShapeController : INotifyPropertyChanged
    {
        /// <summary>
        /// True if the stimulus shape feature is in a mode where it can be enabled, false otherwise
        /// </summary>
        bool IsStimulusShapeEnabled { get; }
    }
}
