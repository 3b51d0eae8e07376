/*
 * Mediates memory environment choices between the two ears. Selecting an environment is applied
 * only for the side that started it. Whether a change goes to both ears depends on the
 * environment. With view models on both sides, it goes binaural only when each side offers a
 * choice with that ID. With a single side, it goes binaural only when the requested side is itself
 * binaural.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class MemoryEnvironmentOptionAdjustmentMediator : MemoryEnvironmentOptionAdjustmentMediatorBase
    {
        public MemoryEnvironmentOptionAdjustmentMediator(Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IServiceProvider serviceProvider) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, serviceProvider)
        {
        }

        protected override void SetSelectedEnvironment(Side initiatedSide, Side changingSide, object id)
        {
            // The changing side is not forwarded; only the initiating side and the ID reach the
            // lower-level selection.
            LowestLevelSetSelected(initiatedSide, id);
        }

        protected override bool EnvironmentDependentApplyChangesBinaurally(Side side, object id)
        {
            if (AdjustmentViewModels.NonDefaultSide == Side.Binaural)
                foreach (var someSide in SideHelper.GenericBinauralSingleSideIterator)
                {
                    // Example: right offers IDs {1, 2} and left offers {1}; for ID 2 the left
                    // lookup finds nothing, so the change stays on one side.
                    if (AdjustmentViewModels.GetValue(someSide).AvailableChoices.Where(o => Equals(o.ID, id)).
                          FirstOrDefault() == null)
                        return false;
                }
            else
                return side == Side.Binaural;

            return true;
        }
    }
}
