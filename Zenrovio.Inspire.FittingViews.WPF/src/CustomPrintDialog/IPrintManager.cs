/*
 * Prints or previews a given report type with a list of options; each call returns a bool.
 */
using Zenrovio.Hia.Fitting.Reports;
using System.Collections.Generic;
namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
    public interface IPrintManager
    {
        bool Print( Report reportType, List<ReportOption> options );
        bool PrintPreview( Report reportType, List<ReportOption> options );        
    }
}
