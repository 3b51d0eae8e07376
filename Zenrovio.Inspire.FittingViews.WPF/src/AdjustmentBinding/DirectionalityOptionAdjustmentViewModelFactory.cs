/*
 * Factory for a four-position option adjustment that builds a plain mediator with OR binaural
 * selection logic. It shows the choices in a fixed order given by a position list.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class DirectionalityOptionAdjustmentViewModelFactory : VisibilityEnabledOptionAdjustmentViewModelFactory
    {
        const int OMNI_DIRECTIONALITY = 0;
        const int DIRECTIONAL_DIRECTIONALITY = 1;
        const int DYNAMIC_DIRECTIONALITY = 2;
        const int ADAPTIVE_DIRECTIONALITY = 3;

        /// <summary>
        /// Display order is index 3, 2, 1, 0. A choice with index 3 gets rank 0 and shows first,
        /// and index 0 shows last. An unlisted index ranks -1 and goes before all of them.
        /// </summary>
        static int[] _directionalityPositionSortOrder = { ADAPTIVE_DIRECTIONALITY, DYNAMIC_DIRECTIONALITY, DIRECTIONAL_DIRECTIONALITY, OMNI_DIRECTIONALITY };

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally, 
            GenericPair<IAdjustment> mediatedAdjustments,
            GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            return new OptionAdjustmentMediator( applyChangesBinaurally, mediatedAdjustments, binauralTxManager) { IsSelectedBinauralLogic = IsSelectedBinauralLogic.OR};
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            return choices.OrderBy(o => System.Array.IndexOf(_directionalityPositionSortOrder, o.Index));
        }
    }
}
