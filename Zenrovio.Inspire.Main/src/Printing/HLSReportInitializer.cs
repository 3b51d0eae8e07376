/*
 * Report initializer for the hearing loss simulator report, which delegates to a new
 * HearingLossSimulatorReportDirector and returns its print result.
 */
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Printing
{
    public class HLSReportInitializer : ReportInitializer
    {
        public HLSReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        protected override bool PrintReport(IPrintEngine printEngine)
        {
            // The director is created without the controller or options, so it gets nothing from
            // this initializer except the engine.
            var dir = new HearingLossSimulatorReportDirector();
            return dir.PrintReport(printEngine);
        }
    }
   
}
