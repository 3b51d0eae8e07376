/*
 * Option view model whose choice IDs come from the adjustment's own identifiers rather than from
 * taper indexes. A memory environment adjustment maps an index to its environment, and a phone
 * support adjustment maps a position to its ID; both are cast to int. Any other adjustment falls
 * back to the index. Every refresh forces the choices to be rebuilt, so AvailableChoices gets a
 * new reference each time, even when nothing visible changed.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class MemoryEnvironmentOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        public MemoryEnvironmentOptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, string adjustmentName, ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices) : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        {
        }

        protected override object GetIdFromIndex(int index)
        {
            if (OptionAdjustment is MemoryEnvironmentAdjustment memoryEnvAdjustment)
            {
                return (int)memoryEnvAdjustment.GetEnvironment(index);
            }
            if (OptionAdjustment is PhoneSupportAdjustment phoneSupport)
            {
                return (int)phoneSupport.GetIdFromPosition(index);
            }
            return base.GetIdFromIndex(index);
        }

        public override void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            // The caller's flag is ignored and recreation is always forced.
            base.RefreshAvailableChoices(true);
        }
    }
}
