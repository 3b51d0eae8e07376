/*
 * Binds a boolean adjustment to one side only. Changes are never applied binaurally, and the
 * binaural view model is just the right-side context.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;

    class SingleSideBooleanAdjustmentViewModelFactory : NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory
    {
        public override IBooleanAdjustmentViewModel CreateBinauralBooleanAdjustmentViewModel(BooleanAdjustmentMediator mediator, BooleanAdjustmentViewModel rightContext, BooleanAdjustmentViewModel leftContext)
        {
            // The mediator and the left context are ignored.
            return rightContext;
        }
    }
}
