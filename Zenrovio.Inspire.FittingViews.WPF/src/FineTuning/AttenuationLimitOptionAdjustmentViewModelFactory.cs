/*
 * Builds the mediator and view model for the attenuation limit option. The mediator kind depends
 * on two flags of the E2E behavior, and the view model ties the fitting instrument's current
 * memory and side to whichever mediator was built.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class AttenuationLimitOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            // Both E2E flags must be true to get the E2E mediator. That mediator is given a
            // delegate that always returns false in place of applyChangesBinaurally. Otherwise the
            // regular mediator uses the caller's delegate and never sees e2eAdjustments.
            return e2eBehavior.IsKeepingE2EInSync && e2eBehavior.IsKeepingReserveGainInSync
                ? new E2EAttenuationLimitAdjustmentMediator(() => false, mediatedAdjustments, e2eAdjustments, binauralTxManager)
                : new RegularAttenuationLimitAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager);
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(
            FittingInstrument fi,
            OptionAdjustmentMediator mediator,
            IAdjustment adjustment)
        {
            // Current memory and side are read from the instrument once, when the view model is
            // created.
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
