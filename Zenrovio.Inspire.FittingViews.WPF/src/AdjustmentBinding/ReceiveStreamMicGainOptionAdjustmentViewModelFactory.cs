/*
 * Factory that binds the view model to the memory chosen by MemoryIndex rather than the
 * instrument's current memory. Its choices list the Taper 15 choice first, followed by the rest in
 * ascending Taper order.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class ReceiveStreamMicGainOptionAdjustmentViewModelFactory : VisibilityEnabledOptionAdjustmentViewModelFactory
    {
        public ReceiveStreamMicGainOptionAdjustmentViewModelFactory()
        {
        }

        /// <summary>
        /// Set this before view models are created; it defaults to 0.
        /// </summary>
        public int MemoryIndex
        {
            get;
            set;
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel( FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            return new OptionAdjustmentViewModel( fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            // Descending order, then removing 15, then reversing gives ascending order. Example:
            // tapers 0, 5, 15, 10 become 15, 10, 5, 0, then 10, 5, 0, then 0, 5, 10.
            List<IOptionAdjustmentChoice> results = choices
                .OrderByDescending(o => o.Taper)
                .Where(o => o.Taper != 15)
                .Reverse()
                .ToList();
            // Only the first choice with Taper 15 is put back, so the example ends as 15, 0, 5,
            // 10. Any further choices with Taper 15 are left out.
            IOptionAdjustmentChoice disabled = choices
                .FirstOrDefault(o => o.Taper == 15);
            if( disabled != null)
            {
                results.Insert( 0,disabled);
            }
            return results;
        }
    }
}
