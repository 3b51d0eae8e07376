/*
 * Builds the on/off view model and its mediator and orders the choices OFF then ON. The prompt
 * object held here is copied into each mediator at creation.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class BinauralNoiseReductionEnableOptionAdjustmentViewModelFactory : FilteredOptionAdjustmentViewModelFactory
    {
        const int OFF = 0;
        const int ON = 1;
        /// <summary>
        /// A choice's rank is the position of its Index in this array, so index 0 sorts before
        /// index 1. An index not listed gets IndexOf -1 and sorts ahead of both.
        /// </summary>
        public static int[] _BinauralNoiseReductionPositionSortOrder = { OFF, ON };

        /// <summary>
        /// Defaults to null and is copied into each mediator as it is created. It must be set
        /// before CreateOptionAdjustmentMediator, and later changes do not reach mediators that
        /// already exist.
        /// </summary>
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict { get; set; } = null;


        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel( FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            // The view model is bound to the instrument's current memory at creation time.
            return new BinauralNoiseReductionEnableOptionAdjustmentViewModel( fi.CurrentMemory, mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            return choices.OrderBy(o => System.Array.IndexOf(_BinauralNoiseReductionPositionSortOrder, o.Index));
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(System.Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            return new BinauralNoiseReductionEnableOptionAdjustmentMediator( applyChangesBinaurally, mediatedAdjustments, binauralTxManager) { PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict };
        }
    }
}
