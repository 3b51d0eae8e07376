/*
 * Builds one directional-usage section of a data-log report: a header band with a localized title,
 * then, for each XML record, a memories table on the left and, unless the report is for Topaz, a
 * pie panel on the right. The constructor chain lays out the designer controls first and then
 * applies colours and the title. At format time detail_Format copies the current node into a fresh
 * XMLDataSource and gives it to both subreports, so each record's subreports see only that
 * record's memories. DataSource must be an XMLDataSource before the report runs, because every
 * access casts it to that type.
 */
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport {
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Reflection;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using DataDynamics.ActiveReports.Document;
    using InspireStringEnums;

    /// <summary>
    /// Summary description for DirectionalUsageReport.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    class DirectionalUsageReport : AutoSizingActiveReport, ILocalize {

        /// <summary>
        /// Passed unchanged to both the memories panel and the pie panel for every record.
        /// </summary>
        Zenrovio.Hia.Audiology.Side _side;
        /// <summary>
        /// When true, detail_Format hides the pie subreport and builds no pie panel.
        /// </summary>
        bool _isTopaz;

        /// <summary>
        /// InitializeComponent runs first through this(), so the colours and the localized title
        /// set here overwrite the designer values.
        /// </summary>
        internal DirectionalUsageReport(Zenrovio.Hia.Audiology.Side side, bool isTopaz)
            : this() {

            this._side = side;
            this._isTopaz = isTopaz;

            this.shapeHeader.BackColor = DataLogColors.DecorationColors.DirectionalUsageHeader;
            this.lblName.ForeColor = DataLogColors.TextColors.WhiteText;

            Localize(this);
        }

        /// <summary>
        /// This overload is the non-Topaz case, so pies are shown.
        /// </summary>
        internal DirectionalUsageReport(Zenrovio.Hia.Audiology.Side side) :
            this(side, false) {
        }

        DirectionalUsageReport() {

            InitializeComponent();
        }

        #region ILocalize Members

        /// <summary>
        /// The target argument is not used; this report's own title label is always the one set.
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target) {

            this.lblName.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.DirectionalUsage);
        }

        #endregion

        /// <summary>
        /// Runs for each detail record. It wraps the current XML node in its own data source so
        /// both subreports see only this record's memories. When the source has no nodes, both
        /// subreports are hidden so nothing empty is printed.
        /// </summary>
        private void detail_Format(Object sender, EventArgs e)
        {
            // An empty node list hides both subreports instead of reading a node that isn't there.
            if (((XMLDataSource)this.DataSource).NodeList.Count > 0)
            {
                XMLDataSource xmlDataSource = new XMLDataSource();
                // The pattern uses the "ns" prefix, so the loaded XML must bind that prefix for
                // any memory rows to be found.
                xmlDataSource.RecordsetPattern = "//ns:directionalUsageMemoryData";
                // Only the node at the current position is loaded, so the new source holds this
                // one record.
                xmlDataSource.LoadXML(((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].OuterXml);
                ((ARControl)this.subReportData).Visible = true;
                // A new panel is built on each format pass, replacing the report from the previous
                // record.
                this.subReportData.Report = new DirectionalUsageMemoriesPanel(this._side);
                this.subReportData.Report.DataSource = (Object)xmlDataSource;
                // Topaz devices show only the table; the pie panel is hidden and no pie report is
                // built.
                if (this._isTopaz)
                {
                    ((ARControl)this.subReportPies).Visible = false;
                }
                else
                {
                    ((ARControl)this.subReportPies).Visible = true;
                    // The pie panel parses the same single-record XML that feeds the table, so
                    // both show the same memories.
                    this.subReportPies.Report = new DirectionalUsagePiesPanel(xmlDataSource.Document.InnerXml, this._side);
                }
            }
            else
            {
                ((ARControl)this.subReportData).Visible = false;
                ((ARControl)this.subReportPies).Visible = false;
            }
        }

        /// <exclude/>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region ActiveReport Designer generated code
        private DataDynamics.ActiveReports.GroupHeader groupHeader = null;
        private DataDynamics.ActiveReports.GroupFooter groupFooter = null;
        private DataDynamics.ActiveReports.Shape shapeHeader = null;
        private DataDynamics.ActiveReports.Label lblName = null;
        private DataDynamics.ActiveReports.SubReport subReportData = null;
        private DataDynamics.ActiveReports.SubReport subReportPies = null;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The table is 3.3 wide from the left edge and the pies start at 3.3 with width 4.2,
        /// matching the pie panel's PrintWidth, so 3.3 + 4.2 fills the 7.5 print width.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectionalUsageReport));
            this.subReportData = new DataDynamics.ActiveReports.SubReport();
            this.subReportPies = new DataDynamics.ActiveReports.SubReport();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblName = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.detail.CanShrink = true;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportData,
            this.subReportPies});
            this.detail.Height = 0.925F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            this.subReportData.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportData.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportData.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportData.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportData.Border.RightColor = System.Drawing.Color.Black;
            this.subReportData.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportData.Border.TopColor = System.Drawing.Color.Black;
            this.subReportData.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportData.CanGrow = false;
            this.subReportData.CanShrink = false;
            this.subReportData.CloseBorder = false;
            this.subReportData.Height = 0.925F;
            this.subReportData.Left = 0F;
            this.subReportData.Name = "subReportData";
            this.subReportData.Report = null;
            this.subReportData.Top = 0F;
            this.subReportData.Width = 3.3F;
            this.subReportPies.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportPies.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportPies.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportPies.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportPies.Border.RightColor = System.Drawing.Color.Black;
            this.subReportPies.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportPies.Border.TopColor = System.Drawing.Color.Black;
            this.subReportPies.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportPies.CanGrow = false;
            this.subReportPies.CanShrink = false;
            this.subReportPies.CloseBorder = false;
            this.subReportPies.Height = 0.925F;
            this.subReportPies.Left = 3.3F;
            this.subReportPies.Name = "subReportPies";
            this.subReportPies.Report = null;
            this.subReportPies.Top = 0F;
            this.subReportPies.Width = 4.2F;
            // 
            // groupHeader
            // 
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeHeader,
            this.lblName});
            this.groupHeader.Height = 0.2F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeHeader
            // 
            this.shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Height = 0.2F;
            this.shapeHeader.Left = 0F;
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.RoundingRadius = 10F;
            this.shapeHeader.Top = 0F;
            this.shapeHeader.Width = 7.5F;
            // 
            // lblName
            // 
            this.lblName.Border.BottomColor = System.Drawing.Color.Black;
            this.lblName.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblName.Border.LeftColor = System.Drawing.Color.Black;
            this.lblName.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblName.Border.RightColor = System.Drawing.Color.Black;
            this.lblName.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblName.Border.TopColor = System.Drawing.Color.Black;
            this.lblName.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblName.Height = 0.16F;
            this.lblName.HyperLink = null;
            this.lblName.Left = 0.03F;
            this.lblName.Name = "lblName";
            this.lblName.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblName.Text = "Directional Usage";
            this.lblName.Top = 0.02F;
            this.lblName.Width = 1.4175F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0.04166667F;
            this.groupFooter.Name = "groupFooter";
            // 
            // DirectionalUsageReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font" +
                        "-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ital" +
                        "ic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
