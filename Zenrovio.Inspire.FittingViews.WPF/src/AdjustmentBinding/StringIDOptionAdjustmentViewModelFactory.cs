/*
 * Factory that builds a string-ID option adjustment view model for the instrument's current memory
 * and side. It passes the base class's Sorter to the view model.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class StringIDOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        public StringIDOptionAdjustmentViewModelFactory()
        {
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            return new StringIDOptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, 
                                                        AdjustmentName, ChoiceToolTipSource, Sorter);
        }
    }
}
