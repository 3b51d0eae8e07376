/*
 * Supplies the report header image by asking the shared ThemeManager instance for its manufacturer
 * report header logo image, rather than building one from logo data.
 */
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider
{
    public class ReportHeaderWinFormsImageProvider : ReportHeaderImageProviderBase
    {
        /// <summary>
        /// A null dataProvider is accepted, because the argument is never read.
        /// </summary>
        public override Image GetReportHeaderImage(IReportHeaderLogoDataProvider dataProvider)
        {
            // Always returns the theme's demo header, whatever the data provider holds.
            return ThemeManager.Instance.GetThemeImage(ThemeImage.ManufacturerReportHeaderLogo);
        }
    }
}
