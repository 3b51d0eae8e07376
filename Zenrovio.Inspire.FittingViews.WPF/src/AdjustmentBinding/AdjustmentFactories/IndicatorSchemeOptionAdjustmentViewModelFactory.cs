/*
 * Creates the plain option mediator for this option and sets its selection logic to OR. It uses
 * the binaural flag captured at construction instead of the one passed on each call.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories
{
    class IndicatorSchemeOptionAdjustmentViewModelFactory : VisibilityEnabledOptionAdjustmentViewModelFactory
    {
        private Func<bool> _applyChangesBinaurally;

        internal IndicatorSchemeOptionAdjustmentViewModelFactory(Func<bool> applyChangesBinaurally)
        {
            this._applyChangesBinaurally = applyChangesBinaurally;
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // The applyChangesBinaurally argument and the end-to-end arguments are ignored here;
            // only the constructor's delegate is used.
            return new OptionAdjustmentMediator(this._applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
                { IsSelectedBinauralLogic = IsSelectedBinauralLogic.OR };
        }
    }
}
