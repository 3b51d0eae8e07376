/*
 * Updates the memory selector tabs' enabled state and tooltips for the current side. A tab outside
 * the base indices is disabled, except the AllMemories tab. A tab inside them is enabled only if
 * its type is in the supported list. Tooltips are cleared and rebuilt per applicable side, and
 * differing environment names for the same memory are joined with "/".
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    [Export(typeof (IMemoryUpdater))]
    public class MemoryUpdater : MemoryHelperBase, IMemoryUpdater
    {
        /// <summary>
        /// The AllMemories tab is skipped by the disabling loop, so it keeps its state unless its
        /// index is a base index.
        /// </summary>
        public void UpdateMemoryEnabledState(IEnumerable<MemorySelectorViewModel> memories)
        {
            List<int> baseMemIndices = GetBaseMemoryIndices(CurrentSide);
            foreach (MemorySelectorViewModel memoryInfo in memories.Where(mem =>
                    mem.MemoryIndex != DataLogHelper.GetMemoryIndex(MemoryType.AllMemories) &&
                    !baseMemIndices.Contains(mem.MemoryIndex)))
            {
                memoryInfo.IsEnabled = false;
            }
            foreach (MemorySelectorViewModel visibleMemories in memories.Where(mem => baseMemIndices.Contains(mem.MemoryIndex)))
            {
                visibleMemories.IsEnabled =
                    _SupportedMemoryTabs.Contains(DataLogHelper.GetMemoryType(visibleMemories.MemoryIndex));
            }
        }

        /// <summary>
        /// The tooltips must be cleared first because SetToolTipForMemory appends to any existing
        /// text.
        /// </summary>
        public void UpdateMemoryToolTips(IEnumerable<MemorySelectorViewModel> memories)
        {
            foreach (MemorySelectorViewModel memoryInfo in memories.Where(mem => DataLogHelper.GetMemoryType(mem.MemoryIndex) != MemoryType.AllMemories))
            {
                memoryInfo.ToolTip = string.Empty;
            }
            CurrentSide.DoForApplicableSides(side =>
                {
                    SetToolTipsForMemories(side, memories);
                });
        }

        private void SetToolTipsForMemories(Side side, IEnumerable<MemorySelectorViewModel> memories)
        {
            List<int> memIndices = GetBaseMemoryIndices(side);
            var instrument = GetInstrument(side);
            foreach (MemorySelectorViewModel memoryInfo in memories.Where(mem => DataLogHelper.GetMemoryType(mem.MemoryIndex) != MemoryType.AllMemories))
            {
                // A memory the side lacks, or a missing instrument, leaves that side's part out of
                // the tooltip.
                if (memIndices.Contains(memoryInfo.MemoryIndex) && instrument != null)
                {
                    SetToolTipForMemory(memoryInfo, instrument.GetMemory(memoryInfo.MemoryIndex).CurrentEnvironmentName);
                }
            }
        }

        /// <summary>
        /// Example: the left side gives "Music", then the right gives "Music", so the tooltip stays
        /// "Music". If the right gives "Car" instead, it becomes "Music/Car".
        /// </summary>
        private static void SetToolTipForMemory(MemorySelectorViewModel memoryInfo, string currentEnvironmentName)
        {
            if (string.IsNullOrEmpty(memoryInfo.ToolTip))
            {
                memoryInfo.ToolTip = currentEnvironmentName;
                return;
            }
            if (memoryInfo.ToolTip != currentEnvironmentName)
            {
                memoryInfo.ToolTip = memoryInfo.ToolTip + "/" + currentEnvironmentName;
            }
        }

        /// <summary>
        /// A base memory whose type is not listed here, beyond Memory4, is shown disabled.
        /// </summary>
        private readonly List<MemoryType> _SupportedMemoryTabs = new List<MemoryType>
        {
            MemoryType.AllMemories,
            MemoryType.Memory1,
            MemoryType.Memory2,
            MemoryType.Memory3,
            MemoryType.Memory4
        };
    }
}
