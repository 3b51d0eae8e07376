using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Asks the clinician to confirm before a reserve-gain choice that would flatten the response
    /// curve is applied. PromptToFlattenResponse must be set before any selection that needs a
    /// prompt, or SetSelected will throw.
    /// </summary>
    public abstract class ReserveGainAdjustmentMediatorBase : OptionAdjustmentMediator
    {
        public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }

        public ReserveGainAdjustmentMediatorBase(
            System.Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            IBinauralTransactionManager binauralTxManager)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
        }

        /// <summary>
        /// Checks each affected side first, then prompts once for all of them. The selection is
        /// applied through the base only if no side needs flattening or the clinician accepts.
        /// </summary>
        internal override void SetSelected(Side side, object id)
        {
            // scan for side(s) with a valid selection to potentially be set. Record any applicable affectedMemories for later use.
            var notifyUserFlattenSides = new SideHelper();
            // A side appears here at most once, because the iterator yields each single side once.
            // Add would throw on a duplicate.
            var affectedMemories = new Dictionary<Side, IEnumerable<IMemory>>();

            // When changes apply binaurally, both ears are checked even if only one side started
            // the change, because the base set may touch both.
            var sides = ApplyChangesBinaurally() ? Side.Binaural.GetSingleSideIterator() : side.GetSingleSideIterator();

            foreach (var s in sides)
            {
                var choice = GetChoiceFromId(s, id);

                if (ChoiceCanBeSelected(s, choice) && CheckStuff(choice, out IEnumerable<IMemory> memoriesForSide))
                {
                    notifyUserFlattenSides.Add(s);
                    affectedMemories.Add(s, memoriesForSide);
                }
            }

            // only prompt the user when at least one side would be affected
            if (notifyUserFlattenSides.Side == Side.None ||
                PromptToFlattenResponse.PromptUserToFlattenResponseForVolumeControl(notifyUserFlattenSides.Side, affectedMemories))
            {
                base.SetSelected(side, id);
            }
        }

        /// <summary>
        /// Checks whether selecting the given choice would affect the response curve shape,
        /// and reports the memories that would be affected.
        /// </summary>
        /// <param name="choice">The choice about to be selected.</param>
        /// <param name="affectedMemoriesForSingleSide">The memories on the choice's side that would be affected.</param>
        /// <returns><c>true</c> if the user must be notified before the choice is set.</returns>
        protected abstract bool CheckStuff(IOptionAdjustmentChoice choice, out IEnumerable<IMemory> affectedMemoriesForSingleSide);
    }
}
