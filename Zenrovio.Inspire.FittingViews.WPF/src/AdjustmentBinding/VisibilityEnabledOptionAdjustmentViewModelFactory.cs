/*
 * Creates a TaperVisibilityOptionAdjustmentMediator from the given binaural flag, adjustments and
 * transaction manager, and ignores the end-to-end arguments.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class VisibilityEnabledOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        public VisibilityEnabledOptionAdjustmentViewModelFactory()
        {
            // This runs for every instance, including the indicator-scheme subclass, so binaural
            // differences are always reported as supported.
            AreBinauralDifferencesSupported = true;
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            return new TaperVisibilityOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager);
        }
    }
}
