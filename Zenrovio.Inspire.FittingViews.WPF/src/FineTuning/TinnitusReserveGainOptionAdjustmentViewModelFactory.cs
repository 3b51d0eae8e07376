/*
 * Creates the tinnitus reserve gain mediator and hands it this factory's flatten-response prompt.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class TinnitusReserveGainOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            // There is no E2E branch here: e2eAdjustments and e2eBehavior are ignored, and the
            // caller's applyChangesBinaurally is always used.
            return new TinnitusReserveGainAdjustmentMediator(
                        applyChangesBinaurally,
                        mediatedAdjustments,
                        binauralTxManager) {
                          PromptToFlattenResponse = this.PromptToFlattenResponse
                      };
        }
    }
}
