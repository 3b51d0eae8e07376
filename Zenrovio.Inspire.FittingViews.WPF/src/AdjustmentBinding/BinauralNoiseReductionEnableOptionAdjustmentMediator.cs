/*
 * Asks the user before an on/off option is switched on while frequency lowering is enabled.
 * SetSelected collects the sides whose requested choice is both selectable and conflicting. It
 * forwards to the base mediator only when no side conflicts or the prompt returns true. Display
 * names map index 0 to OFF and any other index to ON.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class BinauralNoiseReductionEnableOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        public BinauralNoiseReductionEnableOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> optionAdjustments, IBinauralTransactionManager binauralTxManager) : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
        }

        /// <summary>
        /// Must be assigned before SetSelected runs, because both the conflict check and the prompt
        /// dereference it.
        /// </summary>
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict 
        {
            get; 
            set; 
        }

        internal override void SetSelected(Side side, object id)
        {
            SideHelper selectableSides = new SideHelper();
            // When changes apply binaurally, each single side of Side.Binaural is checked;
            // otherwise only the given side is checked.
            foreach (Side eachSide in (ApplyChangesBinaurally() ? Side.Binaural : side).GetSingleSideIterator())
            {
                Controls.General.WPF.IOptionAdjustmentChoice choice = GetChoiceFromId(eachSide, id);
                if (ChoiceCanBeSelected(eachSide, choice) && CheckForConflict(choice))
                {
                    selectableSides.Add(eachSide);
                }
            }

            // The prompt runs at most once per call, even if both sides conflict. A declined
            // prompt cancels the selection for every side.
            if (selectableSides.Side == Side.None || PromptForFrequencyLoweringBnrConflict.PromptUserToChangeFrequencyLowering())
            {
                base.SetSelected(side, id);
            }   
        }

        internal override void SetSelectionPreviewed(Side side, object id, bool isSelectionPreviewed)
        {
            base.SetSelectionPreviewed(side, id, isSelectionPreviewed);
        }

        /// <summary>
        /// Only the choice with Index 1 can conflict. For example, choosing index 0 never prompts.
        /// </summary>
        private bool CheckForConflict(Controls.General.WPF.IOptionAdjustmentChoice choice)
        {
            return choice.Index == 1
                && PromptForFrequencyLoweringBnrConflict.IsFrequencyLoweringEnabled();
        }

        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            // Any nonzero index, such as 1 or 2, yields the ON text.
            if (i != 0)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ON);
            }
            else
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFF);
            }
        }
    }
}
