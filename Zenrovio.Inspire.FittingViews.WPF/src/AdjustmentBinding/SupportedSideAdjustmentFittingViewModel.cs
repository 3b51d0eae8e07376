/*
 * Builds the binaural composite view models for boolean and option adjustments from a chosen side.
 * Both overrides pass the supported side, or the current side when the flag is set, to the base
 * overloads that take a side. The flag is read only at creation, so it must be set before those
 * view models are built.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class SupportedSideAdjustmentFittingViewModel : AdjustmentFittingViewModel
    {
        public SupportedSideAdjustmentFittingViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        /// <summary>
        /// False by default, which selects the supported side.
        /// </summary>
        public bool UseCurrentSideWhenCreatingBinauralAdjustmentViewModel { get; set; }

        protected override BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
        {
            // The flag picks the side that the binaural view model is built from: the current
            // side, or the supported side by default.
            return base.CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, UseCurrentSideWhenCreatingBinauralAdjustmentViewModel ? CurrentSide : SupportedSide);
        }

        /// <summary>
        /// Uses the same side choice as the boolean overload, so both kinds of adjustment follow
        /// one flag.
        /// </summary>
        protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
        {
            return base.CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, UseCurrentSideWhenCreatingBinauralAdjustmentViewModel ? CurrentSide : SupportedSide);
        }
    }
}
