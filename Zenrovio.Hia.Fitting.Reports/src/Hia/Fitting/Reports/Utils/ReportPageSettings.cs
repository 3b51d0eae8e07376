using System.Drawing.Printing;
using System.ComponentModel;

namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    /// <summary>
    /// This class is a helper class containing reference to Report Printer Settings.
    /// It will allow customizing the report by setting margins and other Page Settings for printing.
    /// </summary>
    internal class ReportPageSettings
    {
        /// <summary>
        /// This method sets the Report Page settings to differents parameters. This can be used to
        /// customize reports and their settings.
        /// </summary>
        /// <param name="report">The report to be customized.</param>
        public static void SetReportPageSettings(DataDynamics.ActiveReports.ActiveReport report)
        {
            // Proceed to set the different customization if the report was passed through.
            if (null != report && null != report.PageSettings)
            {
                bool accessDenied = false;
                PrinterSettings.StringCollection printers = null;
                try
                {
                    // Listing printers can throw Win32Exception when the print spooler cannot be
                    // reached; then the report keeps its own margins.
                    printers = PrinterSettings.InstalledPrinters;
                }
                catch (Win32Exception)
                {
                    accessDenied = true;
                }

                // Margins change only when at least one printer is installed, based on the paper
                // size of the default printer.
                if (false == accessDenied && printers.Count > 0)
                {
                    // Paper kinds other than Letter and A4 leave the report margins unchanged.
                    switch (new PageSettings().PaperSize.Kind)
                    {
                        case PaperKind.Letter:
                            report.PageSettings.Margins = new DataDynamics.ActiveReports.Document.Margins(.5f, .3f, .5f, .3f);
                            break;

                        case PaperKind.A4:
                            report.PageSettings.Margins = new DataDynamics.ActiveReports.Document.Margins(.4f, .4f, .3f, .2f);
                            break;
                    }
                }
            }
        }
    }
}
