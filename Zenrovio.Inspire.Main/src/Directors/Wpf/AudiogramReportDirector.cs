using Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.Main.Printing;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;


namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This class builds the audiogram report.
    /// </summary>
    public class AudiogramReportDirector : Director, IReportDirector
    {
        #region Protected

        /// <summary>
        /// Gets the page view models.
        /// </summary>
        /// <value>The page view models.</value>
        protected List<ReportPageViewModel> _pageViewModels;

        /// <summary>
        ///  The view model for the report header.
        /// </summary>
        protected ReportHeaderViewModel _reportHeaderViewModel;

        #endregion

        #region Public

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            // Fixed text, not translated, unlike PageTitle.
            get { return "!Report"; }
        }

        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        public AudiogramReportDirector()
        {
            _pageViewModels = new List<ReportPageViewModel>();
        }
        #endregion

        /// <summary>
        /// Gets the report screen name.
        /// </summary>
        public string PageTitle
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1643928); }
        }

        #region IReportDirector Members

        /// <summary>
        /// Gets the page view models.
        /// </summary>
        /// <value>The page view models.</value>
        public ReadOnlyCollection<ReportPageViewModel> PageViewModels
        {
            // Read-only wrapper over the live list, so callers see later rebuilds but cannot
            // change the list.
            get { return _pageViewModels.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the report header image view model.
        /// </summary>
        /// <value>The report header image view model.</value>
        public ReportHeaderViewModel ReportHeaderViewModel
        {
            get { return _reportHeaderViewModel; }
        }

        /// <summary>
        /// Gets the page view model.
        /// </summary>
        /// <param name="rawData">The raw data.</param>
        /// <returns></returns>
        protected ReportPageViewModel GetPageViewModel(OfficeSystemRawAudiogramData rawData)
        {
            var viewModel = new AudiogramReportViewModel(rawData);
            // A fresh view per page; its binding comes from GetDataContext, which returns the
            // content view model.
            var view = new AudiogramReportView() { };

            var pageviewModel = new ReportPageViewModel()
            {
                Content = view,
                ContentViewModel = viewModel
            };

            return pageviewModel;
        }


        /// <summary>
        /// Prints the report.
        /// </summary>
        /// <param name="printEngine">The print engine.</param>
        /// <returns>True if printed successfully; false if error or user cancel.</returns>
        public bool PrintReport(IPrintEngine printEngine)
        {
            ReportPrinter printer = new ReportPrinter(this, printEngine);
            return printer.PrintReport();
        }

		/// <summary>
		/// Gets the data context to use in PageViewModels.
		/// </summary>
        /// <param name="reportPageViewModel">The report page view model.</param>
		/// <returns>The object that should be used as the data context of a paginated page.</returns>
        public object GetDataContext(ReportPageViewModel reportPageViewModel)
        {
            return reportPageViewModel.ContentViewModel;
        }

        /// <summary>
        /// Gets the common report data.
        /// </summary>
        /// <returns></returns>
        public CommonReportData GetCommonReportData()
        {
            VersionNumberProvider versionProvider =
                new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer,
                                      PFSVersionManager.Instance.VersionDisplayText);
            var headerImageProvider = new ReportHeaderWpfImageProvider();
            // Null first argument as given; the header image is loaded only when the delegate
            // runs.
            var data = FittingController.GetCommonReportData(null, versionProvider, () => headerImageProvider.GetReportHeaderImage());
            // Forces the report to show the test date and not the creation date.
            data.UseDateOfTest = true;

            return data;
        }

        /// <summary>
        /// Raised before the pages are printed to print the page.
        /// </summary>
        /// <param name="viewModels">The view models that will be printed.</param>
        public void BeforePrinting(IEnumerable<ReportPageViewModel> viewModels)
        {

        }

        /// <summary>
        /// Builds the report data (Header and pages).
        /// </summary>
        public void BuildReportData()
        {
            // Cleared first so a repeated build gives one page, not one more page each time.
            _pageViewModels.Clear();

            var rawAuddata = OfficeSystemRoot.Instance.GetRawAudiogramData();

            CommonReportDataProvider commonReportDataProvider = new CommonReportDataProvider(GetCommonReportData);

            // With no audiogram data, today's date is shown as the test date.
            DateTime testDate = rawAuddata != null ? rawAuddata.LastModifiedDate : DateTime.Now;
                
            // The constructor fetches the common report data at once, so patient and version are
            // fixed at build time.
            var headerViewModel = new AudiogramReportHeaderDataProvider(testDate);

            _reportHeaderViewModel = new ReportHeaderViewModel(headerViewModel, new ReportHeaderWpfImageProvider())
            {
                Title = PageTitle
            };
            // Always exactly one page, even when rawAuddata is null; the page view model gets that
            // null.
            _pageViewModels.Add(GetPageViewModel(rawAuddata));
        }
        #endregion
    }

    /// <summary>
    /// This class provides the audiogram report header data.
    /// </summary>
    public class AudiogramReportHeaderDataProvider : IReportHeaderDataProvider
    {
        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        /// <param name="sessionDate">Date of the session.</param>
        public AudiogramReportHeaderDataProvider(DateTime sessionDate)
        {
            // Read once here, so later changes to patient or version do not show in this header.
            CommonReportData commonData = GetCommonReportData();
            ApplicationVersion = commonData.SoftwareVersion;
            HeaderImage = commonData.ReportHeaderImage;
            PatientFirstName = commonData.ClientFirstName;
            PatientLastName = commonData.ClientLastName;
            SessionDate = sessionDate;
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        public string ApplicationVersion { get; private set; }

        /// <summary>
        /// Gets the head image.
        /// </summary>
        public Image HeaderImage { get; private set; }

        /// <summary>
        /// Gets the patient's first name.
        /// </summary>
        public string PatientFirstName { get; private set; }

        /// <summary>
        /// Gets the patient's last name.
        /// </summary>
        public string PatientLastName { get; private set; }

        /// <summary>
        /// Gets the date of the session.
        /// </summary>
        public DateTime SessionDate { get; private set; }

        /// <summary>
        /// Determines whether to show the Date of Test or just the date that the report was created, indicating that it may be a placeholder.
        /// </summary>
        public bool UseDateOfTest { get { return true; } }

        /// <summary>
        /// Gets the common report data.
        /// </summary>
        /// <returns></returns>
        public CommonReportData GetCommonReportData()
        {
            VersionNumberProvider versionProvider =
                new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer,
                                      PFSVersionManager.Instance.VersionDisplayText);
            var headerImageProvider = new ReportHeaderWpfImageProvider();
            // Same call as AudiogramReportDirector.GetCommonReportData, but without setting
            // UseDateOfTest on the result.
            return FittingController.GetCommonReportData(null, versionProvider, () => headerImageProvider.GetReportHeaderImage());
        }
    }
}
