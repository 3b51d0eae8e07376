/*
 * Report-header images come from providers whose subclasses implement the overload that takes an
 * IReportHeaderLogoDataProvider. The parameterless overload builds a new
 * ReportTabUserPreferencesFacade on each call and passes it to that overload as the data source.
 */
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider
{
    public interface IReportHeaderImageProvider
    {
        Image GetReportHeaderImage();
      
        Image GetReportHeaderImage(IReportHeaderLogoDataProvider logoDataProvider);
    }

    public abstract class ReportHeaderImageProviderBase : IReportHeaderImageProvider
    {
        public abstract Image GetReportHeaderImage(IReportHeaderLogoDataProvider dataProvider);

        public Image GetReportHeaderImage()
        {
            ReportTabUserPreferencesFacade userprefFacade = new ReportTabUserPreferencesFacade();

            // Binds to the abstract overload, so the subclass's logic decides which image is
            // returned.
            return GetReportHeaderImage(userprefFacade);
        }
    }
}
