/*
 * Fills two group footers, each holding a nested report, from the XML of this report's first data
 * record. When a footer formats, its handler parses that record's outer XML into a new
 * XMLDataSource with its own recordset pattern. Audiogram nodes feed an AudiogramSubreport and
 * indicator tone nodes feed a FittingIndicatorsSubReport, both built for the side given to the
 * constructor. The audiogram footer is hidden when the record holds no audiogram node, and Dispose
 * releases each nested report before the control that hosts it.
 */
#region Using Directives

using System;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;

#endregion

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
  public partial class FittingIndicatorsAudiogramSubReport : AutoSizingActiveReport
  {
    /// <summary>
    /// Passed unchanged to every nested report that the footer handlers create.
    /// </summary>
    private Zenrovio.Hia.Audiology.Side _currentSide;

    private bool _alreadyDisposed;

    /// <summary>
    /// Constructor.
    /// </summary>
    public FittingIndicatorsAudiogramSubReport(Zenrovio.Hia.Audiology.Side currentSide)
      : this()
    {
      _currentSide = currentSide;
    }

    /// <summary>
    /// Initialization.
    /// </summary>
    private FittingIndicatorsAudiogramSubReport()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Resources management when done with the report.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls release the nested reports only once; it is set even
      // when disposing is false.
      if (!_alreadyDisposed)
      {
        if (disposing)
        {
          if (subReportAudiogram != null)
          {
            if (subReportAudiogram.Report != null)
            {
              subReportAudiogram.Report.Dispose();
              subReportAudiogram.Report = null;
            }
            subReportAudiogram.Dispose();
            subReportAudiogram = null;
          }

          if (subReportIndicators != null)
          {
            if (subReportIndicators.Report != null)
            {
              subReportIndicators.Report.Dispose();
              subReportIndicators.Report = null;
            }
            subReportIndicators.Dispose();
            subReportIndicators = null;
          }
        }
        _alreadyDisposed = true;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Inserts the audiogram sub-report into the report.
    /// </summary>
    private void groupFooterAudiogram_Format(object sender, EventArgs e)
    {
      XMLDataSource newDataSource = new XMLDataSource();

      newDataSource.RecordsetPattern = "//ns:audiogramInfo";
      // Assumes the parent source holds at least one node; only that first node is re-parsed, so
      // any further records are not read here.
      newDataSource.LoadXML(((XMLDataSource)DataSource).NodeList[0].OuterXml);

      if (newDataSource.NodeList.Count > 0)
      {
        this.groupFooterAudiogram.Visible = true;
        AudiogramSubreport subReport = new AudiogramSubreport(_currentSide);

        // check if NR was present i.e., there exists an "*" symbol in the audiogram data
        if (newDataSource.NodeList[0].ParentNode.InnerXml.Contains("*"))
          subReport.InsertNRAsteriskNote();

        subReportAudiogram.Report = subReport;
        subReportAudiogram.Report.DataSource = newDataSource;
      }
      else
      {
        // Hiding the footer keeps an empty audiogram area off the page when the pattern matched
        // nothing.
        this.groupFooterAudiogram.Visible = false;
      }
    }

    /// <summary>
    /// Inserts the indicator data sub-report into the report.
    /// </summary>
    private void groupFooterIndicators_Format(object sender, EventArgs e)
    {
      XMLDataSource newDataSource = new XMLDataSource();
      {
        newDataSource.RecordsetPattern = "//ns:indicatorTonesInfo//ns:iTone";
      }
      newDataSource.LoadXML(((XMLDataSource)DataSource).NodeList[0].OuterXml);

      // Unlike the audiogram footer, this footer stays visible whatever the pattern matches.
      subReportIndicators.Report = new FittingIndicatorsSubReport(_currentSide);
      subReportIndicators.Report.DataSource = newDataSource;
    }
  }
}
