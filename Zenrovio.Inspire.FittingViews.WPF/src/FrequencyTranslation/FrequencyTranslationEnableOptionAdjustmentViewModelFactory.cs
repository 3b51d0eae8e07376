using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
    /// <summary>
    /// Factory that creates FrequencyTranslationEnableOptionAdjustmentViewModels as OptionAdjustmentViewModels.
    /// The choices are sorted in a Frequency Translation specific order and the created mediator
    /// checks for conflicts with BNR when Frequency Translation is enabled.
    /// </summary>
    public class FrequencyTranslationEnableOptionAdjustmentViewModelFactory : FilteredOptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Int Array to set sorting order of list box.
        /// Used to set Index of choice.
        /// The first value of the array is normally the first choice.
        /// </summary>
        public static int[] _FrequencyTranslationPositionSortOrder = { 1, 0 };

        /// <summary>
        /// Service that when provided a side displays a message indicating the conflict and
        /// waits for user input to tell the system what to do.  Other implementations could be
        /// to reject automaticaly, etc.
        /// </summary>
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict
        {
            // Not given a default; it is passed unchanged to each mediator created, which calls it
            // when a conflict exists.
            get;
            set;
        }

        /// <summary>
        /// Creates an FrequencyTranslationEnableOptionAdjustmentViewModel.
        /// </summary>
        /// <param name="fi">FittingInstrument.</param>
        /// <param name="mediator">OptionAdjustmentMediator.</param>
        /// <param name="adjustment">Identifies the adjustment.</param>
        /// <returns>An Fitting FrequencyTranslationEnableOptionAdjustmentViewModel.</returns>
        /// <remarks>
        /// Will use stock assistance for the most part.
        /// The choices in the model uses the stock
        /// OptionAdjustmentChoice.
        /// </remarks>
        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(
            FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            // The mediator passed in is expected to come from CreateOptionAdjustmentMediator, so
            // that it carries the conflict prompt.
            return new FrequencyTranslationEnableOptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, this.AdjustmentName, this.ChoiceToolTipSource, this.SortChoices);
        }

        /// <summary>
        /// Sorts FrequencyTranslation choices.
        /// </summary>
        /// <param name="choices">Choices for FrequencyTranslation choices.</param>
        /// <returns>Sorted choices.</returns>
        /// <remarks>
        /// If there is a special sorting order that needs to be
        /// implemented, this method can be overridden.
        /// </remarks>
        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            // Choices are ordered by their position in the array, so index 1 comes before index 0.
            // An index that is not in the array gets -1 and sorts first.
            return choices.OrderBy(o => System.Array.IndexOf(_FrequencyTranslationPositionSortOrder, o.Index));
        }

        /// <summary>
        /// Creates a basic binaural OptionAdjustmentMediator for use with OptionAdjustmentViewModels.
        /// </summary>
        /// <param name="applyChangesBinaurally">Determines whether or not changes are applied binaurally.</param>
        /// <param name="mediatedAdjustments">Mediated adjustments.</param>
        /// <param name="e2eAdjustments">E2E Adjustments.</param>
        /// <param name="binauralTxManager">Binaural Transaction Manager.</param>
        /// <param name="e2eBehavior">IE2EBehavior.</param>
        /// <returns>A basic OptionAdjustmentMediator that will enable binaural transactions.</returns>
        /// <remarks>
        /// In the event a specialized OptionAdjustment mediator is needed,
        /// this method can be overridden.
        /// </remarks>
        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
         Func<bool> applyChangesBinaurally,
         GenericPair<IAdjustment> mediatedAdjustments,
         GenericPair<IAdjustment> e2eAdjustments,
         IBinauralTransactionManager binauralTxManager,
         IE2EBehavior e2eBehavior)
        {
            // e2eAdjustments and e2eBehavior are not passed on to this mediator.
            return new FrequencyTranslationEnableOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
            {
                PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict
            };
        }
    }
}
