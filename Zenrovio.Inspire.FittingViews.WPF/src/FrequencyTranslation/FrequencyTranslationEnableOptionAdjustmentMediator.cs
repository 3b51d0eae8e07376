using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
    /// <summary>
    /// Specializes the OptionAdjustmentMediator for Frequency Translation enable radio button.
    /// </summary>
    /// <remarks>
    /// The predominant change is more descriptive names for the
    /// adjustment choices.
    /// Additionally, in the interests of ensuring that dependency
    /// issues are explicitly covered, specialized handling
    /// is used to verify the decision to enable Frequency Translation.
    /// </remarks>
    public class FrequencyTranslationEnableOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="FrequencyTranslationEnableOptionAdjustmentMediator"/> class.
        /// </summary>
        /// <param name="applyChangesBinaurally">Applies adjustment changes binaurally.</param>
        /// <param name="optionAdjustments">Binds the adjustments to the mediator.</param>
        /// <param name="binauralTxManager">Binaural transaction manager.</param>
        public FrequencyTranslationEnableOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally, 
            GenericPair<IAdjustment> optionAdjustments, 
            IBinauralTransactionManager binauralTxManager)
            : base(
                    applyChangesBinaurally, 
                    optionAdjustments, 
                    binauralTxManager) 
        { 
        }

        /// <summary>
        /// Service that when provided a side displays a message indicating the conflict and
        /// waits for user input to tell the system what to do.  Other implementations could be
        /// to reject automaticaly, etc.
        /// </summary>
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict
        {
            get;
            set;
        }

        /// <summary>
        /// Looks up the name of the inputted value for use with the standard automation peer.
        /// </summary>
        /// <param name="side">Sides to work with.</param>
        /// <param name="i">index to get the name item from.</param>
        /// <returns>Name of the choice item.</returns>
        /// <remarks>
        /// Overrides the standard value from base class to get more descriptive text.
        /// </remarks>
        internal override string GetMediatedNameFromOptionAdjustment(Hia.Audiology.Side side, int i)
        {
            // Index 0 has its own name; every other index gets the second name.
            if (i == 0)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LanguageCommon626V6UX);
            }

            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LanguageCommon626U6UX);
        }

        /// <summary>
        /// Helper method to set the choice based on adjustment id for the displayed side, or both
        /// sides if indicated so by the mediator.
        /// </summary>
        /// <param name="side">Sides to work with.</param>
        /// <param name="id">The id to set, must be an int.</param>
        /// <remarks>Overriden to perform explicit processing.</remarks>
        internal override void SetSelected(Hia.Audiology.Side side, object id)
        {
            var conflict = new SideHelper();

            // When binaural, both sides are checked, because base.SetSelected may apply the choice
            // to each of them.
            foreach (var singleSide in (ApplyChangesBinaurally() ? Hia.Audiology.Side.Both : side).GetSingleSideIterator())
            {
                var choice = GetChoiceFromId(singleSide, id);
                // Only choices that are selectable and conflict with BNR on that side count as
                // conflicts.
                if (ChoiceCanBeSelected(singleSide, choice) && CheckForConflict(singleSide, choice))
                {
                    conflict.Add(singleSide);
                }
            }

            // With no conflict, the change applies without a prompt. Otherwise it applies only if
            // the user agrees, and the prompt is shown once, however many sides conflict. The
            // prompt service must be set whenever a conflict can arise.
            if (conflict.Side == Hia.Audiology.Side.None || PromptForFrequencyLoweringBnrConflict.PromptUserToChangeBnr())
            {
                base.SetSelected(side, id);
            }
        }

        /// <summary>
        /// Checks to see if a chosen value causes a BNR conflict.
        /// </summary>
        /// <param name="side">side to work with.</param>
        /// <param name="choice">Choice, assumed non-null and verified to be selectable.</param>
        /// <returns>True if chosen value causes a conflict and would require change and user acknowledgement.</returns>
        private bool CheckForConflict(Hia.Audiology.Side side, IOptionAdjustmentChoice choice)
        {
            // Only selecting index 1 can conflict, and only when BNR is already on for that side.
            return (choice.Index == 1 && PromptForFrequencyLoweringBnrConflict.IsBnrEnabled(side));
        }
    }
}
