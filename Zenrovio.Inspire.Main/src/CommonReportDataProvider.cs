/*
 * Supplies the header fields for fitting reports as a MEF export. Each import gets its own
 * instance because the part is NonShared. The constructor copies a snapshot of the common report
 * data and the session date into read-only properties.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    [Export(typeof(IReportHeaderDataProvider))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CommonReportDataProvider : IReportHeaderDataProvider
    {
        [ImportingConstructor]
        public CommonReportDataProvider(Func<CommonReportData> reportDataDelegate)
        {
            // The delegate is called once, here, so later changes to the report data are not seen
            // by this instance.
            CommonReportData reportData = reportDataDelegate();
            ApplicationVersion = reportData.SoftwareVersion;
            HeaderImage = reportData.ReportHeaderImage;
            PatientFirstName = reportData.ClientFirstName;
            PatientLastName = reportData.ClientLastName;
            // A session with no date set falls back to today's date.
            SessionDate = AppController.Instance.SessionController.SessionDate.GetValueOrDefault(DateTime.Today);
            UseDateOfTest = reportData.UseDateOfTest;
        }

        public string ApplicationVersion { get; private set; }
        public Image HeaderImage { get; private set; }
        public string PatientFirstName { get; private set; }
        public string PatientLastName { get; private set; }
        public DateTime SessionDate { get; private set; }
        public bool UseDateOfTest { get; private set; }
    }
}
