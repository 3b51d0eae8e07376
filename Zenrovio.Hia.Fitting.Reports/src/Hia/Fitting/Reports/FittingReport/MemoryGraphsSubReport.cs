/*
 * Lays out memory graphs in two columns, across then down, one per data record. ReportStart caches
 * this report's XMLDataSource, and each detail Format then pairs the current record position with
 * the graph adapter at the same index. It builds a MemoryGraphSubReport from that adapter and
 * feeds it the record's own XML filtered to memory nodes. Records past the end of the adapter list
 * print as empty cells without a border.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;

#endregion

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
  internal partial class MemoryGraphsSubReport : AutoSizingActiveReport, ILocalize
  {
    /// <summary>
    /// Index i belongs to data record i; the list is null when the constructor got null, which
    /// turns detail_Format into a no-op.
    /// </summary>
    private readonly List<FittingReport.GraphAdapter> _graphAdapters;

    private XMLDataSource _dataSource;

    private bool _alreadyDisposed;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    private MemoryGraphsSubReport()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      Localize(this);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal MemoryGraphsSubReport(IList<FittingReport.GraphAdapter> graphAdapters)
      : this()
    {
      // The list is copied, so later changes to the caller's list do not reach the report.
      if (graphAdapters != null)
        _graphAdapters = new List<FittingReport.GraphAdapter>(graphAdapters);
    }

    /// <summary>
    /// Localize the report.
    /// </summary>
    public void Localize(ActiveReport target)
    {
    }

    /// <summary>
    /// Resources management when done with the report.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!_alreadyDisposed)
      {
        if (disposing)
        {
          if (subReportMemoryGraph != null)
          {
            if (subReportMemoryGraph.Report != null)
            {
              subReportMemoryGraph.Report.Dispose();
              subReportMemoryGraph.Report = null;
            }
            subReportMemoryGraph.Dispose();
            subReportMemoryGraph = null;
          }

          _dataSource = null;

          if (components != null)
            components.Dispose();
        }

        _alreadyDisposed = true;
      }

      base.Dispose(disposing);
    }


    private void detail_Format(object sender, EventArgs e)
    {
      if (_graphAdapters != null)
      {
        // Relies on ReportStart having set _dataSource first. For example, with 3 adapters and 4
        // records, positions 0 to 2 get graphs and position 3 gets an empty, borderless cell.
        if (_graphAdapters.Count <= _dataSource.CurrentPosition)
        {
          // hide subreport - end of road
          subReportMemoryGraph.Report = null;
          shape1.LineColor = Color.Transparent;
          return;
        }
        else
        {
          // show memory graph
          shape1.LineColor = Color.Gray;
        }

        subReportMemoryGraph.Report = new MemoryGraphSubReport(_graphAdapters[_dataSource.CurrentPosition]);

        // The record's XML comes from the parent's node list at the same position used to pick the
        // adapter, so the graph and its data stay paired.
        string newXml = _dataSource.NodeList[_dataSource.CurrentPosition].OuterXml;

        XMLDataSource newDataSource = new XMLDataSource();
        newDataSource.LoadXML(newXml);
        newDataSource.RecordsetPattern = "//ns:memoryInfo";

        subReportMemoryGraph.Report.DataSource = newDataSource;
      }
    }

    private void MemoryGraphsSubReport_ReportStart(object sender, EventArgs e)
    {
      // Cached here because detail_Format reads the position and nodes of this source for every
      // record.
      _dataSource = (XMLDataSource)DataSource;
    }
  }
}
