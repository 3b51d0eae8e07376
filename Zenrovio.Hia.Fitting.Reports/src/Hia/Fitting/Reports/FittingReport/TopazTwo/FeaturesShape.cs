/*
 * Draws a rounded frame, coloured by ear side and topped by a title, that lists the feature
 * entries of one record through Feature subreports. When the detail section formats, it reads the
 * current node of the XMLDataSource held in MemoryDataSource and gathers the program names used
 * across its featureInfo entries. It then loads those entries into one or two new XML data
 * sources, one per subreport column. Finally it recomputes the frame height and corner radius from
 * the row count. MemoryDataSource must be set before the report runs, and Dispose releases the
 * subreports it built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Summary description for Features.
    /// </summary>
    public class FeaturesShape : AutoSizingActiveReport
    {
        #region Class Data

        /// <summary>
        /// Shared with every Feature subreport; Dispose never touches it, so the caller keeps
        /// ownership of the image.
        /// </summary>
        private readonly Image _checkmark;
        private bool _alreadyDisposed;

        #endregion

        #region Constructors

        /// <summary>
        /// currentSide sets the frame colour. The checkmark image is passed on to every Feature
        /// subreport built in detail_Format.
        /// </summary>
        public FeaturesShape(Side currentSide, Image checkmark)
        {
            _checkmark = checkmark;
            // Must run before the next two lines, since it is what creates shapeFeature and
            // lblFeatures.
            InitializeComponent();
            this.shapeFeature.LineColor = ServiceUtils.GetInstrumentColorByID(currentSide);
            // Replaces the "Indicators" placeholder text that InitializeComponent puts on the
            // label.
            lblFeatures.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StringIdUnknownFeatureSettings);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read only in detail_Format, so it has to be assigned before the report starts
        /// formatting.
        /// </summary>
        public object MemoryDataSource { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs for each detail record and builds new subreports and data sources every time, so
        /// the columns always match the current record.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            // MemoryDataSource must hold an XMLDataSource already positioned on the current ear's
            // record; anything else fails on the next line.
            var xDataSource = MemoryDataSource as XMLDataSource;
            // Each new data source below loads this XML text, so every column queries its own
            // document instead of sharing the parent's position.
            var nodeXML = xDataSource.NodeList[xDataSource.CurrentPosition].OuterXml;
            
            // Program names collected across every feature, de-duplicated by ID and name and
            // sorted by ID. Both columns get the same list, so their program headings line up.
            var memoryInfoList = xDataSource.NodeList[xDataSource.CurrentPosition].ChildNodes.OfType<XmlNode>()
                .SelectMany(node => SerializationUtils.GetClassFromXML<Zenrovio.Hia.Fitting.Reports.Schemas.FeatureInfoElement>(node.OuterXml, "featureInfo").featureMemoryInfo).Select((item) => new { item.memoryID, item.memoryName }).Distinct().OrderBy((item) => item.memoryID).Select((item) => item.memoryName)
                .ToList();

            // Each child node is one featureInfo entry, and this count decides between one column
            // and two.
            var iSenseCount = xDataSource.NodeList[xDataSource.CurrentPosition].ChildNodes.Count;
            // Up to four features fit in one column; above that the list is split across both.
            if (iSenseCount > 4)
            {
                // Rows in the first column, rounded up so an odd count puts the extra feature
                // there. With 7 features, m = 4: four go to the first column and three to the
                // second.
                var m = ((iSenseCount / 2) + (iSenseCount % 2));

                var subDataSourceRight = new XMLDataSource();
                // XPath position() counts from 1, so "< m + 1" keeps features 1..m and the "> m"
                // pattern below keeps the rest; each feature appears in exactly one column.
                subDataSourceRight.RecordsetPattern = string.Format(System.Globalization.CultureInfo.InvariantCulture, "//ns:featureInfo[position() < {0}]", m + 1);
                subDataSourceRight.LoadXML(nodeXML);

                // The left column shows features 1..m, matching the "< m + 1" pattern above.
                this.subReportMemoryLeft.Report = new Feature(_checkmark, memoryInfoList);
                this.subReportMemoryLeft.Report.DataSource = subDataSourceRight;

                var subDataSourceLeft = new XMLDataSource();
                subDataSourceLeft.RecordsetPattern = string.Format(System.Globalization.CultureInfo.InvariantCulture, "//ns:featureInfo[position() > {0}]", m );
                subDataSourceLeft.LoadXML(nodeXML);

                // The right column gets features m+1..n and shares the program list, so its
                // headings match the left column.
                this.subReportMemoryRight.Report = new Feature(_checkmark, memoryInfoList);
                this.subReportMemoryRight.Report.DataSource = subDataSourceLeft;

                // Height in inches: one 0.13 row per feature in the taller column plus one extra
                // row, then fixed padding of 0.14, 0.18 (the title label's height) and 0.13. With
                // 7 features, m = 4 and the height is 5 * 0.13 + 0.45 = 1.1.
                this.shapeFeature.Height = (float)((m + 1) * 0.13 + 0.14 + 0.18 + 0.13);
            }
            else
            {
                // Zero to four features all go in the left column; the right subreport is not
                // assigned here.
                var subDataSourceLeft = new XMLDataSource();
                subDataSourceLeft.RecordsetPattern = "//ns:featureInfo";
                subDataSourceLeft.LoadXML(nodeXML);

                this.subReportMemoryLeft.Report = new Feature(_checkmark, memoryInfoList);
                this.subReportMemoryLeft.Report.DataSource = subDataSourceLeft;
                // With 3 features the height is 4 * 0.13 + 0.45 = 0.97; with none it is still
                // 0.58, leaving room for the title.
                this.shapeFeature.Height = (float)((iSenseCount + 1) * 0.13 + 0.14 + 0.18 + 0.13);
            }
            
            // RoundingRadius is a percentage of the shorter side, so this keeps the corner radius
            // near 0.175 inch whatever height the rows produce. With the 7.5 inch width and a 1.1
            // inch height it gives about 15.9.
            this.shapeFeature.RoundingRadius = (float)(0.175 / Math.Min(shapeFeature.Height, shapeFeature.Width) * 100);
        }

        /// <summary>
        /// Disposes the subreports' reports before the subreport controls that hold them, then
        /// nulls both so later calls skip them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guards against releasing the subreports twice when Dispose is called again.
            if (!_alreadyDisposed)
            {
                if (disposing)
                {
                    if (subReportMemoryLeft != null)
                    {
                        if (subReportMemoryLeft.Report != null)
                        {
                            subReportMemoryLeft.Report.Dispose();
                            subReportMemoryLeft.Report = null;
                        }
                        subReportMemoryLeft.Dispose();
                        subReportMemoryLeft = null;
                    }
                    if (subReportMemoryRight != null)
                    {
                        if (subReportMemoryRight.Report != null)
                        {
                            subReportMemoryRight.Report.Dispose();
                            subReportMemoryRight.Report = null;
                        }
                        subReportMemoryRight.Dispose();
                        subReportMemoryRight = null;
                    }

                    _alreadyDisposed = true;
                }
            }
            // Called on every Dispose, including repeats and finalizer calls where disposing is
            // false.
            base.Dispose(disposing);
        }

        #endregion

        #region ActiveReport Generated Code

        /// <summary>
        /// Lays out two 3.6 inch columns at 0.05 and 3.85, both starting 0.25 below the top, below
        /// the 0.18-high title, inside the 7.5 inch print width.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MemoryShape));
            this.shapeFeature = new DataDynamics.ActiveReports.Shape();
            this.lblFeatures = new DataDynamics.ActiveReports.Label();
            this.subReportMemoryLeft = new DataDynamics.ActiveReports.SubReport();
            this.subReportMemoryRight = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblFeatures)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeFeature,
            this.lblFeatures,
            this.subReportMemoryLeft,
            this.subReportMemoryRight});
            this.detail.Height = 0.1F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeFeature
            // 
            this.shapeFeature.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeFeature.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFeature.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeFeature.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFeature.Border.RightColor = System.Drawing.Color.Black;
            this.shapeFeature.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFeature.Border.TopColor = System.Drawing.Color.Black;
            this.shapeFeature.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFeature.Height = 1F;
            this.shapeFeature.Left = 0F;
            this.shapeFeature.LineWeight = 3F;
            this.shapeFeature.Name = "shapeFeature";
            this.shapeFeature.RoundingRadius = 0F;
            this.shapeFeature.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeFeature.Top = 0.01F;
            this.shapeFeature.Width = 7.5F;
	        //
			// lblFeatures
			// 
			this.lblFeatures.Border.BottomColor = System.Drawing.Color.Black;
			this.lblFeatures.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFeatures.Border.LeftColor = System.Drawing.Color.Black;
			this.lblFeatures.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFeatures.Border.RightColor = System.Drawing.Color.Black;
			this.lblFeatures.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFeatures.Border.TopColor = System.Drawing.Color.Black;
			this.lblFeatures.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFeatures.Height = 0.18F;
			this.lblFeatures.HyperLink = null;
			this.lblFeatures.Left = 0.1F;
			this.lblFeatures.Name = "lblIndicator";
			this.lblFeatures.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
			this.lblFeatures.Text = "Indicators";
			this.lblFeatures.Top = 0.03F;
			this.lblFeatures.Width = 2F;
			// 
			// subReportMemoryLeft
			// 
			this.subReportMemoryLeft.Border.BottomColor = System.Drawing.Color.Black;
			this.subReportMemoryLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryLeft.Border.LeftColor = System.Drawing.Color.Black;
			this.subReportMemoryLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryLeft.Border.RightColor = System.Drawing.Color.Black;
			this.subReportMemoryLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryLeft.Border.TopColor = System.Drawing.Color.Black;
			this.subReportMemoryLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryLeft.CloseBorder = false;
			this.subReportMemoryLeft.Height = 0.1F;
			this.subReportMemoryLeft.Left = 0.05F;
			this.subReportMemoryLeft.Name = "subReportMemoryLeft";
			this.subReportMemoryLeft.Report = null;
			this.subReportMemoryLeft.ReportName = "Features Left";
			this.subReportMemoryLeft.Top = 0.25F;
			this.subReportMemoryLeft.Width = 3.6F;
			// 
			// subReportMemoryRight
			// 
			this.subReportMemoryRight.Border.BottomColor = System.Drawing.Color.Black;
			this.subReportMemoryRight.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryRight.Border.LeftColor = System.Drawing.Color.Black;
			this.subReportMemoryRight.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryRight.Border.RightColor = System.Drawing.Color.Black;
			this.subReportMemoryRight.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryRight.Border.TopColor = System.Drawing.Color.Black;
			this.subReportMemoryRight.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportMemoryRight.CloseBorder = false;
			this.subReportMemoryRight.Height = 0.1F;
			this.subReportMemoryRight.Left = 3.85F;
			this.subReportMemoryRight.Name = "subReportMemoryRight";
			this.subReportMemoryRight.Report = null;
			this.subReportMemoryRight.ReportName = "Features Right";
			this.subReportMemoryRight.Top = 0.25F;
			this.subReportMemoryRight.Width = 3.6F;
			// 
			// FeaturesShape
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
			((System.ComponentModel.ISupportInitialize)(this.lblFeatures)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        /// <summary>
        /// Its Height and RoundingRadius are overwritten on every detail_Format.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeFeature;
        private DataDynamics.ActiveReports.Label lblFeatures;
        /// <summary>
        /// Receives a new Feature report on each detail_Format; Dispose releases it and sets the
        /// field to null.
        /// </summary>
        private DataDynamics.ActiveReports.SubReport subReportMemoryLeft;
        /// <summary>
        /// Gets a report only when there are more than four features.
        /// </summary>
        private DataDynamics.ActiveReports.SubReport subReportMemoryRight;
    }
}
