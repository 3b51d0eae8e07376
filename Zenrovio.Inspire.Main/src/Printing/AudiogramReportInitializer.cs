/*
 * Report initializer for the audiogram report: after the base class has validated and set the
 * print mode, it hands the engine to a new AudiogramReportDirector and returns that director's
 * result.
 */
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Printing
{
    public class AudiogramReportInitializer : ReportInitializer
    {
        public AudiogramReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        /// <summary>
        /// Reached only through ReportInitializer.Print, after the engine and report validation
        /// have passed and both instruments are in PrintOrExport mode.
        /// </summary>
        protected override bool PrintReport(IPrintEngine printEngine)
        {
            var dir = new AudiogramReportDirector();
            return dir.PrintReport(printEngine);
        }
    }
   
}
