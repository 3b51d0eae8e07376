using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Represents behavior of the self-learning content view model
    /// </summary>
    public interface IRemoveSelfLearningViewModel
    {
        #region Properties

        /// <summary>
        /// Viewmodel data for each side
        /// </summary>
        ObservableCollection<SelfLearningItemViewModel> LeftData { get; set; }

        /// <summary>
        /// Viewmodel data for each side
        /// </summary>
        ObservableCollection<SelfLearningItemViewModel> RightData { get; set; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// This interface changes memory through SetMemoryType rather than UpdateSelectedMemory.
        /// Unlike the graph view model, its LeftData and RightData can also be replaced.
        /// </summary>
        void SetMemoryType(MemoryType memoryType);
        #endregion Methods
    }
}
