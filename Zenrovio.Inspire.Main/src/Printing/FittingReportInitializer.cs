/*
 * Prints the fitting report from four checkbox options. Afterwards it refreshes the on-screen
 * fitting director, so the active view is shown again after the report director has drawn.
 */
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Printing
{
    public class FittingReportInitializer : ReportInitializer
    {
        public FittingReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        protected override bool PrintReport(IPrintEngine printEngine)
        {
            // Options are read in the order 0 modulation, 1 product, 2 technology description and
            // 3 signal processing. The director takes them as technology description, product,
            // modulation, signal processing. Missing indices read as false.
            bool ModulationInfo = GetOptionValueAt(0);
            bool ProductInfo = GetOptionValueAt(1);
            bool TechnolgyDescriptionInfo = GetOptionValueAt(2);
            bool SignalProcessingInfo = GetOptionValueAt(3);

            var dir = new FittingReportDirector(_controller, TechnolgyDescriptionInfo, 
                                                              ProductInfo, 
                                                              ModulationInfo, SignalProcessingInfo);
            bool result = dir.PrintReport(printEngine);
            
            // Only runs when the active view is a FittingDirectorView that has a director. The
            // report director is hidden, then the view's director is hidden and shown again. The
            // print result is returned whether or not this step runs.
            var currentFittingView = AppController.Instance.ActiveView as FittingDirectorView;
            var superView = currentFittingView?.Director;
            if (superView != null)
            {
                dir.HideCompletely();
                superView.HideCompletely();
                superView.ShowCompletely();
            }

            return result;
        }
    }
   
}
