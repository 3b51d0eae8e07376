namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    using System;
    using System.ComponentModel;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    
    
    /// <summary>
    /// Summary description for IndicatorsConfigurationAudiogram.
    /// </summary>
    partial class IndicatorsConfigurationAudiogram {
        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        private DataDynamics.ActiveReports.SubReport subReportIndicatorTonesAudiogram;
        private DataDynamics.ActiveReports.SubReport subReportConfiguration;
        
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IndicatorsConfigurationAudiogram));
            this.reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            this.reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            this.subReportIndicatorTonesAudiogram = new DataDynamics.ActiveReports.SubReport();
            this.subReportConfiguration = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0F;
            // 
            // ReportHeader
            // 
            this.reportHeader1.Height = 0F;
            this.reportHeader1.Name = "reportHeader";
            // 
            // ReportFooter
            // 
            this.reportFooter1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
                        this.subReportIndicatorTonesAudiogram,
                        this.subReportConfiguration});
            this.reportFooter1.Height = 0.25F;
            this.reportFooter1.Name = "reportFooter";
            this.reportFooter1.Format += new System.EventHandler(this.reportFooter_Format);
            // 
            // subReportIndicatorTonesAudiogram
            // 
            this.subReportIndicatorTonesAudiogram.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportIndicatorTonesAudiogram.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicatorTonesAudiogram.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportIndicatorTonesAudiogram.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicatorTonesAudiogram.Border.RightColor = System.Drawing.Color.Black;
            this.subReportIndicatorTonesAudiogram.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicatorTonesAudiogram.Border.TopColor = System.Drawing.Color.Black;
            this.subReportIndicatorTonesAudiogram.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicatorTonesAudiogram.CloseBorder = false;
            this.subReportIndicatorTonesAudiogram.Height = 0.25F;
            this.subReportIndicatorTonesAudiogram.Left = 0F;
            this.subReportIndicatorTonesAudiogram.Name = "subReportIndicatorTonesAudiogram";
            this.subReportIndicatorTonesAudiogram.Report = null;
            this.subReportIndicatorTonesAudiogram.Top = 0F;
            this.subReportIndicatorTonesAudiogram.Width = 4.5F;
            // 
            // subReportConfiguration
            // 
            this.subReportConfiguration.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportConfiguration.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportConfiguration.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportConfiguration.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportConfiguration.Border.RightColor = System.Drawing.Color.Black;
            this.subReportConfiguration.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportConfiguration.Border.TopColor = System.Drawing.Color.Black;
            this.subReportConfiguration.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportConfiguration.CloseBorder = false;
            this.subReportConfiguration.Height = 0.25F;
            this.subReportConfiguration.Left = 4.5F;
            this.subReportConfiguration.Name = "subReportConfiguration";
            this.subReportConfiguration.Report = null;
            this.subReportConfiguration.Top = 0F;
            this.subReportConfiguration.Width = 3F;
            // 
            // IndicatorsConfigurationAudiogram
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.reportHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.reportFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: norma" +
                            "l; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-st" +
                            "yle: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
