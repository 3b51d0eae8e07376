using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// This class is used for creating different objects that are
    /// then used by the OptionAdjustmentViewModel class.
    /// </summary>
    public class MicrophoneAttenuationViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Memory the controls are built for; fixed for the factory's lifetime, so each memory
        /// needs its own factory.
        /// </summary>
        private int _MemoryIndex;

        public MicrophoneAttenuationViewModelFactory(int memoryIndex)
        {
            _MemoryIndex = memoryIndex;
        }

        /// <summary>
        /// Create the option adjustment view model.
        /// </summary>
        /// <param name="fi">The fitting Instrument.</param>
        /// <param name="mediator">The option adjustment mediator.</param>
        /// <param name="adjustment">The adjustment.</param>
        /// <returns>The option adjustment view model.</returns>
        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            // The view model is bound to one memory of this instrument, not the whole instrument,
            // so each ear's control edits only the option stored in that memory.
            return new OptionAdjustmentViewModel(fi.Instrument.GetMemory(_MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, Sorter);
        }

        /// <summary>
        /// Creates the option adjustment mediator.
        /// </summary>
        /// <param name="applyChangesBinaurally">Function checking whether changes should be applied binaurally.</param>
        /// <param name="mediatedAdjustments">The mediated adjustments.</param>
        /// <param name="e2eAdjustments">The E2E adjustments.</param>
        /// <param name="binauralTxManager">Reference to the binaural transaction manager.</param>
        /// <param name="e2eBehavior">The E2E behavior.</param>
        /// <returns>The option adjustment mediator.</returns>
        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // The E2E adjustments and E2E behavior are passed in but not handed to the mediator;
            // only the binaural check, the paired adjustments and the transaction manager reach
            // it.
            return new OptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager);
        }
    }
}
