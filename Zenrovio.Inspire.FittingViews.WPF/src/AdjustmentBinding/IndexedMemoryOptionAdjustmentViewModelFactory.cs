using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    ///     Create an option adjustment view model for a specific memory index
    /// </summary>
    public class IndexedMemoryOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        ///     The memory index of the <see cref="IOptionAdjustmentViewModel" /> to create
        /// </summary>
        public int MemoryIndex { get; set; }

        /// <summary>
        /// The view model is tied to the memory at MemoryIndex rather than the current memory. The
        /// protected SortChoices is passed directly, so a Sorter assigned to this factory is not
        /// used here.
        /// </summary>
        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            return new OptionAdjustmentViewModel(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }
    }
}
