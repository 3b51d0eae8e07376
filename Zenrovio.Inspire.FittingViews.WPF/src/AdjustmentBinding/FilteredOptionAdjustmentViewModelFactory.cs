/*
 * Restricts an option adjustment to a fixed set of taper positions. The factory stores the allowed
 * positions and hands them to each mediator it creates, and the view model then asks that
 * mediator, position by position, whether to build a choice. A position is shown only when it is
 * in the list and the side has an adjustment, so the parameterless constructor's empty list hides
 * every choice. The mediator keeps the list it was given, so assigning DesiredPositions later only
 * affects mediators created afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    ///     Creates option adjustment view models and the associated mediator to exclude choices
    /// </summary>
    public class FilteredOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        ///     The view model factory constructor.
        /// </summary>
        public FilteredOptionAdjustmentViewModelFactory()
        {
            DesiredPositions = new List<int>();
        }

        /// <summary>
        ///     Create a view model factory for a taper based feature
        /// </summary>
        public FilteredOptionAdjustmentViewModelFactory(IEnumerable<int> desiredPositions)
        {
            DesiredPositions = desiredPositions;
        }

        public IEnumerable<int> DesiredPositions { get; set; }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // Only the binaural mediation arguments and the position list reach this mediator; the
            // E2E adjustments and behavior are not passed on.
            return new FilteredOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, DesiredPositions);
        }
    }

    internal class FilteredOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        private readonly IEnumerable<int> _DesiredPositions;

        public FilteredOptionAdjustmentMediator(System.Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager, IEnumerable<int> desiredPositions) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
        {
            _DesiredPositions = desiredPositions;
        }

        public override bool IsChoiceVisible(Side side, int position)
        {
            // Example: with DesiredPositions {0, 2} and a taper of four entries, only positions 0
            // and 2 become choices; the check runs again for each position on every refresh.
            return OptionAdjustments.GetValue(side) != null && _DesiredPositions.Contains(position);
        }
    }
}
