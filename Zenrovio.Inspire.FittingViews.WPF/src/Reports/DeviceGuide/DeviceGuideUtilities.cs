/*
 * Combines the left and right instruments' environment names for one memory index into a single
 * label.
 */
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    internal static class DeviceGuideUtilities
    {
        internal static string BuildMemoryEnvironmentName(GenericPair<FittingInstrument> instruments, int index)
        {
            // Each side gives the empty string when its FittingInstrument or Instrument is null,
            // or when it has index memories or fewer.
            var memoryEvnNamePair = instruments.Convert(fi => fi != null && fi.Instrument != null && fi.Instrument.Memories.Count > index ? fi.Instrument.GetMemory(index).CurrentEnvironmentName : string.Empty);
            var leftIndexMemoryEnvironmentName = memoryEvnNamePair.GetValue(Side.Left);
            var rightIndexMemoryEnvironmentName = memoryEvnNamePair.GetValue(Side.Right);

            // When the right side is blank or equal to the left (Equals here is ordinal and
            // case-sensitive), the left name is returned even if it is empty. For example, "Quiet"
            // and "Quiet" give "Quiet".
            if (string.IsNullOrWhiteSpace(rightIndexMemoryEnvironmentName) || leftIndexMemoryEnvironmentName.Equals(rightIndexMemoryEnvironmentName))
            {
                return leftIndexMemoryEnvironmentName;
            }

            // For example, left "" and right "Music" give "Music".
            if (string.IsNullOrWhiteSpace(leftIndexMemoryEnvironmentName))
            {
                return rightIndexMemoryEnvironmentName;
            }

            // Two different, non-blank names are joined with " / ", so "Quiet" and "Music" give
            // "Quiet / Music".
            return string.Format(CultureInfo.InvariantCulture, "{0} / {1}", leftIndexMemoryEnvironmentName, rightIndexMemoryEnvironmentName);
        }
    }
}
