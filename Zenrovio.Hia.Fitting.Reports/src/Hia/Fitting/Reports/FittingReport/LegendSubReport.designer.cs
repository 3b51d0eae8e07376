namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    using System;
    using System.ComponentModel;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    
    
    /// <summary>
    /// Summary description for LegendSubReport.
    /// </summary>
    partial class LegendSubReport {
        private DataDynamics.ActiveReports.Shape shape1;
        private DataDynamics.ActiveReports.Picture picture1;
        private DataDynamics.ActiveReports.Label labelHeader;
        private DataDynamics.ActiveReports.Shape shape2;
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegendSubReport));
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.picture1 = new DataDynamics.ActiveReports.Picture();
            this.labelHeader = new DataDynamics.ActiveReports.Label();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).BeginInit();
            // 
            // detail
            // 
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
                        this.shape1,
                        this.picture1,
                        this.labelHeader,
                        this.shape2});
            this.detail.Height = 2F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shape1
            // 
            this.shape1.BackColor = System.Drawing.Color.Red;
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(7.5F, 0.25F);
            // 
            // picture1
            // 
            this.picture1.Image = null;
            this.picture1.LineWeight = 0F;
            this.picture1.Location = ((System.Drawing.PointF)(resources.GetObject("picture1.Location")));
            this.picture1.Name = "picture1";
            this.picture1.Size = new System.Drawing.SizeF(7.5F, 1.75F);
            // 
            // labelHeader
            // 
            this.labelHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.labelHeader.ForeColor = System.Drawing.Color.White;
            this.labelHeader.HyperLink = null;
            this.labelHeader.Location = ((System.Drawing.PointF)(resources.GetObject("labelHeader.Location")));
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.SizeF(7.2F, 0.25F);
            this.labelHeader.Text = "[Legend]";
            // 
            // shape2
            // 
            this.shape2.LineColor = System.Drawing.Color.Gray;
            this.shape2.Location = ((System.Drawing.PointF)(resources.GetObject("shape2.Location")));
            this.shape2.Name = "shape2";
            this.shape2.Size = new System.Drawing.SizeF(7.5F, 2F);
            // 
            // LegendSubReport
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.labelHeader)).EndInit();
        }
    }
}
