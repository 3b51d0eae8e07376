using System;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider
{
    /// <summary>
    /// Provides the data needed for retrieving the appropriate report header logo
    /// </summary>
    public interface IReportHeaderLogoDataProvider
    {
        /// <summary>
        /// The event fired off when the options for the report header logo options have changed
        /// </summary>
        event EventHandler LogoDataChanged;

        /// <summary>
        /// One of the values from the enum ReportHeaderOptions to determine which report header logo to display
        /// </summary>
        ReportHeaderOptions ReportHeaderSelectedOption { get; }

        /// <summary>
        /// The file path of the report header personal image options
        /// </summary>
        string ReportHeaderPersonalImageFilePath { get; }

        /// <summary>
        /// Each line of the user entered text for the report header text logo
        /// </summary>
        string ReportHeaderTextLine1 { get; }
        /// <summary>
        /// Lines 2 to 4 follow the same rule as line 1 and are used with the UseText option.
        /// </summary>
        string ReportHeaderTextLine2 { get; }
        string ReportHeaderTextLine3 { get; }
        string ReportHeaderTextLine4 { get; }
    }
}
