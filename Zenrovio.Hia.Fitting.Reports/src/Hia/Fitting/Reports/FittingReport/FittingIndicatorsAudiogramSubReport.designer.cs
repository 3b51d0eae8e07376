namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    using System;
    using System.ComponentModel;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    
    
    /// <summary>
    /// Summary description for FittingIndicatorsAudiogramSubReport.
    /// </summary>
    partial class FittingIndicatorsAudiogramSubReport {
        private DataDynamics.ActiveReports.GroupHeader groupHeaderAudiogram;
        private DataDynamics.ActiveReports.GroupFooter groupFooterAudiogram;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderIndicators;
        private DataDynamics.ActiveReports.GroupFooter groupFooterIndicators;
        private DataDynamics.ActiveReports.SubReport subReportAudiogram;
        private DataDynamics.ActiveReports.SubReport subReportIndicators;
        
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FittingIndicatorsAudiogramSubReport));
            this.groupHeaderAudiogram = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterAudiogram = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportAudiogram = new DataDynamics.ActiveReports.SubReport();
            this.groupHeaderIndicators = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterIndicators = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportIndicators = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0F;
            this.detail.Name = "detail";
            this.detail.Visible = false;
            // 
            // groupHeaderAudiogram
            // 
            this.groupHeaderAudiogram.Height = 0F;
            this.groupHeaderAudiogram.Name = "groupHeaderAudiogram";
            this.groupHeaderAudiogram.Visible = false;
            // 
            // groupFooterAudiogram
            // 
            this.groupFooterAudiogram.CanShrink = true;
            this.groupFooterAudiogram.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
                        this.subReportAudiogram});
            this.groupFooterAudiogram.Height = 0.25F;
            this.groupFooterAudiogram.Name = "groupFooterAudiogram";
            this.groupFooterAudiogram.Format += new System.EventHandler(this.groupFooterAudiogram_Format);
            // 
            // subReportAudiogram
            // 
            this.subReportAudiogram.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportAudiogram.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAudiogram.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportAudiogram.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAudiogram.Border.RightColor = System.Drawing.Color.Black;
            this.subReportAudiogram.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAudiogram.Border.TopColor = System.Drawing.Color.Black;
            this.subReportAudiogram.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAudiogram.CloseBorder = false;
            this.subReportAudiogram.Height = 0.25F;
            this.subReportAudiogram.Left = 0F;
            this.subReportAudiogram.Name = "subReportAudiogram";
            this.subReportAudiogram.Report = null;
            this.subReportAudiogram.ReportName = "";
            this.subReportAudiogram.Top = 0F;
            this.subReportAudiogram.Width = 4.4F;
            // 
            // groupHeaderIndicators
            // 
            this.groupHeaderIndicators.Height = 0F;
            this.groupHeaderIndicators.Name = "groupHeaderIndicators";
            this.groupHeaderIndicators.Visible = false;
            // 
            // groupFooterIndicators
            // 
            this.groupFooterIndicators.CanShrink = true;
            this.groupFooterIndicators.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
                        this.subReportIndicators});
            this.groupFooterIndicators.Height = 0.25F;
            this.groupFooterIndicators.Name = "groupFooterIndicators";
            this.groupFooterIndicators.Format += new System.EventHandler(this.groupFooterIndicators_Format);
            // 
            // subReportIndicators
            // 
            this.subReportIndicators.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportIndicators.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicators.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportIndicators.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicators.Border.RightColor = System.Drawing.Color.Black;
            this.subReportIndicators.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicators.Border.TopColor = System.Drawing.Color.Black;
            this.subReportIndicators.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportIndicators.CloseBorder = false;
            this.subReportIndicators.Height = 0.25F;
            this.subReportIndicators.Left = 0F;
            this.subReportIndicators.Name = "subReportIndicators";
            this.subReportIndicators.Report = null;
            this.subReportIndicators.ReportName = "";
            this.subReportIndicators.Top = 0F;
            this.subReportIndicators.Width = 4.4F;
            // 
            // FittingIndicatorsAudiogramSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 4.4F;
            this.Sections.Add(this.groupHeaderAudiogram);
            this.Sections.Add(this.groupHeaderIndicators);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterIndicators);
            this.Sections.Add(this.groupFooterAudiogram);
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
