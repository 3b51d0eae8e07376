/*
 * Draws a rounded panel outlined in the instrument colour, with a translated header and a
 * subreport of directional usage memory data. The constructor builds the controls, localizes the
 * header, then tints the outline. Each time the detail section formats, the parent's current XML
 * record is copied into a fresh data source for a new memories subreport.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Drawing;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// The Directional Usage report object.
    /// </summary>
    public class DirectionalUsageShape : AutoSizingActiveReport, ILocalize
    {
        #region Fields

        private DataDynamics.ActiveReports.Shape shapeDirectionalUsage;
        private DataDynamics.ActiveReports.Label lblHeaderDirectionalUsage;
        private DataDynamics.ActiveReports.SubReport subDirectionalUsage;

        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionalUsageShape"/> class.
        /// </summary>
        public DirectionalUsageShape(Color haInstrumentColor)
        {
            InitializeComponent();
            // This must run after InitializeComponent creates the label, and it replaces the
            // designer's default header text.
            Localize(this);

            // Only the outline takes the instrument colour; the fill stays WhiteSmoke.
            shapeDirectionalUsage.LineColor = haInstrumentColor;
        }

        private void detail_Format(object sender, EventArgs e)
        {
            var xmlDataSource = new DataDynamics.ActiveReports.DataSources.XMLDataSource();

            xmlDataSource.RecordsetPattern = "//ns:directionalUsageMemoryData";
            // This cast throws unless the parent data source is an XMLDataSource. Only the current
            // node's OuterXml is loaded, so the subreport sees just this record's matches.
            xmlDataSource.LoadXML(((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList[((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).CurrentPosition].OuterXml);

            // Each format call binds a fresh panel to the current record's data.
            subDirectionalUsage.Report = new DirectionalUsageMemoriesPanel();
            subDirectionalUsage.Report.DataSource = xmlDataSource;
        }

        /// <summary>
        /// Localizes the report using the translator
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            lblHeaderDirectionalUsage.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogDirectionalUsage);
        }

        /// <summary>
        /// Cleanup any resource being used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // no need to dispose of the data
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectionalUsageShape));
            shapeDirectionalUsage = new DataDynamics.ActiveReports.Shape();
            lblHeaderDirectionalUsage = new DataDynamics.ActiveReports.Label();
            subDirectionalUsage = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeaderDirectionalUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeDirectionalUsage,
            this.lblHeaderDirectionalUsage,
            this.subDirectionalUsage});
            this.detail.Height = 1.2F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeDirectionalUsage
            // 
            this.shapeDirectionalUsage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.shapeDirectionalUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeDirectionalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeDirectionalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalUsage.Border.RightColor = System.Drawing.Color.Black;
            this.shapeDirectionalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalUsage.Border.TopColor = System.Drawing.Color.Black;
            this.shapeDirectionalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalUsage.Height = 1.2F;
            this.shapeDirectionalUsage.Left = 0F;
            this.shapeDirectionalUsage.LineWeight = 3F;
            this.shapeDirectionalUsage.Name = "shapeDirectionalUsage";
            this.shapeDirectionalUsage.RoundingRadius = 25F;
            this.shapeDirectionalUsage.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeDirectionalUsage.Top = 0F;
            this.shapeDirectionalUsage.Width = 2.9F;
            // 
            // lblHeaderDirectionalUsage
            // 
            this.lblHeaderDirectionalUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeaderDirectionalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderDirectionalUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeaderDirectionalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderDirectionalUsage.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeaderDirectionalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderDirectionalUsage.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeaderDirectionalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderDirectionalUsage.Height = 0.1875F;
            this.lblHeaderDirectionalUsage.HyperLink = null;
            this.lblHeaderDirectionalUsage.Left = 0.1F;
            this.lblHeaderDirectionalUsage.Name = "lblHeaderDirectionalUsage";
            this.lblHeaderDirectionalUsage.Style = "text-align: left; font-weight: bold; font-size: 11pt; vertical-align: middle; ";
            this.lblHeaderDirectionalUsage.Text = "Directional Usage";
            this.lblHeaderDirectionalUsage.Top = 0.05F;
            this.lblHeaderDirectionalUsage.Width = 2.625F;
            // 
            // subDirectionalUsage
            // 
            this.subDirectionalUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.subDirectionalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subDirectionalUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.subDirectionalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subDirectionalUsage.Border.RightColor = System.Drawing.Color.Black;
            this.subDirectionalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subDirectionalUsage.Border.TopColor = System.Drawing.Color.Black;
            this.subDirectionalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subDirectionalUsage.CloseBorder = false;
            this.subDirectionalUsage.Height = 0.8F;
            this.subDirectionalUsage.Left = 0.05F;
            this.subDirectionalUsage.Name = "subDirectionalUsage";
            this.subDirectionalUsage.Report = null;
            this.subDirectionalUsage.ReportName = "Directional Usage";
            this.subDirectionalUsage.Top = 0.27F;
            this.subDirectionalUsage.Width = 2.8F;
            // 
            // This.MasterReport
            // 
            this.MasterReport = false;
            // 
            // This.PageSettings
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.9F;
            this.Sections.Add(this.detail);
            // 
            // Style sheet
            // 
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fo" +
                        "nt-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
                        "; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblHeaderDirectionalUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
