/*
 * Builds memory selector view models from the current memory index; optional arguments attach a
 * change handler, pick the side (binaural by default) and include streaming, all or custom
 * memories.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;
namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    public interface IMemorySelectorViewModelFactory
    {
        IEnumerable<MemorySelectorViewModel> CreateMemories( int currentMemoryIndex, PropertyChangedEventHandler propertyChangedEventHandler = null, Side side = Side.Binaural, bool includeStreaming = false, bool includeAll = false, bool includeCustom = false );
    }
}
