/*
 * Factory whose mediator combines the two sides' selection state with the OR binaural logic. All
 * other behavior comes from the visibility-enabled base factory.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class DirectionalSwitchingOptionAdjustmentViewModelFactory : VisibilityEnabledOptionAdjustmentViewModelFactory
    {
        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(System.Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            return new OptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager) { IsSelectedBinauralLogic = IsSelectedBinauralLogic.OR};
        }
    }
}
