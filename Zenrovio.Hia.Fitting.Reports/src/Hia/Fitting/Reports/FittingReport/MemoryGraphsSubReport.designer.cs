namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    using System;
    using System.ComponentModel;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    
    
    /// <summary>
    /// Summary description for MemoryGraphsSubReport.
    /// </summary>
    partial class MemoryGraphsSubReport {
        private DataDynamics.ActiveReports.SubReport subReportMemoryGraph;
        private DataDynamics.ActiveReports.Shape shape1;
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryGraphsSubReport));
            this.subReportMemoryGraph = new DataDynamics.ActiveReports.SubReport();
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            // 
            // detail
            // 
            this.detail.ColumnCount = 2;
            this.detail.ColumnDirection = DataDynamics.ActiveReports.ColumnDirection.AcrossDown;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
                        this.subReportMemoryGraph,
                        this.shape1});
            this.detail.Height = 2.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // subReportMemoryGraph
            // 
            this.subReportMemoryGraph.CanGrow = false;
            this.subReportMemoryGraph.CanShrink = false;
            this.subReportMemoryGraph.CloseBorder = false;
            this.subReportMemoryGraph.Location = ((System.Drawing.PointF)(resources.GetObject("subReportMemoryGraph.Location")));
            this.subReportMemoryGraph.Name = "subReportMemoryGraph";
            this.subReportMemoryGraph.Report = null;
            this.subReportMemoryGraph.ReportName = "MemoryGraphSubReport";
            this.subReportMemoryGraph.Size = new System.Drawing.SizeF(3.75F, 2.5F);
            // 
            // shape1
            // 
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(3.75F, 2.5F);
            // 
            // MemoryGraphsSubReport
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            this.ReportStart += new System.EventHandler(this.MemoryGraphsSubReport_ReportStart);
        }
    }
}
