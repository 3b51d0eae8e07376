/*
 * Maps a hearing instrument side to its translated display name for report headings.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    internal static class FittingReportUtils
    {
        internal static string GetSideName(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LeftSideOnly);
                case Side.Right:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.RightSideOnly);
                default:
                    // Any side other than Left or Right yields null, which callers store as their
                    // SideName.
                    return null;
            }
        }
    }
}
