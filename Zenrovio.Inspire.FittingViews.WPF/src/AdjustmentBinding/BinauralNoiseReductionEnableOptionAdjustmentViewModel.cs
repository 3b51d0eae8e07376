/*
 * Option adjustment view model whose choice tooltips come from the mediator's display name for
 * each choice's side and index. Paired with the binaural noise reduction mediator, a choice with
 * index 0 shows OFF text and any other choice shows ON text.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{

    public class BinauralNoiseReductionEnableOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        public BinauralNoiseReductionEnableOptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, string adjustmentName, ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices) : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        {
        }

        public override void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            base.RefreshAvailableChoices(forceChoiceRecreation);
            // The delegate is set again after every base refresh, since the base call may recreate
            // the choices.
            foreach (OptionAdjustmentChoice choice in AvailableChoices)
            {
                choice.GetToolTip = GetToolTip;
            }
        }

        private string GetToolTip(OptionAdjustmentChoice choice, string toolTipSide)
        {
            // The toolTipSide argument is not used; the text depends only on the choice's side and
            // index.
            return _Mediator.GetMediatedNameFromOptionAdjustment(choice.Side, choice.Index);
        }
    }
}
