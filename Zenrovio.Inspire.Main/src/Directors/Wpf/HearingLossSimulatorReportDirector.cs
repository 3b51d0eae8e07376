using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.CounselingTools;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;
using Zenrovio.Inspire.Main.Printing;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulatorReport;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Builds the one-page hearing loss simulation report from the counseling tools controller
    /// instead of a fitting controller.
    /// </summary>
    public class HearingLossSimulatorReportDirector : Director, IReportDirector
    {
        protected readonly ICounselingToolsController _controller;
        protected List<ReportPageViewModel> _pageViewModels;
        protected ReportHeaderViewModel _reportHeader;
        private ReportPrinter _printer;

        public string Description
        {
            get { return "!Report"; }
        }

        public HearingLossSimulatorReportDirector()
        {
            _controller = Inspire.Framework.MVC.AppController.Instance.CounselingToolsController;
            _pageViewModels = new List<ReportPageViewModel>();
        }

        public string PageTitle
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.APP_HEARINGLOSSSIMULATOR_10248__TITLE); }
        }

        public ReadOnlyCollection<ReportPageViewModel> PageViewModels
        {
            get { return _pageViewModels.AsReadOnly(); }
        }

        public ReportHeaderViewModel ReportHeaderViewModel { get { return _reportHeader; } }

        protected ReportPageViewModel GetPageViewModel()
        {
            // The true argument marks this view model as a report instance, separate from the live
            // screen's view model.
            HearingLossSimulatorViewModel hlsVM = new HearingLossSimulatorViewModel(_controller, _controller.AbstractModel, true);
            hlsVM.HearingLossSimulatorViewInitializedForReport();
            // The live view is cast, and a view of another type gives null, so
            // SyncViewModelsForReporting would throw.
            HearingLossSimulatorView view = _controller.GetHearingLossSimulatorView() as HearingLossSimulatorView;
            // The live view copies its state into the report view model so the page matches what
            // is on screen.
            view.SyncViewModelsForReporting(hlsVM);

            Zenrovio.Inspire.FittingViews.WPF.Reports.ReportPageViewModel pageViewModel = new ReportPageViewModel()
            {
                Content = new HearingLossSimulatorReportView(),
                ContentViewModel = hlsVM
            };

            return pageViewModel;
        }

        /// <summary>
        /// Request that the implementor print the date in this report
        /// </summary>
        /// <param name="printEngine"></param>
        public bool PrintReport(IPrintEngine printEngine)
        {
            // The printer is kept in a field, so it lives as long as this director.
            _printer = new ReportPrinter(this, printEngine);
            return _printer.PrintReport();
        }

        /// <summary>
        /// Get the object that must be assigned to report's view data context
        /// </summary>
        /// <param name="reportPageViewModel">The page view model whose view's data context is needing to be adjusted</param>
        /// <returns>The object that should be assigned to the report's content view data context.</returns>
        public object GetDataContext(ReportPageViewModel reportPageViewModel)
        {
            return reportPageViewModel.ContentViewModel;
        }

        /// <summary>
        /// Common data for print and email functionality should be fetched here from software controller method.
        /// Print and email both need the same data when they are called.
        /// The report view is written in XML and has the requirement for more data than any other fitting tab.
        /// </summary>
        /// <returns></returns>
        public CommonReportData GetCommonReportData()
        {
            // The null first argument means the report header data is built without a fitting
            // controller context.
            VersionNumberProvider provider = new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText);
            ReportHeaderWpfImageProvider imageProvider = new ReportHeaderWpfImageProvider();
            return Zenrovio.Inspire.Framework.MVC.FittingController.GetCommonReportData(null, provider, imageProvider.GetReportHeaderImage);
        }

        /// <summary>
        /// Provider the report implementor an opportunity to adjust the view models before/while
        /// they are printing. Any changes made to the parameter/view-model here will not be reflected
        /// in the UI.
        /// </summary>
        /// <param name="viewModels"></param>
        public void BeforePrinting(IEnumerable<ReportPageViewModel> viewModels)
        {
        }

        /// <summary>
        /// Request that the implementor construct the report data.
        /// </summary>
        public void BuildReportData()
        {
            // Clearing first means that rebuilding never leaves duplicate pages.
            _pageViewModels.Clear();

            // The provider gets a delegate, so common report data is fetched when it is asked for,
            // not here.
            CommonReportDataProvider commonReportDataProvider = new CommonReportDataProvider(() => GetCommonReportData());
            _reportHeader = new ReportHeaderViewModel(commonReportDataProvider, new ReportHeaderWpfImageProvider());
            _reportHeader.Title = PageTitle;

            // This report always has exactly one page.
            this._pageViewModels.Add(GetPageViewModel());
        }
    }
}
