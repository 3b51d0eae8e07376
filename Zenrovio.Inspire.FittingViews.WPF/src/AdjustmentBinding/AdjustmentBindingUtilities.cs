/*
 * Static helpers shared by the adjustment view models. They dispose whichever items of a sequence
 * implement IDisposable, and they build tooltip text that ends with a translated side label. They
 * also decide whether an adjustment should count as disabled because of its parent memory.
 */
using System;
using System.Collections;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    static class AdjustmentBindingUtilities
    {
        /// <summary>
        /// A null argument or one that is not IEnumerable does nothing; items that are not
        /// IDisposable are skipped.
        /// </summary>
        public static void AttemptDisposeAll(object enumerable)
        {
            IEnumerable items = enumerable as IEnumerable;
            if (items != null)
            {
                foreach (object item in items)
                {
                    AttemptDispose(item);
                }
            }
        }

        /// <summary>
        /// Extension on any object; null or a non-disposable object is a no-op.
        /// </summary>
        public static void AttemptDispose(this object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        public static string GetToolTipText(string toolTipTextWithoutSide, Side side)
        {
            // A null base text gives null rather than a bare side label; otherwise the text, a
            // space, then the side label, e.g. "Gain" with Side.Right gives "Gain " followed by
            // the right-side label.
            return toolTipTextWithoutSide != null ? string.Format(CultureInfo.CurrentCulture, "{0} {1}", toolTipTextWithoutSide, GetSideText(side)) : null;
        }

        public static string GetSideText(Side side)
        {
            switch (side)
            {
                case Side.Binaural:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupSummaryComfortGainSound); // "cg_side 3" 
                case Side.Right:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupSummaryComfortGainSoundR);  // "cg_side 1" 
                case Side.Left:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupSummaryComfortGainSoundL); // "cg_side 2"
            }
            // Any other side, such as None, gives an empty label, so GetToolTipText then ends with
            // a trailing space.
            return string.Empty;
        }

        public static bool IsParentMemoryDisabled(IAdjustment adjustment, IMemory parentMemory)
        {
            // The conditional binds looser than ||, so the whole || group is the non-memory
            // branch. For a memory adjustment, the result is exactly whether the memory is
            // disabled. For any other adjustment, a proxy may report it disabled; otherwise only
            // "ComfortToClarity" counts as disabled, in the three manual environments. In both of
            // those cases parentMemory is dereferenced, so it must then be non-null.
            return adjustment is IMemoryAdjustment
                ? !parentMemory.Enabled
                : (adjustment is FittingAdjustmentProxy && ((FittingAdjustmentProxy)adjustment).IsParentMemoryDisabled())
                || (adjustment.Name == "ComfortToClarity"
                    && (parentMemory.MemoryEnvironment == MemoryEnvironment.ManualNonSpeech
                        || parentMemory.MemoryEnvironment == MemoryEnvironment.ManualSpeech1
                        || parentMemory.MemoryEnvironment == MemoryEnvironment.ManualSpeech2)
                    );
        }
    }
}
