/*
 * Factory variant whose boolean mediators never apply a change to both sides. The caller's
 * applyChangesBinaurally callback is ignored and replaced by one that always returns false, so
 * each edit stays on the side it was made for.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory : BooleanAdjustmentViewModelFactory
    {
        public override BooleanAdjustmentMediator CreateBooleanAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            return new BooleanAdjustmentMediator(
                () => false, //ApplyChangesBinaurally
                booleanAdjustments,
                binauralTxManager);
        }
    }
}
