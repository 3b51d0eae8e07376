/*
 * Factory that binds the view model to the memory chosen by MemoryIndex rather than the current
 * memory. Its choices list the Taper -40 choice first, followed by the rest in descending Taper
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    class TelecoilMicAttenuationsOptionAdjustmentViewModelFactory : VisibilityEnabledOptionAdjustmentViewModelFactory
    {
        public TelecoilMicAttenuationsOptionAdjustmentViewModelFactory()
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

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            return new OptionAdjustmentViewModel(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            // Example: tapers 0, -10, -40, -20 sort to 0, -10, -20, -40, and removing -40 leaves
            // 0, -10, -20.
            List<IOptionAdjustmentChoice> results = choices
                .OrderByDescending(o => o.Taper)
                .Where(o => o.Taper != -40)
                .ToList();
            // Only the first choice with Taper -40 is put back at the front, giving -40, 0, -10,
            // -20. Any further choices with Taper -40 are dropped.
            IOptionAdjustmentChoice disabled = choices
                .FirstOrDefault(o => o.Taper == -40);
            if (disabled != null)
            {
                results.Insert(0, disabled);
            }
            return results;
        }
    }
}
