using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Reports Provider
    /// </summary>
    public interface IReportDirector
    {
        /// <summary>
        /// Gets the description for the report.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the title for the report.
        /// </summary>
        string PageTitle { get; }

        /// <summary>
        /// Gets the data context for the specified FittingViews.WPF.Reports.ReportPageViewModel.
        /// </summary>
        /// <param name="ReportPageViewModel">The report page view model.</param>
        object GetDataContext(ReportPageViewModel ReportPageViewModel);

        /// <summary>
        /// Actions to do before the report is printed, such as scaling graphs.
        /// </summary>
        /// <param name="ViewModels">The view models that will be printed.</param>
        void BeforePrinting(IEnumerable<ReportPageViewModel> ViewModels);

        /// <summary>
        /// Gets the report pages.
        /// </summary>
        ReadOnlyCollection<ReportPageViewModel> PageViewModels { get; }

        /// <summary>
        /// Gets the report header.
        /// </summary>
        ReportHeaderViewModel ReportHeaderViewModel { get; }

        /// <summary>
        /// Builds the report data.
        /// </summary>
        void BuildReportData();
    }
}
