/*
 * Builds a print subreport that draws a shaded, translated heading over a two-column table with
 * one row per record, showing the "@type" field on the left and the "@value" field on the right.
 * The constructor stores two row counts, builds the controls, and then translates the heading.
 * When the report starts, those counts decide the height of every row and heading control.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
    /// <summary>
    /// A name/value table under a translated heading, with row height taken from the caller's total
    /// row count.
    /// </summary>
    public class ConfigurationBinauralProcessing : AutoSizingActiveReport, ILocalize
    {
        #region Constants

        /// <summary>
        /// This fixed height is shared out among the caller's total rows in ReportStart, so the
        /// height of each row shrinks as the total grows.
        /// </summary>
        private const float DETAIL_HEIGHT = 1.4f;

        #endregion

        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
        private DataDynamics.ActiveReports.Shape shapeRight;
        private DataDynamics.ActiveReports.TextBox txtNodeValue;
        private DataDynamics.ActiveReports.GroupHeader groupHeader1;
        private DataDynamics.ActiveReports.GroupFooter groupFooter2;
        private DataDynamics.ActiveReports.Label lblNodeTitle;
        private DataDynamics.ActiveReports.Shape shapeTitle;
        private DataDynamics.ActiveReports.Label lblBinauralProcessing;
        private DataDynamics.ActiveReports.Shape shapeLeft;
        /// <summary>
        /// Both defaults are always overwritten by the only constructor.
        /// </summary>
        private int _totalRows = 13;
        /// <summary>
        /// ReportStart only checks whether this is zero; the exact count is never used to size
        /// anything.
        /// </summary>
        private int _binauralProcessingRows = 1;

        #region Public Methods

        /// <summary>
        /// Neither count is checked here, and both are read only when the report starts, so they
        /// must be set before the report runs.
        /// </summary>
        public ConfigurationBinauralProcessing(int totalRows, int binauralProcessingRows)
        {
            _totalRows = totalRows;
            _binauralProcessingRows = binauralProcessingRows;

            InitializeComponent();
            // Runs after InitializeComponent, so the translated heading replaces the designer
            // text.
            Localize( this );
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// InitializeComponent wires this handler to ReportStart, so it runs after the designer
        /// sizes are set and replaces their heights of 0.13 and 0.117.
        /// </summary>
        private void ConfigurationBinauralProcessing_ReportStart(object sender, EventArgs e)
        {
            // With no rows, the heading and detail controls collapse to zero height, so this part
            // takes no space on the page.
            if (_binauralProcessingRows == 0)
            {
                this.txtNodeValue.Height = 0;
                this.lblNodeTitle.Height = 0;
                this.shapeLeft.Height = 0;
                this.shapeRight.Height = 0;
                this.shapeTitle.Height = 0;
                this.lblBinauralProcessing.Height = 0;
                this.detail.Height = 0;
            }
            else
            {
                // Divides by the caller's total row count rather than this part's own, so rows
                // match a sibling table that shares the 1.4 block. For example, 14 rows gives 0.1.
                // This is float division, so a total of 0 gives infinity rather than an exception.
                float elementHeight = (DETAIL_HEIGHT / _totalRows);

                this.txtNodeValue.Height = elementHeight;
                this.lblNodeTitle.Height = elementHeight;
                this.shapeLeft.Height = elementHeight;
                this.shapeRight.Height = elementHeight;
                // The heading shapes take the row height too, although groupHeader1 keeps its
                // designer height of 0.117.
                this.shapeTitle.Height = elementHeight;
                this.lblBinauralProcessing.Height = elementHeight;
                this.detail.Height = elementHeight;
            }
        }     

        #endregion

        #region ActiveReports Designer generated code

        /// <summary>
        /// This writes to this instance's own label and ignores target.
        /// </summary>
        public void Localize( ActiveReport target )
        {
            lblBinauralProcessing.Text = AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.BinauralProcessing_ID_00000055 );
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code
        /// <summary>
        /// Sections print in the order they are added, with heading, detail and footers last. The
        /// detail has CanGrow set to false, so each row keeps exactly the height that ReportStart
        /// gives it.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigurationBinauralProcessing));
            this.shapeRight = new DataDynamics.ActiveReports.Shape();
            this.txtNodeValue = new DataDynamics.ActiveReports.TextBox();
            this.lblNodeTitle = new DataDynamics.ActiveReports.Label();
            this.shapeLeft = new DataDynamics.ActiveReports.Shape();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeTitle = new DataDynamics.ActiveReports.Shape();
            this.lblBinauralProcessing = new DataDynamics.ActiveReports.Label();
            this.groupFooter2 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBinauralProcessing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeRight,
            this.txtNodeValue,
            this.lblNodeTitle,
            this.shapeLeft});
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
            this.shapeRight.Left = 1.5F;
            this.shapeRight.Name = "shapeRight";
            this.shapeRight.RoundingRadius = 9.999999F;
            this.shapeRight.Top = 0F;
            this.shapeRight.Width = 1.00875F;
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
            this.txtNodeValue.Left = 1.53F;
            this.txtNodeValue.MultiLine = false;
            this.txtNodeValue.Name = "txtNodeValue";
            this.txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.txtNodeValue.Text = null;
            this.txtNodeValue.Top = 0F;
            this.txtNodeValue.Width = 0.95875F;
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
            this.lblNodeTitle.Width = 1.44F;
            this.lblNodeTitle.MultiLine = false;
            this.lblNodeTitle.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // shapeLeft
            // 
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
            this.shapeLeft.Width = 1.5F;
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
            // 
            // groupHeader1
            // 
            this.groupHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeTitle,
            this.lblBinauralProcessing});
            this.groupHeader1.Height = 0.117F;
            this.groupHeader1.Name = "groupHeader1";
            // 
            // shapeTitle
            // 
            this.shapeTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shapeTitle.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.RightColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.TopColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Height = 0.117F;
            this.shapeTitle.Left = 0F;
            this.shapeTitle.Name = "shapeTitle";
            this.shapeTitle.RoundingRadius = 9.999999F;
            this.shapeTitle.Top = 0F;
            this.shapeTitle.Width = 2.50875F;
            // 
            // lblBinauralProcessing
            // 
            this.lblBinauralProcessing.Border.BottomColor = System.Drawing.Color.Black;
            this.lblBinauralProcessing.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBinauralProcessing.Border.LeftColor = System.Drawing.Color.Black;
            this.lblBinauralProcessing.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBinauralProcessing.Border.RightColor = System.Drawing.Color.Black;
            this.lblBinauralProcessing.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBinauralProcessing.Border.TopColor = System.Drawing.Color.Black;
            this.lblBinauralProcessing.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBinauralProcessing.Height = 0.117F;
            this.lblBinauralProcessing.HyperLink = null;
            this.lblBinauralProcessing.Left = 0.05F;
            this.lblBinauralProcessing.MultiLine = false;
            this.lblBinauralProcessing.Name = "lblBinauralProcessing";
            this.lblBinauralProcessing.Style = "font-weight: normal; font-size: 6pt; white-space: nowrap; ";
            this.lblBinauralProcessing.Text = "zzz Binaural Processing";
            this.lblBinauralProcessing.Top = 0F;
            this.lblBinauralProcessing.Width = 2.46875F;
            this.lblBinauralProcessing.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // groupFooter2
            // 
            this.groupFooter2.Height = 0F;
            this.groupFooter2.Name = "groupFooter2";
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.53625F;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter2);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fon" +
                        "t-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
                        "; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.ConfigurationBinauralProcessing_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBinauralProcessing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
        #endregion

    }
}
