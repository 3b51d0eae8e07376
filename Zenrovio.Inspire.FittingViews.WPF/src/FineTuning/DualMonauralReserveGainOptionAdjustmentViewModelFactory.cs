/*
 * Picks the mediator for a reserve gain option adjustment from the current E2E behavior flags. The
 * sync case defers to the base factory; otherwise it builds a dual-monaural mediator that receives
 * a stored side-choosing callback and copies this factory's PromptToFlattenResponse setting.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;


namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class DualMonauralReserveGainOptionAdjustmentViewModelFactory : ReserveGainOptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Handed unevaluated to each dual-monaural mediator, so this factory never reads the side
        /// itself.
        /// </summary>
        private readonly Func<Side> _getSideToAdjust;

        public DualMonauralReserveGainOptionAdjustmentViewModelFactory(Func<Side> getSideToAdjust)
        {
            // A null callback fails here at construction rather than being passed into a mediator.
            _getSideToAdjust = getSideToAdjust ?? throw new ArgumentNullException(nameof(getSideToAdjust));
        }

        /// <summary>
        /// e2eAdjustments is used only on the base path; the dual-monaural mediator never receives
        /// it.
        /// </summary>
        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            // The E2E mediator comes from the base only while E2E and reserve gain are both kept
            // in sync; any other state gets the dual-monaural mediator.
            return e2eBehavior.IsKeepingE2EInSync && e2eBehavior.IsKeepingReserveGainInSync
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
