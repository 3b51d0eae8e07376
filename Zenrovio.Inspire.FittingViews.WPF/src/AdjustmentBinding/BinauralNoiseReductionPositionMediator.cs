/*
 * Decides whether an adjustment may move to a pending position. Disabled adjustments and
 * adjustments that are not memory adjustments are refused. A move to position 1 while frequency
 * lowering is enabled for that memory is allowed only if the user prompt returns true.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class BinauralNoiseReductionPositionMediator : IPositionMediator
    {
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict
        {
            get;
            set;
        }

        public bool IsAllowedPosition(IAdjustment adjustment, int currentPosition, int pendingPosition)
        {
            if (!adjustment.Enabled)
            {
                return false;
            }

            if (!(adjustment is IMemoryAdjustment))
            {
                return false;
            }

            // The memory index scopes the frequency lowering check to the adjustment's own memory.
            int memoryIndex = ((IMemoryAdjustment)adjustment).ParentMemory.MemoryIndex;
            if (pendingPosition == 1 && PromptForFrequencyLoweringBnrConflict.IsFrequencyLoweringEnabled(memoryIndex))
            {
                return PromptForFrequencyLoweringBnrConflict.PromptUserToChangeFrequencyLowering();
            }

            return true;
        }
    }
}
