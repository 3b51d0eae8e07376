/*
 * Builds and refreshes the per-memory rows of the self-learning graph, one GraphMemoryViewModel
 * per base memory index, holding the left and right environment names. After every build or
 * refresh, a disabling pass clears side flags. Invalid self-learning data on either instrument
 * clears every flag. A non-default instrument clears its side on memories whose self-learning is
 * not applied. A default-sourced side in the no-volume-control message side is cleared on all its
 * base memories. Instrument and side state come from the imports in MemoryHelperBase.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Exported to MEF as IGraphMemoryHelper. The base-class imports are only set when the instance
    /// comes from the container, so it must not be created with new.
    /// </summary>
    [Export(typeof (IGraphMemoryHelper))]
    public class GraphMemoryHelper : MemoryHelperBase, IGraphMemoryHelper
    {
        /// <summary>
        /// Rows are created in the order of GetBaseMemoryIndices(Side.Both), which is built from
        /// both instruments. An index that only one side has gets the translated Bilateral text for
        /// the other side, which the row view model turns into a disabled flag.
        /// </summary>
        public List<GraphMemoryViewModel> GetGraphMemories(BinauralFittingViewModel parentVM)
        {
            List<GraphMemoryViewModel> memories = new List<GraphMemoryViewModel>();
            foreach (int memoryIndex in GetBaseMemoryIndices(Side.Both))
            {
                memories.Add(new GraphMemoryViewModel(
                    GetMemoryEnvironmentName(Side.Left, memoryIndex),
                    GetMemoryEnvironmentName(Side.Right, memoryIndex),
                    DataLogHelper.GetMemoryType(memoryIndex)));
            }
            // This runs only after all rows exist because the pass indexes the list by memory
            // index. List position i must therefore hold memory index i.
            DisableMemoryStateIfSelfLearningDataInvalid(memories, parentVM);

            return memories;
        }

        /// <summary>
        /// Refreshes names in place, mapping each row's MemoryType back to a memory index. A side
        /// is only overwritten when its own base indices contain that index, so Bilateral or empty
        /// text set at build time stays.
        /// </summary>
        public void UpdateMemoryEnvironmentNames(List<GraphMemoryViewModel> memories, BinauralFittingViewModel parentVM) 
        {
            foreach (var memory in memories)
            {
                int memoryIndex = DataLogHelper.GetMemoryIndex(memory.MemoryType);
                List<int> leftBaseMemoryIndices = GetBaseMemoryIndices(Side.Left);
                List<int> rightBaseMemoryIndices = GetBaseMemoryIndices(Side.Right);
                if (leftBaseMemoryIndices.Contains(memoryIndex))
                {
                    memory.LeftMemoryEnvironment = GetInstrument(Side.Left).GetMemory(memoryIndex).CurrentEnvironmentName;
                }
                if (rightBaseMemoryIndices.Contains(memoryIndex))
                {
                    memory.RightMemoryEnvironment = GetInstrument(Side.Right).GetMemory(memoryIndex).CurrentEnvironmentName;
                }
            }
            // The name setters recompute the enabled flags and can re-enable sides. The disabling
            // pass must run again afterwards.
            DisableMemoryStateIfSelfLearningDataInvalid(memories,parentVM);
        }

        /// <summary>
        /// The cases are checked in order. A side with no base memories gives empty text. An index
        /// the side lacks gives Bilateral. If either instrument is default-sourced, the result is
        /// empty. Otherwise it is the instrument's current environment name, or empty without an
        /// instrument. Example: left has indices 0–3 and right has 0–1, so index 2 on the right
        /// gives Bilateral.
        /// </summary>
        private string GetMemoryEnvironmentName(Side side, int index)
        {
            List<int> memoryIndices = GetBaseMemoryIndices(side);
            if (memoryIndices.Count == 0)
            {
                return string.Empty;
            }
            if (!memoryIndices.Contains(index))
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Bilateral);
            }
            if (LeftInstrument.Source == FittingInstrumentSource.Default || RightInstrument.Source == FittingInstrumentSource.Default)
            {
                return string.Empty;
            }
            IAudiologyInstrument instrument = GetInstrument(side);
            return (instrument != null) ? instrument.GetMemory(index).CurrentEnvironmentName : string.Empty;
        }

        /// <summary>
        /// Nothing happens for an empty list. This pass only clears flags and never sets one back
        /// to true.
        /// </summary>
        private  void DisableMemoryStateIfSelfLearningDataInvalid(List<GraphMemoryViewModel> memVMs, BinauralFittingViewModel parentVM)
        {
            if (memVMs.Count > 0)
            {
                if (RightInstrument.IsSelfLearningDataInvalid || LeftInstrument.IsSelfLearningDataInvalid)
                {
                    DisableMemories(memVMs);
                }
                CurrentSide.DoForApplicableSides(side =>
                {
                    // The first branch handles a side whose instrument is not default-sourced. The
                    // else branch handles a default-sourced side, and only when
                    // NoVolumeControlMessageSide includes it.
                    if (side == Side.Left ? LeftInstrument.Source != FittingInstrumentSource.Default : RightInstrument.Source != FittingInstrumentSource.Default)
                    {
                        IAudiologyInstrument instrument = GetInstrument(side);

                        if (instrument != null)
                        {
                            foreach (IMemory memory in instrument.BaseMemories)
                            {
                                // A memory with no self-learning object is left as it is; only one
                                // whose learning is not applied gets disabled.
                                if (memory.SelfLearning != null && !memory.SelfLearning.SelfLearningApplied)
                                {
                                    if (side == Side.Left)
                                    {
                                        memVMs[memory.MemoryIndex].LeftEnabled = false;
                                    }
                                    if (side == Side.Right)
                                    {
                                        memVMs[memory.MemoryIndex].RightEnabled = false;
                                    }
                                }
                            }
                        }
                    }
                    else if(new SideHelper(parentVM.NoVolumeControlMessageSide()).IsSideIncluded(side))
                    {
                        IAudiologyInstrument instrument = GetInstrument(side);

                        if (instrument != null)
                        {
                            foreach (IMemory memory in instrument.BaseMemories)
                            {
                                if (side == Side.Left)
                                {
                                    memVMs[memory.MemoryIndex].LeftEnabled = false;
                                }
                                if (side == Side.Right)
                                {
                                    memVMs[memory.MemoryIndex].RightEnabled = false;
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Clears both sides on every row, whatever each memory holds.
        /// </summary>
        private void DisableMemories(List<GraphMemoryViewModel> memories)
        {
            memories.ForEach(mem =>
            {
                mem.LeftEnabled = false;
                mem.RightEnabled = false;
            });
        }
    }
}
