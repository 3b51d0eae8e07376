using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.Main.Printing;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Base class for fitting reports. Subclasses provide pages built from separate right-side and
    /// left-side containers.
    /// </summary>
    public abstract class ReportDirector : FittingDirector, IReportDirector
    {
        #region Constructor
        protected ReportDirector(InspireFittingController controller)
            : base(controller)
        {
            _pageViewModels = new List<ReportPageViewModel>();
        }
        #endregion

        #region Data

        public virtual string Description { get { return "!Report"; } }
        
        public abstract string PageTitle { get; }
        protected List<ReportPageViewModel> _pageViewModels;
        protected ReportHeaderViewModel _reportHeader;

        #endregion

        #region Implementation of abstract methods

        protected abstract IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer rightSideContainer, CompositionContainer leftSideContainer);
        #endregion

        #region IReportDirector implementation

        public ReadOnlyCollection<ReportPageViewModel> PageViewModels { get { return _pageViewModels.AsReadOnly(); } }
                
        /// <summary>
        /// The ReportHeaderViewModel that mediates content and behavior of the report header
        /// </summary>
        public ReportHeaderViewModel ReportHeaderViewModel { get { return _reportHeader; } }

        /// <summary>
        /// Request that the implementor print the date in this report
        /// </summary>
        /// <param name="printEngine"></param>
        public bool PrintReport(IPrintEngine printEngine)
        {
            _printer = new ReportPrinter(this, printEngine);
            return _printer.PrintReport();
        }

        /// <summary>
        /// Request that the implementor construct the report data.
        /// </summary>
        public void BuildReportData()
        {
            _pageViewModels.Clear();
            // Both side containers are disposed when the build finishes, so page view models must
            // not depend on them afterwards.
            using (CompositionContainer RightContainer = Controller.CreateFittingChildContainer())
            using (CompositionContainer LeftContainer = Controller.CreateFittingChildContainer())
            {
                // ensure the correct side for each
                AttributedModelServices.ComposeExportedValue(RightContainer, Hia.Audiology.Side.Right);
                AttributedModelServices.ComposeExportedValue(LeftContainer, Hia.Audiology.Side.Left);
                
                // The current side can be read from either container, and the left one is used
                // here.
                ICurrentSideProvider currentSideProvider = LeftContainer.GetExportedValue<ICurrentSideProvider>();
                // The header uses the right side whenever it is included, so binaural and right
                // fittings both use the right container, and only left-only fittings use the left.
                CompositionContainer sideContainerForService=(currentSideProvider.CurrentSide.IsSideIncluded(Hia.Audiology.Side.Right)) ? RightContainer : LeftContainer;                
                _reportHeader = sideContainerForService.GetExportedValue<ReportHeaderViewModel>();
                _reportHeader.Title = PageTitle;
                // Pages are added after the header is set, with any old pages already cleared
                // above.
                _pageViewModels.AddRange(GetPageViewModels(RightContainer, LeftContainer));
            }
        }

        /// <summary>
        /// Get the object that must be assigned to report's view data context
        /// </summary>
        /// <param name="reportPageViewModel">The page view model whose view's data context is needing to be adjusted</param>
        /// <returns>The object that should be assigned to the report's content view data context.</returns>
        public virtual object GetDataContext(ReportPageViewModel reportPageViewModel)
        {
            return reportPageViewModel.ContentViewModel;
        }

        /// <summary>
        /// Provider the report implementor an opportunity to adjust the view models before/while
        /// they are printing. Any changes made to the parameter/view-model here will not be reflected
        /// in the UI.
        /// </summary>
        /// <param name="viewModels"></param>
        public virtual void BeforePrinting(IEnumerable<ReportPageViewModel> viewModels)
        {
            // do nothing
        }

        #endregion
        #region Implementation details

        private ReportPrinter _printer;
        #endregion
    }
}
