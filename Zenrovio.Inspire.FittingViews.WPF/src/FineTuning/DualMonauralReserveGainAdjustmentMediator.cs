using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// <c>OptionAdjustmentMediator</c> for reserve gain in Dual Monaural mode.
    /// </summary>
    public class DualMonauralReserveGainAdjustmentMediator : RegularReserveGainAdjustmentMediator
    {
        /// <summary>
        /// Read on every selection rather than once, so it follows the side the view currently
        /// targets.
        /// </summary>
        private readonly System.Func<Side> _getSideToAdjust;

        public DualMonauralReserveGainAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            IBinauralTransactionManager binauralTxManager,
            System.Func<Side> getSideToAdjust)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
            _getSideToAdjust = getSideToAdjust ?? throw new System.ArgumentNullException(nameof(getSideToAdjust));
        }

        /// <summary>
        /// Only the side given by the delegate is checked for flattening, not the passed side. A
        /// declined prompt returns before anything is written.
        /// </summary>
        internal override void SetSelected(Side side, object id)
        {
            // scan for side(s) with a valid selection to potentially be set. Record any applicable affectedMemories for later use.
            var notifyUserFlattenSides = new SideHelper();
            var affectedMemories = new Dictionary<Side, IEnumerable<IMemory>>();
            var sideToAdjust = _getSideToAdjust();

            foreach (var s in sideToAdjust.GetSingleSideIterator())
            {
                var choice = GetChoiceFromId(s, id);

                if (ChoiceCanBeSelected(s, choice) && CheckStuff(choice, out IEnumerable<IMemory> memoriesForSide))
                {
                    notifyUserFlattenSides.Add(s);
                    affectedMemories.Add(s, memoriesForSide);
                }
            }

            if (notifyUserFlattenSides.Side != Side.None && !PromptToFlattenResponse.PromptUserToFlattenResponseForVolumeControl(notifyUserFlattenSides.Side, affectedMemories))
            {
                return;
            }

            // A binaural write happens only when every single side accepts the choice. Otherwise
            // it falls through to per-side writes on sideToAdjust.
            if (ApplyChangesBinaurally() || (sideToAdjust == Side.Binaural))
            {
                // can we do an update binaurally
                bool allowBinaural = CanBeSelectedBinaurally(id);
                if (allowBinaural)
                {
                    // do a binaural set
                    using (CreateDefaultBinauralUndoTransaction(id))
                    {
                        IEnumerable<Side> enumRange = Side.Binaural.GetSingleSideIterator();
                        // Writes the right ear first when the change began on the right, so the
                        // originating side is set before the other one.
                        if (side == Side.Right)
                        {
                            enumRange = enumRange.Reverse();
                        }
                        foreach (Side s in enumRange)
                        {
                            var choice = GetChoiceFromId(s, id);
                            if (choice != null)
                            {
                                // The apply of the position forces an update to the adjustment, including ForceRefresh()
                                ((IPositionAdjustment)OptionAdjustments.GetValue(s)).Position = choice.Index;
                            }
                        }
                    }
                    // This return skips the per-side loop, so a binaural set never also triggers a
                    // forced refresh.
                    return;
                }
            }

            // perform the single set on each adjustment, but ONLY if it is different from what is there
            // If it is exactly the same, then our only solution is to force that side to update.
            // This condition will only happen when the user SINGLY changes their channel to the SAME thing
            // that they have the binaural/other channel set to. In dual monaural.
            foreach (Side s in sideToAdjust.GetSingleSideIterator())
            {
                var choice = GetChoiceFromId(s, id);
                if ((choice != null) && choice.IsEnabled)
                {
                    // Setting the same Position does not update the adjustment, so ForceRefresh is
                    // needed to push the choice. The adjustment must implement IReserveGain, or
                    // the cast throws.
                    if (((IPositionAdjustment)OptionAdjustments.GetValue(s)).Position == choice.Index)
                    {
                        // the position will not change with update if it is the same
                        ((IReserveGain)OptionAdjustments.GetValue(s)).ForceRefresh();
                    }
                    else
                    {
                        // The apply of the position forces an update to the adjustment, including ForceRefresh()
                        ((IPositionAdjustment)OptionAdjustments.GetValue(s)).Position = choice.Index;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false as soon as either ear rejects the choice, including when the id has no
        /// choice on that side.
        /// </summary>
        private bool CanBeSelectedBinaurally(object id)
        {
            bool allowBinaural = true;
            foreach (var singleSide in Side.Binaural.GetSingleSideIterator())
            {
                var choice = GetChoiceFromId(singleSide, id);
                if (!ChoiceCanBeSelected(singleSide, choice))
                {
                    allowBinaural = false;
                    break;
                }
            }
            return allowBinaural;
        }
    }
}
