/*
 * Lays out the indicators-and-audiogram report next to the hearing aid configuration report inside
 * the report footer. When the footer formats, the outer XML of this report's first data record is
 * loaded twice, into two separate XMLDataSource objects: one exposes the root element and the
 * other exposes configuration nodes. Each source is attached to a nested report built for the
 * stored side, and Dispose releases both nested reports along with their hosting controls.
 */
#region Using Directives

using System;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;

#endregion

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
  public partial class IndicatorsConfigurationAudiogram : AutoSizingActiveReport
  {
    private Zenrovio.Hia.Audiology.Side _currentSide;

    private bool _alreadyDisposed;

    public IndicatorsConfigurationAudiogram()
    {
      InitializeComponent();
    }

    public IndicatorsConfigurationAudiogram(Zenrovio.Hia.Audiology.Side side) : this()
    {
      _currentSide = side;
    }


    private void reportFooter_Format(object sender, EventArgs e)
    {
      // Only the first record of the parent source is used; this string is parsed again for each
      // nested report.
      string xmlForAudiogramAndIndicator = ((XMLDataSource)DataSource).NodeList[0].OuterXml;

      XMLDataSource newDataSource = new XMLDataSource();

      // fitting indicators and audiogram
      {
        // Pattern "/*" hands the whole fragment to the nested report, which picks its own
        // audiogram and indicator nodes.
        newDataSource.RecordsetPattern = "/*";
        newDataSource.LoadXML(xmlForAudiogramAndIndicator);

        // That nested report reads NodeList[0] of this source, which is the root element, and
        // re-parses it in each of its footers.
        subReportIndicatorTonesAudiogram.Report = new FittingIndicatorsAudiogramSubReport(_currentSide);
        subReportIndicatorTonesAudiogram.Report.DataSource = newDataSource;
      }

      // hearing aid configuration
      {
        // A fresh source is needed because changing the pattern on the first object would also
        // change the source already handed to the indicators report.
        newDataSource = new XMLDataSource();
        newDataSource.RecordsetPattern = "//ns:configurationInfo//ns:configNode";
        newDataSource.LoadXML(xmlForAudiogramAndIndicator);

        subReportConfiguration.Report = new ConfigurationSubReport(_currentSide);
        subReportConfiguration.Report.DataSource = newDataSource;
      }
    }

    /// <summary>
    ///Resources management when done with the report.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!_alreadyDisposed)
      {
        if (disposing)
        {
          if (subReportIndicatorTonesAudiogram != null)
          {
            if (subReportIndicatorTonesAudiogram.Report != null)
            {
              subReportIndicatorTonesAudiogram.Report.Dispose();
              subReportIndicatorTonesAudiogram.Report = null;
            }
            subReportIndicatorTonesAudiogram.Dispose();
            subReportIndicatorTonesAudiogram = null;
          };

          if (subReportConfiguration != null)
          {
            if (subReportConfiguration.Report != null)
            {
              subReportConfiguration.Report.Dispose();
              subReportConfiguration.Report = null;
            }
            subReportConfiguration.Dispose();
            subReportConfiguration = null;
          };

          // The flag is set only on the disposing path, so a call with disposing false leaves a
          // later explicit Dispose free to release the nested reports.
          _alreadyDisposed = true;
        }
      }

      base.Dispose(disposing);
    }
  }
}
