/*
 * Picks a report initializer from the requested Report kind and the active fitting controller,
 * then hands it an engine that prints, previews or renders to PDF. The bool methods return false
 * for a Report value with no initializer. PrintFittingReportToMemoryStream renders the fitting
 * report with the fitting office report options.
 */
namespace Zenrovio.Inspire.Main.Managers
{
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
    using Zenrovio.Inspire.Main.Printing;
    using System.IO;
    using Zenrovio.Hia.Fitting.Reports;
    using System.Collections.Generic;


    public class PrintManager : IPrintManager
    {
        public bool Print(Report reportType, List<ReportOption> options)
        {
            return Print(reportType, options, new PrintPrintEngine());
        }

        public bool PrintPreview(Report reportType, List<ReportOption> options)
        {
            return Print(reportType, options, new PrintPreviewPrintEngine());
        }

        /// <summary>
        /// Renders into a PdfPrintEngine and returns its PdfMemoryStream. For an unmatched report
        /// kind, nothing is rendered before the stream is read.
        /// </summary>
        public MemoryStream PrintToMemoryStream(Report reportType, List<ReportOption> options)
        {
            PdfPrintEngine printEngine = new PdfPrintEngine();
            ReportInitializer reportPrinter = GetReportPrintInitializer(reportType, options);
            reportPrinter?.Print(printEngine);
            
            var memoryStream = printEngine.PdfMemoryStream;
            return memoryStream;
        }

        private bool Print(Report reportType, List<ReportOption> options, IPrintEngine printEngine)
        {
            ReportInitializer reportPrinter = GetReportPrintInitializer(reportType, options);
            // The null-conditional yields null for an unmatched report kind, and ?? turns that
            // into false.
            return reportPrinter?.Print(printEngine) ?? false;
        }

        private ReportInitializer GetReportPrintInitializer(Report reportType, List<ReportOption> options)
        {
            // The as cast gives null when the active controller is not an
            // InspireFittingController, and that null is passed on to the initializer.
            var controller = AppController.Instance.ActiveController as InspireFittingController;
            switch (reportType)
            {
                case Report.FittingReport:
                    return new FittingReportInitializer(controller, options);
                case Report.VerificationReport:
                    return new VerificationReportInitializer(controller, options);
                case Report.DataLogReport:
                    return new DataLogReportInitializer(controller, options);
                case Report.AudiogramReport:
                    return new AudiogramReportInitializer(controller, options);
                case Report.HearingLossSimulatorReport:
                    return new HLSReportInitializer(controller, options);
                case Report.DeviceGuide:
                    return new DeviceGuideReportInitializer(controller, options);
                // Unlisted Report values give null, which the callers treat as nothing to print.
                default:
                    return null;
            }
        }

        public MemoryStream PrintFittingReportToMemoryStream()
        {
            var controller = AppController.Instance.ActiveController as InspireFittingController;
            return PrintToMemoryStream(Report.FittingReport, PrintViewModel.GetFittingOfficeReportOptions(controller));
        }
    }
}
