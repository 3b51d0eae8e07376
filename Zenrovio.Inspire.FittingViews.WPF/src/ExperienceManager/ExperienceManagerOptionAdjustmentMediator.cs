/*
 * Adapts the base option-adjustment mediator for experience manager screens by changing how
 * options are named and which side a selection applies to. Option names come from the base
 * mediator unless replaced. With short names on, index 3 becomes "T". With short names off,
 * indices 0 to 3 map to translated labels. Selection requests pass the requested side through an
 * optional filter before being forwarded to the base, with a working cursor shown meanwhile. The
 * filter and the EnableThreeEvenIfAutoAccIsOn flag are set once in the constructor and exposed
 * read-only to callers.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    using System;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Shared.Controls.WPF;
    using InspireStringEnums;

    public class ExperienceManagerOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        protected bool _useShortNames;

        /// <summary>
        /// Maps a requested side to the side that should actually change. When it is null,
        /// SetSelected uses the requested side unchanged.
        /// </summary>
        public Func<Side, Side> GetAutoAccEnabledSideFilter { get; private set; }
        public bool EnableThreeEvenIfAutoAccIsOn { get; private set; }

        public ExperienceManagerOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            IBinauralTransactionManager binauralTxManager,
            Func<Side, Side> getAutoAccEnabledSideFilter,
            bool enableThreeEvenIfAutoAccIsOn,
            bool useShortNames)
            : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
        {
            GetAutoAccEnabledSideFilter = getAutoAccEnabledSideFilter;
            EnableThreeEvenIfAutoAccIsOn = enableThreeEvenIfAutoAccIsOn;
            this._useShortNames = useShortNames;
        }

        /// <summary>
        /// Example: with short names on, index 3 returns "T" and index 1 returns the base name.
        /// With them off, index 1 returns the translated mid-audibility label. Index 7 falls back
        /// to the base name because the lookup returns null.
        /// </summary>
        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            var coreName = base.GetMediatedNameFromOptionAdjustment(side, i);
            if (this._useShortNames)
            {
                if (i == 3) { return "T"; }
                return coreName;
            }
            return ExperienceManagerOptionAdjustmentMediator.GetExpMgrNameFromIndex(i) ?? coreName;
        }

        /// <summary>
        /// Returns null for any index outside 0 to 3 so that callers can fall back to another name.
        /// </summary>
        public static string GetExpMgrNameFromIndex(int i)
        {
            switch (i)
            {
                case 0:
                    return UITranslator.GetString(InspireStringKeys.Audibility_Low);
                case 1:
                    return UITranslator.GetString(InspireStringKeys.Audibility_Mid);
                case 2:
                    return UITranslator.GetString(InspireStringKeys.Audibility_High);
                case 3:
                    return UITranslator.GetString(InspireStringKeys.vcType_Title);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The finally block restores the working cursor even when the side filter or the base
        /// selection throws.
        /// </summary>
        internal override void SetSelected(Side side, object id)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Working);
                var sideToChange = side;
                if (GetAutoAccEnabledSideFilter != null)
                {
                    sideToChange = GetAutoAccEnabledSideFilter(side);
                }
                base.SetSelected(sideToChange, id);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Working);
            }
        }
    }
}
