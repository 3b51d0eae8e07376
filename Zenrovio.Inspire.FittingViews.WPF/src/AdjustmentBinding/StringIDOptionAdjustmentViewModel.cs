/*
 * Option adjustment view model whose choice ID for an index is the string at that index in the
 * adjustment's performance string list. Construction passes every argument unchanged to the base
 * class.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class StringIDOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        public StringIDOptionAdjustmentViewModel(
            IMemory memory,
            OptionAdjustmentMediator mediator,
            Side side,
            IAdjustment adjustment,
            string adjustmentName,
            ToolTipSource toolTipSource,
            Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
            : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        {
        }

        /// <summary>
        /// Indices at or past the length of the list's first dimension give null instead of
        /// throwing; e.g. with four strings, index 3 gives the last string and index 4 gives null.
        /// </summary>
        protected override object GetIdFromIndex(int index)
        {
            // Get string ID "NOAH_T_VALUE_000"
            if (index >= this.OptionAdjustment.PerformanceStringList.GetLength(0))
            {
                return null;
            }

            return this.OptionAdjustment.PerformanceStringList[index];
        }
    }
}
