using System.Collections.Generic;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Interface to represent classes that update the memory selector view model
    /// </summary>
    public interface IMemoryUpdater
    {
        /// <summary>
        /// Both members take the whole set of memory selectors and refresh their enabled state and
        /// tool tips.
        /// </summary>
        void UpdateMemoryEnabledState(IEnumerable<MemorySelectorViewModel> memories);
        void UpdateMemoryToolTips(IEnumerable<MemorySelectorViewModel> memories);
    }
}
