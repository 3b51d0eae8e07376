/*
 * Creates the per-side view model, the binaural view model and the mediator for a nullable boolean
 * adjustment. It passes the configured name and tooltip delegate to each per-side view model. All
 * three creation methods are virtual, so subclasses may return other types.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class NullableBooleanAdjustmentViewModelFactory : INullableBooleanAdjustmentViewModelFactory
    {
        /// <summary>
        /// The defaults keep Name and GetToolTip non-null: an empty name, and a delegate that
        /// returns an empty string for any adjustment and side.
        /// </summary>
        public NullableBooleanAdjustmentViewModelFactory()
        {
            Name = string.Empty;
            GetToolTip = (IAdjustment adj, Side side) => string.Empty;
        }

        public string Name { get; set; }

        public GetToolTip GetToolTip { get; set; }

        public virtual NullableBooleanAdjustmentViewModel CreateBooleanAdjustmentViewModel(IMemory memory, NullableBooleanAdjustmentMediator mediator, Side side, IAdjustment adjustment)
        {
            // Name and GetToolTip are read when the view model is created, so assigning them later
            // does not change view models that already exist.
            return new NullableBooleanAdjustmentViewModel(memory, mediator, side, adjustment, Name, GetToolTip);
        }

        public virtual INullableBooleanAdjustmentViewModel CreateBinauralBooleanAdjustmentViewModel(NullableBooleanAdjustmentMediator mediator, NullableBooleanAdjustmentViewModel rightContext, NullableBooleanAdjustmentViewModel leftContext)
        {
            // The binaural view model receives the right context before the left.
            return new BinauralNullableBooleanAdjustmentViewModel(mediator, rightContext, leftContext);
        }
    
        public virtual NullableBooleanAdjustmentMediator CreateBooleanAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            return new NullableBooleanAdjustmentMediator(applyChangesBinaurally, booleanAdjustments, binauralTxManager);
        }
    }
}
