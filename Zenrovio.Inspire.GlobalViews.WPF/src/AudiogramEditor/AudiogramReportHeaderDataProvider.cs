/*
 * Supplies the header fields of an audiogram report. The constructor asks FittingController for
 * the common report data once and copies the version, header image and client names into read-only
 * properties.
 */
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Drawing;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class AudiogramReportHeaderDataProvider : IReportHeaderDataProvider
    {
        public AudiogramReportHeaderDataProvider()
        {
            var commonReportData = GetCommonReportData();
            ApplicationVersion = commonReportData.SoftwareVersion;
            HeaderImage = commonReportData.ReportHeaderImage;
            PatientFirstName = commonReportData.ClientFirstName;
            PatientLastName = commonReportData.ClientLastName;
            // When the session has no date, today's date is used instead.
            SessionDate = AppController.Instance.SessionController.SessionDate.GetValueOrDefault(DateTime.Today);
        }

        public string ApplicationVersion { get; private set; }
        public Image HeaderImage { get; private set; }
        public string PatientFirstName { get; private set; }
        public string PatientLastName { get; private set; }
        public DateTime SessionDate { get; private set; }
        public bool UseDateOfTest => true;

        public CommonReportData GetCommonReportData()
        {
            var versionNumberProvider = new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText);
            var reportHeaderWpfImageProvider = new ReportHeaderWpfImageProvider();
            // No fitting model is passed, so the common data is gathered without one.
            // GetReportHeaderImage is handed over as a method delegate rather than called here.
            // Each call builds new version and image providers.
            return FittingController.GetCommonReportData((FittingModel)null, versionNumberProvider, reportHeaderWpfImageProvider.GetReportHeaderImage);
        }
    }
}
