using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Interface to represent classes that manage getting the creating memory graph view models
    /// </summary>
    public interface IGraphMemoryHelper
    {
        /// <summary>
        /// Builds the graph memory view models from the parent view model. Base memory indices are
        /// looked up per side.
        /// </summary>
        List<GraphMemoryViewModel> GetGraphMemories(BinauralFittingViewModel parentVM);
        void UpdateMemoryEnvironmentNames(List<GraphMemoryViewModel> memories, BinauralFittingViewModel parentVM);
        List<int> GetBaseMemoryIndices(Hia.Audiology.Side side);
    }
}
