using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;


namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class DualMonauralReserveGainOptionAdjustmentViewModelFactory : ReserveGainOptionAdjustmentViewModelFactory
    {
        private readonly Func<Side> _getSideToAdjust;

        public DualMonauralReserveGainOptionAdjustmentViewModelFactory(Func<Side> getSideToAdjust)
        {
            _getSideToAdjust = getSideToAdjust ?? throw new ArgumentNullException(nameof(getSideToAdjust));
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            // The check here uses only IsKeepingE2EInSync. If reserve gain is not kept in sync,
            // the base still returns a regular, not dual-monaural, mediator.
            return e2eBehavior.IsKeepingE2EInSync
                ? base.CreateOptionAdjustmentMediator(
                    applyChangesBinaurally,
                    mediatedAdjustments,
                    e2eAdjustments,
                    binauralTxManager,
                    e2eBehavior)
                : new DualMonauralReserveGainAdjustmentMediator(
                    applyChangesBinaurally,
                    mediatedAdjustments,
                    binauralTxManager,
                    _getSideToAdjust) {
                      PromptToFlattenResponse = this.PromptToFlattenResponse
                  };
        }
    }

}
