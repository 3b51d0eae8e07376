/*
 * Builds reserve gain mediators and their view models, handing this factory's flatten-response
 * prompt to whichever mediator it creates.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class ReserveGainOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Must be set before CreateOptionAdjustmentMediator runs. The value is copied into each
        /// mediator at creation, so assigning it later does not reach mediators already built. The
        /// regular mediator calls it whenever at least one side would be affected by a selection.
        /// </summary>
        public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            // With both E2E sync flags on, the E2E mediator gets a delegate that always returns
            // false instead of applyChangesBinaurally. Otherwise the regular mediator uses the
            // caller's delegate.
            return e2eBehavior.IsKeepingE2EInSync && e2eBehavior.IsKeepingReserveGainInSync
                ? new E2EReserveGainAdjustmentMediator(() => false, mediatedAdjustments, e2eAdjustments, binauralTxManager)
                      {
                          PromptToFlattenResponse = this.PromptToFlattenResponse
                      }
                : new RegularReserveGainAdjustmentMediator(
                    applyChangesBinaurally,
                    mediatedAdjustments,
                    binauralTxManager) {
                      PromptToFlattenResponse = this.PromptToFlattenResponse
                  };
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(
            FittingInstrument fi,
            OptionAdjustmentMediator mediator,
            IAdjustment adjustment)
        {
            // The mediator is passed through unchanged; memory and side are taken from the
            // instrument at creation.
            return new StringIDOptionAdjustmentViewModel(
                fi.CurrentMemory,
                mediator,
                fi.Side,
                adjustment,
                this.AdjustmentName,
                this.ChoiceToolTipSource,
                this.Sorter);
        }
    }
}
