namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    public partial class Memory
    {
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderTitle;
        private DataDynamics.ActiveReports.GroupFooter groupFooterTitle;
        private DataDynamics.ActiveReports.Label labelMemoryIndex;
        private DataDynamics.ActiveReports.Label labelCurrentSettings;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderFeatures;
        private DataDynamics.ActiveReports.GroupFooter groupFooterFeatures;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderChannels;
        private DataDynamics.ActiveReports.GroupFooter groupFooterChannels;
        private DataDynamics.ActiveReports.SubReport subReportTopazOneChannel;
        private DataDynamics.ActiveReports.SubReport subReportFeatures1;
        private DataDynamics.ActiveReports.SubReport subReportFeatures2;
        private DataDynamics.ActiveReports.SubReport subReportFeatures3;

        #region ActiveReport Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Memory));
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderTitle = new DataDynamics.ActiveReports.GroupHeader();
            this.labelMemoryIndex = new DataDynamics.ActiveReports.Label();
            this.labelCurrentSettings = new DataDynamics.ActiveReports.Label();
            this.groupFooterTitle = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderFeatures = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterFeatures = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportFeatures2 = new DataDynamics.ActiveReports.SubReport();
            this.subReportFeatures1 = new DataDynamics.ActiveReports.SubReport();
            this.groupHeaderChannels = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterChannels = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportTopazOneChannel = new DataDynamics.ActiveReports.SubReport();
            this.subReportFeatures3 = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0F;
            this.detail.Name = "detail";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // groupHeaderTitle
            // 
            this.groupHeaderTitle.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.labelMemoryIndex,
            this.labelCurrentSettings});
            this.groupHeaderTitle.Height = 0.12F;
            this.groupHeaderTitle.Name = "groupHeaderTitle";
            this.groupHeaderTitle.Format += new System.EventHandler(this.groupHeaderTitle_Format);
            // 
            // labelMemoryIndex
            // 
            this.labelMemoryIndex.DataField = "@memoryName";
            this.labelMemoryIndex.Height = 0.16F;
            this.labelMemoryIndex.HyperLink = null;
            this.labelMemoryIndex.Left = 0.05F;
            this.labelMemoryIndex.MultiLine = false;
            this.labelMemoryIndex.Name = "labelMemoryIndex";
            this.labelMemoryIndex.Style = "color: Black; font-size: 8pt; font-weight: bold; vertical-align: middle; white-space: nowrap";
            this.labelMemoryIndex.Text = "MemoryIndex";
            this.labelMemoryIndex.Top = 0.025F;
            this.labelMemoryIndex.Width = 4F;
            // 
            // labelCurrentSettings
            // 
            this.labelCurrentSettings.DataField = "@currentSettings";
            this.labelCurrentSettings.Height = 0.14F;
            this.labelCurrentSettings.HyperLink = null;
            this.labelCurrentSettings.Left = 4.3F;
            this.labelCurrentSettings.MultiLine = false;
            this.labelCurrentSettings.Name = "labelCurrentSettings";
            this.labelCurrentSettings.Style = "color: Black; font-size: 7.5pt; font-weight: bold; text-align: right; vertical-align: middle; white-space: nowrap";
            this.labelCurrentSettings.Text = "Current Settings:";
            this.labelCurrentSettings.Top = 0F;
            this.labelCurrentSettings.Width = 3F;
            // 
            // groupFooterTitle
            // 
            this.groupFooterTitle.Height = 0F;
            this.groupFooterTitle.Name = "groupFooterTitle";
            // 
            // groupHeaderFeatures
            // 
            this.groupHeaderFeatures.Height = 0F;
            this.groupHeaderFeatures.Name = "groupHeaderFeatures";
            // 
            // groupFooterFeatures
            // 
            this.groupFooterFeatures.ColumnLayout = false;
            this.groupFooterFeatures.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportFeatures2,
            this.subReportFeatures1,
            this.subReportFeatures3});
            this.groupFooterFeatures.Height = 0.4F;
            this.groupFooterFeatures.Name = "groupFooterFeatures";
            // 
            // subReportFeatures2
            // 
            this.subReportFeatures2.CloseBorder = false;
            this.subReportFeatures2.Height = 0.4F;
            this.subReportFeatures2.Left = 2.5F;
            this.subReportFeatures2.Name = "subReportFeatures2";
            this.subReportFeatures2.Report = null;
            this.subReportFeatures2.ReportName = "";
            this.subReportFeatures2.Top = 0F;
            this.subReportFeatures2.Width = 2.5F;
            // 
            // subReportFeatures1
            // 
            this.subReportFeatures1.CloseBorder = false;
            this.subReportFeatures1.Height = 0.4F;
            this.subReportFeatures1.Left = 0F;
            this.subReportFeatures1.Name = "subReportFeatures1";
            this.subReportFeatures1.Report = null;
            this.subReportFeatures1.ReportName = "";
            this.subReportFeatures1.Top = 0F;
            this.subReportFeatures1.Width = 2.5F;
            // 
            // groupHeaderChannels
            // 
            this.groupHeaderChannels.Height = 0F;
            this.groupHeaderChannels.Name = "groupHeaderChannels";
            // 
            // groupFooterChannels
            // 
            this.groupFooterChannels.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportTopazOneChannel});
            this.groupFooterChannels.Height = 0.25F;
            this.groupFooterChannels.Name = "groupFooterChannels";
            // 
            // subReportTopazOneChannel
            // 
            this.subReportTopazOneChannel.CloseBorder = false;
            this.subReportTopazOneChannel.Height = 0.25F;
            this.subReportTopazOneChannel.Left = 0F;
            this.subReportTopazOneChannel.Name = "subReportTopazOneChannel";
            this.subReportTopazOneChannel.Report = null;
            this.subReportTopazOneChannel.ReportName = "";
            this.subReportTopazOneChannel.Top = 0F;
            this.subReportTopazOneChannel.Width = 7.4F;
            // 
            // subReportFeatures3
            // 
            this.subReportFeatures3.CloseBorder = false;
            this.subReportFeatures3.Height = 0.4F;
            this.subReportFeatures3.Left = 5F;
            this.subReportFeatures3.Name = "subReportFeatures3";
            this.subReportFeatures3.Report = null;
            this.subReportFeatures3.ReportName = "";
            this.subReportFeatures3.Top = 0F;
            this.subReportFeatures3.Width = 2.5F;
            // 
            // Memory
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 12F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.4F;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.groupHeaderTitle);
            this.Sections.Add(this.groupHeaderFeatures);
            this.Sections.Add(this.groupHeaderChannels);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterChannels);
            this.Sections.Add(this.groupFooterFeatures);
            this.Sections.Add(this.groupFooterTitle);
            this.Sections.Add(this.groupFooterCounter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Memory_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
