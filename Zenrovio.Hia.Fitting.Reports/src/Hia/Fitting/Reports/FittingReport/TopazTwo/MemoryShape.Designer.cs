namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    public partial class MemoryShape
    {
        private DataDynamics.ActiveReports.Shape shapeMemory;
        private DataDynamics.ActiveReports.SubReport subReportMemory;

        #region ActiveReport Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MemoryShape));
            this.shapeMemory = new DataDynamics.ActiveReports.Shape();
            this.subReportMemory = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemory,
            this.subReportMemory});
            this.detail.Height = 4.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeMemory
            // 
            this.shapeMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Height = 4.5F;
            this.shapeMemory.Left = 0F;
            this.shapeMemory.LineWeight = 3F;
            this.shapeMemory.Name = "shapeMemory";
            this.shapeMemory.RoundingRadius = 3F;
            this.shapeMemory.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeMemory.Top = 0.01F;
            this.shapeMemory.Width = 7.5F;
            // 
            // subReportMemory
            // 
            this.subReportMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportMemory.Border.RightColor = System.Drawing.Color.Black;
            this.subReportMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportMemory.Border.TopColor = System.Drawing.Color.Black;
            this.subReportMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportMemory.CloseBorder = false;
            this.subReportMemory.Height = 4.5F;
            this.subReportMemory.Left = 0.05F;
            this.subReportMemory.Name = "subReportMemory";
            this.subReportMemory.Report = null;
            this.subReportMemory.ReportName = "Memory";
            this.subReportMemory.Top = 0.07F;
            this.subReportMemory.Width = 7.4F;
            // 
            // MemoryShape
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
