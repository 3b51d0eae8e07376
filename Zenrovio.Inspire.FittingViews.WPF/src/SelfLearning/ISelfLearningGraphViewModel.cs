using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Represents behavior of the self-learning graph view model
    /// </summary>
    public interface ISelfLearningGraphViewModel
    {
        #region Properties

        /// <summary>
        /// Viewmodel data for each side
        /// </summary>
        ObservableCollection<SelfLearningItemViewModel> LeftData { get; }

        /// <summary>
        /// Viewmodel data for each side
        /// </summary>
        ObservableCollection<SelfLearningItemViewModel> RightData { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Update the currently selected memory
        /// </summary>
        /// <param name="memoryType">Type of memory to show</param>
        void UpdateSelectedMemory(MemoryType memoryType);

        #endregion Methods
    }
}
