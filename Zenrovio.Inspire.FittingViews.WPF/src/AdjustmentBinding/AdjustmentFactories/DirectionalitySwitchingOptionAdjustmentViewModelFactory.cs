/*
 * Builds an option mediator whose display names for options come from each side's taper. The
 * factory reads the taper of the left and right adjustments, finds the index of the smallest and
 * the largest entry, and passes these index pairs to the mediator. When the factory is not
 * ascending, the two pairs are swapped, so the roles flip. The mediator then gives the option at
 * the stored minimum index and the option at the stored maximum index translated names, and
 * returns null for every other option.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories
{
    using System;
    using System.Linq;
    using System.Text;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;

    using InspireStringEnums;

    class DirectionalitySwitchingOptionAdjustmentViewModelFactory : TaperSortedOptionAdjustmentViewModelFactory
    {
        public DirectionalitySwitchingOptionAdjustmentViewModelFactory(Boolean isAscending = true)
            : base(isAscending)
        {
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // A null adjustment on a side leaves its taper null, so that side's min and max
            // indices stay null and no option on that side gets a special name.
            var taperL = mediatedAdjustments.GetValue(Side.Left) == null ? null : mediatedAdjustments.GetValue(Side.Left).Taper;
            var taperR = mediatedAdjustments.GetValue(Side.Right) == null ? null : mediatedAdjustments.GetValue(Side.Right).Taper;

            // IndexOf returns the first position of the extreme value, so a taper of 3, 1, 1, 5
            // gives a min index of 1 and a max index of 3.
            var mins = new GenericPair<int?>(taperL == null ? null : (int?)taperL.IndexOf(taperL.Min(t => t)), taperR == null ? null : (int?)taperR.IndexOf(taperR.Min(t => t)));
            var maxs = new GenericPair<int?>(taperL == null ? null : (int?)taperL.IndexOf(taperL.Max(t => t)), taperR == null ? null : (int?)taperR.IndexOf(taperR.Max(t => t)));

            if (this._isAscending)
            {
                return new DirectionalitySwitchingOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, mins, maxs);
            }

            // Descending order passes the largest-taper index as the minimum and the
            // smallest-taper index as the maximum.
            return new DirectionalitySwitchingOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, maxs, mins);
        }
    }

    public class DirectionalitySwitchingOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        private GenericPair<int?> _minPair;

        private GenericPair<int?> _maxPair;

        public DirectionalitySwitchingOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> optionAdjustments, IBinauralTransactionManager binauralTxManager, GenericPair<int?> minPair, GenericPair<int?> maxPair)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
            this._minPair = minPair;
            this._maxPair = maxPair;
        }

        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            // A null stored index never equals an int, so such a side always falls through to
            // null. The minimum is checked first, so if both indices coincide (for example, an
            // all-equal taper), the minimum name wins.
            if (this._minPair.GetValue(side) == i)
            {
                return UITranslator.GetString(InspireStringKeys.PairedAdjustmentNameMinimumFromOmni);
            }
            else if (this._maxPair.GetValue(side) == i)
            {
                return UITranslator.GetString(InspireStringKeys.PairedAdjustmentNameMaximumFromOmni);
            }

            return null;
        }
    }
}
