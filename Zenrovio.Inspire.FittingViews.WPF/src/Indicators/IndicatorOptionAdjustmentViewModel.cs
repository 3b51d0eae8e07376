/*
 * View model for option adjustments backed by a MultiIndicatorStimulusAdjustmentProxy, where
 * choices carry group-header tags. The GetTagFromIndex override maps a choice index to the
 * informative memory adjustment's presentation type, then to a translated header label. After the
 * base refresh, RefreshAvailableChoices clears every tag equal to the one before it. As a result,
 * a header appears only on the first choice of each run of equal tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class IndicatorOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        public IndicatorOptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Hia.Audiology.Side side, IAdjustment adjustment, string adjustmentName, ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
            : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        { }

        public override void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            base.RefreshAvailableChoices(forceChoiceRecreation);
            // The loop walks backward so each comparison sees the earlier choice's original tag.
            // With tags Auto, Auto, Auto it gives Auto, null, null. A forward pass would null the
            // second tag, then compare the third with null and keep it. The loop stops at 1, so
            // the first tag always stays, and empty or single-item lists are untouched.
            for (int i = _AvailableChoices.Count() - 1; i >= 1; i--)
            {
                var choice = _AvailableChoices.ElementAt(i) as OptionAdjustmentChoice;
                var preChoice = _AvailableChoices.ElementAt(i-1) as OptionAdjustmentChoice;

                if(choice.Tag != null && choice.Tag.Equals(preChoice.Tag))
                {
                    choice.Tag = null;
                }
            }
        }
        protected override object GetTagFromIndex(int index)
        {
            var multiIndicatorProxy = OptionAdjustment as MultiIndicatorStimulusAdjustmentProxy;
            // A null proxy or memory adjustment gives null types, and then no header.
            var memoryPresentationTypes = multiIndicatorProxy?.InformativeMemoryAdjustment?.GetIndicatorPresentationType();
            // An index past the end of the types list also gets no header.
            if (memoryPresentationTypes == null || index >= memoryPresentationTypes.Count())
            {
                return null;
            }
          
            return ConvertPresentationTypeToHeaderLabel(memoryPresentationTypes[index]);
        }

        /// <summary>
        /// Signal_R shares the Auto label, so Auto choices followed by Signal_R choices form one
        /// header group after the refresh. A null or unlisted type gives an empty string, which is
        /// still a tag and is compared like any other.
        /// </summary>
        private string ConvertPresentationTypeToHeaderLabel(IndicatorPresentationType? presentationType)
        {
            if (!presentationType.HasValue)
            {
                return string.Empty;
            }
            switch (presentationType)
            {
                case IndicatorPresentationType.Auto:
                    return UITranslator.GetString(InspireStringKeys.IndicatorPresentationType_Auto);
                case IndicatorPresentationType.HubAssist:
                    return UITranslator.GetString(InspireStringKeys.IndicatorPresentationType_Hub);
                case IndicatorPresentationType.Directional_R:
                    return UITranslator.GetString(InspireStringKeys.IndicatorPresentationType_Directional);
                case IndicatorPresentationType.Signal_R:
                    return UITranslator.GetString(InspireStringKeys.IndicatorPresentationType_Auto);
            }
            return string.Empty;
        }
    }
}
