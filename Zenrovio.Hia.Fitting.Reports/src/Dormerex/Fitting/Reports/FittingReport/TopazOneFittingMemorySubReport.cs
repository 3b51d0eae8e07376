/*
 * Prints one section per memory node of an XML data source. ReportStart colours the title bar by
 * side. Each time the title group header is formatted, the handler reads the current node and
 * checks its isEnabled attribute. If the memory is disabled, it hides the channel and feature
 * footers. Otherwise it loads the node's outer XML into new data sources for one channel subreport
 * and two feature subreports placed side by side. Dispose releases those three subreports and
 * their child reports once, and groupHeaderCounter groups records on @memoryID.
 */
namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// Class holding the topaz memory subreport template.
    /// </summary>
    public class TopazOneFittingMemorySubReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// _side is storage for side argument
        /// </summary>        
        private readonly Side _side;

        /// <summary>
        /// Storage for product family
        /// </summary>
        private readonly int _productFamily;

        /// <summary>
        /// Holds the current node.
        /// </summary>
        private XmlNode _currentNode;

        /// <summary>
        /// Holds whether or not memory is enabled for the current node.
        /// </summary>
        private bool _isMemoryEnabled;

        /// <summary>
        /// boolean indicator whether or not dispose method has already been called
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// The features and channels group headers and the title and counter footers are hidden
        /// with zero height, so visible content sits only in groupHeaderTitle and the two shown
        /// footers.
        /// </summary>
        private GroupHeader groupHeaderFeaturesSubReport;
        private GroupFooter groupFooterFeaturesSubReport;
        private GroupHeader groupHeaderChannelsSubReport;
        private GroupFooter groupFooterChannelsSubReport;
        private SubReport subReportTopazOneChannel;
        private GroupHeader groupHeaderTitle;
        private GroupFooter groupFooterTitle;
        private Shape shapeTitle;
        private Label labelMemoryIndex;
        private Label labelCurrentSettings;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooterCounter;
        private SubReport subReportFeatures1;
        private Shape shape1;
        private Label labelHeader;
        private SubReport subReportFeatures2;

        /// <summary>
        /// Storage for outer xml for a memory set
        /// </summary>
        private string _outerXmlString = string.Empty;

        /// <summary>
        /// Initializes a new instance of the TopazOneFittingMemorySubReport class.
        /// </summary>
        /// <param name="side">is the input Side</param>
        /// <param name="productFamily">is the input of the product family</param>
        public TopazOneFittingMemorySubReport(Side side, int productFamily)
            : this()
        {
            // ReportStart reads the side to pick the title bar colour.
            _side = side;
            _productFamily = productFamily;
            // Localize does nothing, so this call leaves the translated texts set in
            // InitializeComponent in place.
            this.Localize(this);
        }

        /// <summary>
        /// Initializes a new instance of the TopazOneFittingMemorySubReport class.
        /// </summary>
        private TopazOneFittingMemorySubReport()
        {
            // The layout is built here, before the public constructor stores side and product
            // family.
            this.InitializeComponent();
        }

        /// <summary>
        /// Method called to localize all strings on the report
        /// </summary>
        /// <param name="target">report whose strings require to be localized</param>        
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            //nothing to localize.
        }

        /// <summary>
        /// This method cleans up SubReport objects.
        /// </summary>
        /// <param name="disposing">
        /// is a <see langword="bool"/> type indicating whether or not to release both managed and unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // This guard makes repeated calls release the subreports only once, while base.Dispose
            // still runs on every call.
            if (!_alreadyDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    if (subReportTopazOneChannel != null)
                    {
                        if (subReportTopazOneChannel.Report != null)
                        {
                            // The child report is disposed before its SubReport control, then
                            // cleared so the control no longer refers to it.
                            subReportTopazOneChannel.Report.Dispose();
                            subReportTopazOneChannel.Report = null;
                        }

                        subReportTopazOneChannel.Dispose();
                        subReportTopazOneChannel = null;
                    }

                    if (subReportFeatures1 != null)
                    {
                        if (subReportFeatures1.Report != null)
                        {
                            subReportFeatures1.Report.Dispose();
                            subReportFeatures1.Report = null;
                        }

                        subReportFeatures1.Dispose();
                        subReportFeatures1 = null;
                    }

                    if (subReportFeatures2 != null)
                    {
                        if (subReportFeatures2.Report != null)
                        {
                            subReportFeatures2.Report.Dispose();
                            subReportFeatures2.Report = null;
                        }

                        subReportFeatures2.Dispose();
                        subReportFeatures2 = null;
                    }
                }

                // The flag is set even when disposing is false, so later calls with true skip the
                // managed cleanup.
                _alreadyDisposed = true;
            }

            // Call base dispose method
            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the title summary.
        /// </summary>
        /// <param name="sender">is the object that raised the event</param>
        /// <param name="e">is the EventArgs</param>
        private void groupHeaderTitle_Format(object sender, EventArgs e)
        {
            // The data source's CurrentPosition indexes its NodeList, giving the memory node whose
            // group is being formatted.
            _currentNode = ((XMLDataSource)DataSource).NodeList[((XMLDataSource)DataSource).CurrentPosition];
            _outerXmlString = _currentNode.OuterXml;

            try
            {
                // Only FormatException is ignored. In that case _isMemoryEnabled keeps the value
                // from the previously formatted node, or false for the first.
                _isMemoryEnabled = Convert.ToBoolean(_currentNode.Attributes["isEnabled"].FirstChild.InnerText, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
            }

            if (_isMemoryEnabled)
            {
                groupFooterChannelsSubReport.Visible = true;
                groupFooterFeaturesSubReport.Visible = true;

                // channel subreport
                XMLDataSource channelsDataSource = new XMLDataSource();
                // This pattern selects every channelsSpecificInfo element under channelsInfo
                // within this one memory node's XML.
                channelsDataSource.RecordsetPattern = "//ns:channelsInfo//ns:channelsSpecificInfo";
                channelsDataSource.LoadXML(_outerXmlString);

                // A new child report is created on every format, so each memory node gets its own
                // channel data.
                subReportTopazOneChannel.Report = new TopazOneChannelSubReport();
                subReportTopazOneChannel.Report.DataSource = channelsDataSource;

                // features subreports
                XmlDocument xmlTemp = new XmlDocument();
                xmlTemp.LoadXml(_outerXmlString);

                // The channels data source's Document holds the whole outer XML, so this counts
                // every memoryInfoSet in the node.
                var count = channelsDataSource.Document.GetElementsByTagName("ns:memoryInfoSet").Count;
                // Integer division sends the extra set of an odd count to the right column. For
                // example, a count of 5 gives halfcount 2.
                int halfcount = count / 2;

                XMLDataSource featuresDataSource1 = new XMLDataSource();
                // XPath positions start at 1. With halfcount 2, this selects positions 1 and 2.
                featuresDataSource1.RecordsetPattern = string.Format(CultureInfo.InvariantCulture, "//ns:memoryInfoSets//ns:memoryInfoSet[position() < {0}]", halfcount + 1);
                featuresDataSource1.LoadXML(_outerXmlString);

                subReportFeatures1.Report = new TopazOneFeaturesSubReport();
                subReportFeatures1.Report.DataSource = featuresDataSource1;

                XMLDataSource featuresDataSource2 = new XMLDataSource();
                // With halfcount 2, this selects positions 3 to 5, so the two filters together
                // cover every set exactly once.
                featuresDataSource2.RecordsetPattern = string.Format(CultureInfo.InvariantCulture, "//ns:memoryInfoSets//ns:memoryInfoSet[position() > {0}]", halfcount);
                featuresDataSource2.LoadXML(_outerXmlString);

                // This subreport sits at Left 3.75 beside subReportFeatures1, each 3.75 wide
                // within the 7.5 print width.
                subReportFeatures2.Report = new TopazOneFeaturesSubReport();
                subReportFeatures2.Report.DataSource = featuresDataSource2;
            }
            else
            {
                // For a disabled memory, only the title bar with its name and current-settings
                // labels prints.
                groupFooterChannelsSubReport.Visible = false;
                groupFooterFeaturesSubReport.Visible = false;
            }
        }

        /// <summary>
        /// Handles the ReportStart event
        /// </summary>
        /// <param name="sender">is the object that raised the event</param>
        /// <param name="e">is the EventArgs</param>
        private void TopazOneFittingMemorySubReport_ReportStart(object sender, EventArgs e)
        {
            // Any side other than Left or Right keeps the red colour set in InitializeComponent.
            switch (_side)
            {
                case Side.Left:
                    shapeTitle.BackColor = Reports.ReportTools.LeftSideColor;
                    break;

                case Side.Right:
                    shapeTitle.BackColor = Reports.ReportTools.RightSideColor;
                    break;
            }
        }

        /// <summary>
        /// Builds the report layout.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TopazOneFittingMemorySubReport));
            this.groupHeaderFeaturesSubReport = new GroupHeader();
            this.groupFooterFeaturesSubReport = new GroupFooter();
            this.subReportFeatures1 = new SubReport();
            this.groupHeaderChannelsSubReport = new GroupHeader();
            this.groupFooterChannelsSubReport = new GroupFooter();
            this.subReportTopazOneChannel = new SubReport();
            this.groupHeaderTitle = new GroupHeader();
            this.shapeTitle = new Shape();
            this.labelMemoryIndex = new Label();
            this.labelCurrentSettings = new Label();
            this.groupFooterTitle = new GroupFooter();
            this.groupHeaderCounter = new GroupHeader();
            this.groupFooterCounter = new GroupFooter();
            this.shape1 = new Shape();
            this.labelHeader = new Label();
            this.subReportFeatures2 = new SubReport();
            ((System.ComponentModel.ISupportInitialize)this.labelMemoryIndex).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.labelCurrentSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.labelHeader).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();

            // detail
            this.detail.ColumnSpacing = 0f;
            this.detail.Height = 0f;
            this.detail.Name = "detail";
            this.detail.Visible = false;

            // groupHeaderFeaturesSubReport
            this.groupHeaderFeaturesSubReport.Height = 0f;
            this.groupHeaderFeaturesSubReport.Name = "groupHeaderFeaturesSubReport";
            this.groupHeaderFeaturesSubReport.Visible = false;

            // groupFooterFeaturesSubReport
            this.groupFooterFeaturesSubReport.ColumnLayout = false;
            this.groupFooterFeaturesSubReport.Controls.AddRange(new ARControl[] { this.subReportFeatures1, this.shape1, this.labelHeader, this.subReportFeatures2 });
            this.groupFooterFeaturesSubReport.Height = 0.38f;
            this.groupFooterFeaturesSubReport.Name = "groupFooterFeaturesSubReport";

            // subReportFeatures1
            this.subReportFeatures1.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportFeatures1.Border.BottomStyle = BorderLineStyle.None;
            this.subReportFeatures1.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportFeatures1.Border.LeftStyle = BorderLineStyle.None;
            this.subReportFeatures1.Border.RightColor = System.Drawing.Color.Black;
            this.subReportFeatures1.Border.RightStyle = BorderLineStyle.None;
            this.subReportFeatures1.Border.TopColor = System.Drawing.Color.Black;
            this.subReportFeatures1.Border.TopStyle = BorderLineStyle.None;
            this.subReportFeatures1.CloseBorder = false;
            this.subReportFeatures1.Height = 0.2f;
            this.subReportFeatures1.Left = 0f;
            this.subReportFeatures1.Name = "subReportFeatures1";
            this.subReportFeatures1.Report = null;
            this.subReportFeatures1.ReportName = "";
            this.subReportFeatures1.Top = 0.13f;
            this.subReportFeatures1.Width = 3.75f;

            // groupHeaderChannelsSubReport
            this.groupHeaderChannelsSubReport.Height = 0f;
            this.groupHeaderChannelsSubReport.Name = "groupHeaderChannelsSubReport";
            this.groupHeaderChannelsSubReport.Visible = false;

            // groupFooterChannelsSubReport
            this.groupFooterChannelsSubReport.Controls.AddRange(new ARControl[] { this.subReportTopazOneChannel });
            this.groupFooterChannelsSubReport.Height = 0.2f;
            this.groupFooterChannelsSubReport.Name = "groupFooterChannelsSubReport";

            // subReportTopazOneChannel
            this.subReportTopazOneChannel.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportTopazOneChannel.Border.BottomStyle = BorderLineStyle.None;
            this.subReportTopazOneChannel.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportTopazOneChannel.Border.LeftStyle = BorderLineStyle.None;
            this.subReportTopazOneChannel.Border.RightColor = System.Drawing.Color.Black;
            this.subReportTopazOneChannel.Border.RightStyle = BorderLineStyle.None;
            this.subReportTopazOneChannel.Border.TopColor = System.Drawing.Color.Black;
            this.subReportTopazOneChannel.Border.TopStyle = BorderLineStyle.None;
            this.subReportTopazOneChannel.CloseBorder = false;
            this.subReportTopazOneChannel.Height = 0.2f;
            this.subReportTopazOneChannel.Left = 0f;
            this.subReportTopazOneChannel.Name = "subReportTopazOneChannel";
            this.subReportTopazOneChannel.Report = null;
            this.subReportTopazOneChannel.ReportName = "";
            this.subReportTopazOneChannel.Top = 0f;
            this.subReportTopazOneChannel.Width = 7.5f;

            // groupHeaderTitle
            this.groupHeaderTitle.Controls.AddRange(new ARControl[] { this.shapeTitle, this.labelMemoryIndex, this.labelCurrentSettings });
            this.groupHeaderTitle.Height = 0.2f;
            this.groupHeaderTitle.Name = "groupHeaderTitle";
            this.groupHeaderTitle.Format += new System.EventHandler(this.groupHeaderTitle_Format);

            // shapeTitle
            this.shapeTitle.BackColor = System.Drawing.Color.Red;
            this.shapeTitle.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.BottomStyle = BorderLineStyle.None;
            this.shapeTitle.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.LeftStyle = BorderLineStyle.None;
            this.shapeTitle.Border.RightColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.RightStyle = BorderLineStyle.None;
            this.shapeTitle.Border.TopColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.TopStyle = BorderLineStyle.None;
            this.shapeTitle.Height = 0.2f;
            this.shapeTitle.Left = 0f;
            this.shapeTitle.Name = "shapeTitle";
            this.shapeTitle.RoundingRadius = 9.999999f;
            this.shapeTitle.Top = 0f;
            this.shapeTitle.Width = 7.5f;

            // labelMemoryIndex
            this.labelMemoryIndex.Border.BottomColor = System.Drawing.Color.Black;
            this.labelMemoryIndex.Border.BottomStyle = BorderLineStyle.None;
            this.labelMemoryIndex.Border.LeftColor = System.Drawing.Color.Black;
            this.labelMemoryIndex.Border.LeftStyle = BorderLineStyle.None;
            this.labelMemoryIndex.Border.RightColor = System.Drawing.Color.Black;
            this.labelMemoryIndex.Border.RightStyle = BorderLineStyle.None;
            this.labelMemoryIndex.Border.TopColor = System.Drawing.Color.Black;
            this.labelMemoryIndex.Border.TopStyle = BorderLineStyle.None;
            this.labelMemoryIndex.DataField = "@memoryName";
            this.labelMemoryIndex.Height = 0.2f;
            this.labelMemoryIndex.HyperLink = null;
            this.labelMemoryIndex.Left = 0f;
            this.labelMemoryIndex.MultiLine = false;
            this.labelMemoryIndex.Name = "labelMemoryIndex";
            this.labelMemoryIndex.Style = "color: White; font-weight: bold; font-size: 12pt; white-space: nowrap; vertical-align: middle; ";
            this.labelMemoryIndex.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ReportMemoryName);
            this.labelMemoryIndex.Top = 0f;
            this.labelMemoryIndex.Width = 4.44f;

            // labelCurrentSettings
            this.labelCurrentSettings.Border.BottomColor = System.Drawing.Color.Black;
            this.labelCurrentSettings.Border.BottomStyle = BorderLineStyle.None;
            this.labelCurrentSettings.Border.LeftColor = System.Drawing.Color.Black;
            this.labelCurrentSettings.Border.LeftStyle = BorderLineStyle.None;
            this.labelCurrentSettings.Border.RightColor = System.Drawing.Color.Black;
            this.labelCurrentSettings.Border.RightStyle = BorderLineStyle.None;
            this.labelCurrentSettings.Border.TopColor = System.Drawing.Color.Black;
            this.labelCurrentSettings.Border.TopStyle = BorderLineStyle.None;
            this.labelCurrentSettings.DataField = "@currentSettings";
            this.labelCurrentSettings.Height = 0.2f;
            this.labelCurrentSettings.HyperLink = null;
            this.labelCurrentSettings.Left = 4.5f;
            this.labelCurrentSettings.MultiLine = false;
            this.labelCurrentSettings.Name = "labelCurrentSettings";
            this.labelCurrentSettings.Style = "color: White; text-align: right; font-weight: bold; font-size: 12pt; white-space: nowrap; vertical-align: middle; ";
            this.labelCurrentSettings.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ReportCurrentSettings);
            this.labelCurrentSettings.Top = 0f;
            this.labelCurrentSettings.Width = 2.94f;

            // groupFooterTitle
            this.groupFooterTitle.Height = 0f;
            this.groupFooterTitle.Name = "groupFooterTitle";
            this.groupFooterTitle.Visible = false;

            // groupHeaderCounter
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0f;
            this.groupHeaderCounter.Name = "groupHeaderCounter";

            // groupFooterCounter
            this.groupFooterCounter.Height = 0f;
            this.groupFooterCounter.Name = "groupFooterCounter";
            this.groupFooterCounter.Visible = false;

            // shape1
            this.shape1.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.shape1.Border.BottomColor = System.Drawing.Color.Black;
            this.shape1.Border.BottomStyle = BorderLineStyle.None;
            this.shape1.Border.LeftColor = System.Drawing.Color.Black;
            this.shape1.Border.LeftStyle = BorderLineStyle.None;
            this.shape1.Border.RightColor = System.Drawing.Color.Black;
            this.shape1.Border.RightStyle = BorderLineStyle.None;
            this.shape1.Border.TopColor = System.Drawing.Color.Black;
            this.shape1.Border.TopStyle = BorderLineStyle.None;
            this.shape1.Height = 0.13f;
            this.shape1.Left = 0f;
            this.shape1.Name = "shape1";
            this.shape1.RoundingRadius = 9.999999f;
            this.shape1.Top = 0f;
            this.shape1.Width = 7.5f;

            // labelHeader
            this.labelHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.labelHeader.Border.BottomStyle = BorderLineStyle.None;
            this.labelHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.labelHeader.Border.LeftStyle = BorderLineStyle.None;
            this.labelHeader.Border.RightColor = System.Drawing.Color.Black;
            this.labelHeader.Border.RightStyle = BorderLineStyle.None;
            this.labelHeader.Border.TopColor = System.Drawing.Color.Black;
            this.labelHeader.Border.TopStyle = BorderLineStyle.None;
            this.labelHeader.Height = 0.13f;
            this.labelHeader.HyperLink = null;
            this.labelHeader.Left = 0f;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Style = "font-size: 6pt; vertical-align: middle; ";
            this.labelHeader.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ReportFeaturesHeader);
            this.labelHeader.Top = 0f;
            this.labelHeader.Width = 1.9f;

            // subReportFeatures2
            this.subReportFeatures2.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportFeatures2.Border.BottomStyle = BorderLineStyle.None;
            this.subReportFeatures2.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportFeatures2.Border.LeftStyle = BorderLineStyle.None;
            this.subReportFeatures2.Border.RightColor = System.Drawing.Color.Black;
            this.subReportFeatures2.Border.RightStyle = BorderLineStyle.None;
            this.subReportFeatures2.Border.TopColor = System.Drawing.Color.Black;
            this.subReportFeatures2.Border.TopStyle = BorderLineStyle.None;
            this.subReportFeatures2.CloseBorder = false;
            this.subReportFeatures2.Height = 0.2f;
            this.subReportFeatures2.Left = 3.75f;
            this.subReportFeatures2.Name = "subReportFeatures2";
            this.subReportFeatures2.Report = null;
            this.subReportFeatures2.ReportName = "";
            this.subReportFeatures2.Top = 0.13f;
            this.subReportFeatures2.Width = 3.75f;

            // TopazOneFittingMemorySubReport
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11f;
            this.PageSettings.PaperWidth = 8.5f;
            this.PrintWidth = 7.5f;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.groupHeaderTitle);
            this.Sections.Add(this.groupHeaderFeaturesSubReport);
            this.Sections.Add(this.groupHeaderChannelsSubReport);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterChannelsSubReport);
            this.Sections.Add(this.groupFooterFeaturesSubReport);
            this.Sections.Add(this.groupFooterTitle);
            this.Sections.Add(this.groupFooterCounter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.TopazOneFittingMemorySubReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)this.labelMemoryIndex).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.labelCurrentSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.labelHeader).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
