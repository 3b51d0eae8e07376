/*
 * Prints a report after the print engine confirms it. The page building runs under a UI-blocking
 * dialog that shows the translated printing text. The build asks the report director for its data,
 * then wraps each page's content in a ReportPage whose data context is the shared header view
 * model. All pages are then handed to PrintUtils together with the director's description. Content
 * view models are switched on while pages are built and switched off in a finally block, so they
 * are reset even when building or printing throws.
 */
using System.Collections.Generic;
using System.Windows;


using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.Dialogs.UiBlocking;
using Zenrovio.Inspire.Main.Printing;
using Zenrovio.Inspire.Controls.General.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Keeps no state besides the two collaborators it is given, and each print rebuilds every page
    /// from the director.
    /// </summary>
    class ReportPrinter
    {
        private IReportDirector _reportDirector;
        private IPrintEngine _printEngine;

        public ReportPrinter(IReportDirector report, IPrintEngine printEngine)
        {
            _reportDirector = report;
            _printEngine = printEngine;
        }

        /// <summary>
        /// Returns false only when the user declines the confirmation; true means the print action
        /// was run, and its outcome is not checked here.
        /// </summary>
        public bool PrintReport()
        {
            if (!_printEngine.ConfirmPrint())
            {
                return false;
            }

            UiBlockingDialogDirector.BlockUiAndExecuteAction(new WPFDialog(), InternalPrint, UITranslator.GetString(InspireStringKeys.Printing));

            return true;
        }

        private void InternalPrint()
        {
            // Runs before any header, title or page view model is read from the director.
            _reportDirector.BuildReportData();

            ReportHeaderViewModel reportHeaderViewModel = _reportDirector.ReportHeaderViewModel;
            // Every page shares this one header view model, so each printed page carries the same
            // title.
            reportHeaderViewModel.Title = _reportDirector.PageTitle;

            var viewModels = _reportDirector.PageViewModels;
            var pagesToPrint = new List<FrameworkElement>();
            try
            {
                foreach (ReportPageViewModel viewModel in viewModels)
                {
                    var contentViewModel = viewModel.ContentViewModel;
                    if (!contentViewModel.IsActive)
                    {
                        contentViewModel.IsActive = true;
                    }

                    // Setting the content's own DataContext stops it from inheriting the header
                    // view model that the wrapping ReportPage gets below.
                    viewModel.Content.DataContext = _reportDirector.GetDataContext(viewModel);
                    var pageView = new ReportPage(viewModel.Content)
                        {
                            DataContext = reportHeaderViewModel
                        };

                    pagesToPrint.Add(pageView);

                    _reportDirector.BeforePrinting(viewModels);
                }

                // Pages are printed in the order of PageViewModels.
                PrintUtils.AddWpfMarginsAndPrint(_printEngine, _reportDirector.Description, pagesToPrint.ToArray());    
            }
            finally
            {
                // Every content view model ends up inactive, including any that were already
                // active before printing began.
                foreach (ReportPageViewModel viewModel in _reportDirector.PageViewModels)
                {
                    viewModel.ContentViewModel.IsActive = false;
                }
            }
        }
    }
}
