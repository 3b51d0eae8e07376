/*
 * Orders each side's choices by taper value, ascending unless constructed with false. The per-side
 * view model receives SortChoices directly rather than the Sorter property, so assigning Sorter
 * does not change the per-side order.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    internal class TaperSortedOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        protected bool _isAscending;

        public TaperSortedOptionAdjustmentViewModelFactory(bool isAscending = true)
        {
            _isAscending = isAscending;
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, Hia.Audiology.Instrument.IAdjustment adjustment) 
        {
            return new OptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            // OrderBy and OrderByDescending are stable, so choices with equal tapers keep the
            // index order the refresh built.
            return _isAscending ? choices.OrderBy(choice => choice.Taper) : choices.OrderByDescending(choice => choice.Taper);
        }
    }
}
