/*
 * Lays out a fixed-width ActiveReports subreport that lists bound XML nodes as rows, each showing
 * the node's type attribute beside its value attribute, over a grey left shape and a plain right
 * shape. Rows are grouped by the uniqueID attribute under a zero-height header and footer. At
 * report start, when eight or more nodes are bound, every row is resized so that all rows together
 * fill 1.4 inches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
    public class Configuration : AutoSizingActiveReport
    {
        #region Designer

        #region Constants

        /// <summary>
        /// Total height in inches that the rows share when the node count is eight or more.
        /// </summary>
        private const float height = 1.4f;

        #endregion

        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
        private DataDynamics.ActiveReports.Label lblNodeTitle;
        private DataDynamics.ActiveReports.Shape shapeRight;
        private DataDynamics.ActiveReports.Shape shapeLeft;
        private DataDynamics.ActiveReports.TextBox txtNodeValue;

        public Configuration()
        {
            InitializeComponent();
        }

        #region Private Methods

        private void Configuration_ReportStart(object sender, EventArgs e)
        {
            // The caller must set DataSource to an XMLDataSource before the report runs, or this
            // cast throws InvalidCastException.
            DataDynamics.ActiveReports.DataSources.XMLDataSource xml = (DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource;
            int count = xml.NodeList.Count;

            if (count >= 8)
            {
                // For example, 14 nodes give rows 0.1 inch tall, while 8 nodes give 0.175, which
                // is taller than the 0.13 default.
                float elementHeight = (height / count);

                this.txtNodeValue.Height = elementHeight;
                this.lblNodeTitle.Height = elementHeight;
                this.shapeLeft.Height = elementHeight;
                this.shapeRight.Height = elementHeight;
                // The detail section has CanGrow set to false, so this height is the height each
                // row is drawn at.
                this.detail.Height = elementHeight;
            }
        }     

        #endregion

        #region ActiveReports Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Configuration));
            this.shapeRight = new DataDynamics.ActiveReports.Shape();
            this.shapeLeft = new DataDynamics.ActiveReports.Shape();
            this.txtNodeValue = new DataDynamics.ActiveReports.TextBox();
            this.lblNodeTitle = new DataDynamics.ActiveReports.Label();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeRight,
            this.shapeLeft,
            this.txtNodeValue,
            this.lblNodeTitle});
            this.detail.Height = 0.13F;
            this.detail.Name = "detail";
            // 
            // shapeRight
            // 
            this.shapeRight.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeRight.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeRight.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.RightColor = System.Drawing.Color.Black;
            this.shapeRight.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.TopColor = System.Drawing.Color.Black;
            this.shapeRight.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Height = 0.13F;
            this.shapeRight.Left = 1.25125F;
            this.shapeRight.Name = "shapeRight";
            this.shapeRight.RoundingRadius = 9.999999F;
            this.shapeRight.Top = 0F;
            this.shapeRight.Width = 1.23F;
            // 
            // shapeLeft
            // 
            this.shapeLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shapeLeft.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.RightColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.TopColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Height = 0.13F;
            this.shapeLeft.Left = 0F;
            this.shapeLeft.Name = "shapeLeft";
            this.shapeLeft.RoundingRadius = 9.999999F;
            this.shapeLeft.Top = 0F;
            this.shapeLeft.Width = 1.25125F;
            // 
            // txtNodeValue
            // 
            this.txtNodeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.RightColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.TopColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.DataField = "@value";
            this.txtNodeValue.Height = 0.13F;
            this.txtNodeValue.Left = 1.28125F;
            this.txtNodeValue.MultiLine = false;
            this.txtNodeValue.Name = "txtNodeValue";
            this.txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.txtNodeValue.Text = null;
            this.txtNodeValue.Top = 0F;
            this.txtNodeValue.Width = 1.17F;
            this.txtNodeValue.MultiLine = false;
            // 
            // lblNodeTitle
            // 
            this.lblNodeTitle.Border.BottomColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.LeftColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.RightColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.TopColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.DataField = "@type";
            this.lblNodeTitle.Height = 0.13F;
            this.lblNodeTitle.HyperLink = null;
            this.lblNodeTitle.Left = 0.05F;
            this.lblNodeTitle.MultiLine = false;
            this.lblNodeTitle.Name = "lblNodeTitle";
            this.lblNodeTitle.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.lblNodeTitle.Text = "";
            this.lblNodeTitle.Top = 0F;
            this.lblNodeTitle.Width = 1.19125F;
            this.lblNodeTitle.MultiLine = false;
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@uniqueID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.5F;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fon" +
                        "t-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
                        "; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Configuration_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
        #endregion

        #endregion
    }
}
