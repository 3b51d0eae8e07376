/*
 * Report initializer for the data log report, which passes the controller and one checkbox option
 * to DataLogReportDirector and returns whether it printed.
 */
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Printing
{
    public class DataLogReportInitializer : ReportInitializer
    {
        public DataLogReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        protected override bool PrintReport(IPrintEngine printEngine)
        {
            // Option 0 is the simplified display flag. With an empty options list,
            // GetOptionValueAt returns false, and the director receives false.
            bool simplifiedDataDisplay = GetOptionValueAt(0);
            var dir = new DataLogReportDirector(_controller, simplifiedDataDisplay);
            return dir.PrintReport(printEngine);
        }
    }
   
}
