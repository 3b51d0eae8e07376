using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;


namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
    /// <summary>
    /// Specializes an OptionAdjustmentViewModel.
    /// </summary>
    /// <remarks>
    /// Overrides the ToolTips of the choices.
    /// This is necessary due to one of the RadioButtons not being Enabled.
    /// The textstring assigned to the Disabled Button must be replaced
    /// by a text string more applicable to the enabled Button.
    /// </remarks>
    public class FrequencyTranslationEnableOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="FrequencyTranslationEnableOptionAdjustmentViewModel"/> class.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="mediator">The mediator.</param>
        /// <param name="side">Identifies the side.</param>
        /// <param name="adjustment">Identifies the adjustment.</param>
        /// <param name="adjustmentName">Name of adjustment.</param>
        /// <param name="toolTipSource">The tool tip source.</param>
        /// <param name="sortChoices">Sorter for the choices.</param>
        public FrequencyTranslationEnableOptionAdjustmentViewModel(
            IMemory memory, 
            OptionAdjustmentMediator mediator, 
            Hia.Audiology.Side side, 
            IAdjustment adjustment, 
            string adjustmentName, 
            ToolTipSource toolTipSource, 
            Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
            : base(
                    memory, 
                    mediator, 
                    side, 
                    adjustment, 
                    adjustmentName, 
                    toolTipSource, 
                    sortChoices)
        {
        }

        /// <summary>
        /// Refreshes avaialble choices.
        /// </summary>
        /// <param name="forceChoiceRecreation">Deteremins whether choices are forcefully recreated or not.</param>
        /// <remarks>
        /// This is an override of the base class function.
        /// The base class function is called to do the standard
        /// refreshing of choice lists, etc.
        /// Subsequent to that, tooltip information is set
        /// as done in the overridden code below.
        /// </remarks>
        public override void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            // The base call may recreate the choices, so the tooltip delegate is reattached
            // afterwards on every refresh.
            base.RefreshAvailableChoices(forceChoiceRecreation);

            // Each item is cast to OptionAdjustmentChoice, so any other IOptionAdjustmentChoice in
            // the list throws InvalidCastException.
            foreach (OptionAdjustmentChoice item in this.AvailableChoices)
            {
                item.GetToolTip = GetToolTip;
            }
        }

        /// <summary>
        /// Returns the tool tip text string for an index.
        /// </summary>
        /// <param name="choice">OptionAdjustmentChoice.</param>
        /// <param name="toolTipSide">toolTipSide.</param>
        /// <returns>Default Text String if index not 1.</returns>
        private string GetToolTip(OptionAdjustmentChoice choice, string toolTipSide)
        {
            // Index 1 gets its own text; every other index shares the default text. The side
            // argument is not used.
            if (choice.Index != 1)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LanguageCommon625P6UX);
            }
            else
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LanguageCommon626WP6UX);
            }
        }
    }
}
