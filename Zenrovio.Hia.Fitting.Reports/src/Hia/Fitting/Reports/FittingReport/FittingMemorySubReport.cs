/*
 * Builds one report section per memory of a fitting record, drawing from an XML data source. For
 * each memory, groupHeader_Format reads the enabled flag, band count and channel count from the
 * current node. It then either shows nested environment and channel subreports or collapses the
 * section to a title bar. detail_Format runs after the header for the same memory and reuses the
 * fields it set (_outerXmlString, _isMemoryEnabled, _bandsCount) to choose a band subreport.
 * ReportStart colours the title bar by side, and Dispose releases the nested reports built during
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.DataSources;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    #region FittingMemorySubReport
    /// <summary>
    /// The memory report.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class FittingMemorySubReport : AutoSizingActiveReport, ILocalize {
        #region Constants
        /// <summary>
        /// Channel counts that have a matching channel subreport; any other count leaves the
        /// channel area hidden.
        /// </summary>
        private const Int32 EIGHT_CHANNELS = 8;
        private const Int32 FOUR_CHANNELS = 4;
        private const Int32 TWO_CHANNELS = 2;

        /// <summary>
        /// Band counts that have a matching band subreport; any other count leaves the band area
        /// hidden.
        /// </summary>
        private const Int32 EIGHT_BANDS = 8;
        private const Int32 TEN_BANDS = 10;
        private const Int32 TWELVE_BANDS = 12;
        #endregion Constants

        #region Private Members
        /// <summary>
        /// Set on the first Dispose call so that later calls skip releasing the nested reports
        /// again.
        /// </summary>
        private Boolean _alreadyDisposed;
        /// <summary>
        /// Chooses the title bar colour in FittingMemorySubReport_ReportStart.
        /// </summary>
        private Side _side;
        /// <summary>
        /// Must be a defined ProductFamily value for channel information to be shown.
        /// </summary>
        private Int32 _familyID;
        /// <summary>
        /// Outer XML of the memory being formatted; each nested data source loads its own copy of
        /// it, so XPath searches stay inside this one memory.
        /// </summary>
        private String _outerXmlString = String.Empty;
        private XmlNode _currentNode;
        /// <summary>
        /// Per-memory values written by groupHeader_Format and read by detail_Format; if parsing
        /// fails they keep the previous memory's values.
        /// </summary>
        private Boolean _isMemoryEnabled;
        private Int32 _bandsCount;
        private Int32 _channelsCount;
        private System.ComponentModel.Container components = null;
        private DataDynamics.ActiveReports.SubReport BandsSubReport;
        private DataDynamics.ActiveReports.SubReport ChannelsSubReport;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.Shape groupHeaderShape;
        private DataDynamics.ActiveReports.Label labelMemoryIndex;
        private DataDynamics.ActiveReports.SubReport subReportEnvironments;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.SubReport subReportDisabled;
        private DataDynamics.ActiveReports.Label labelCurrentSettings;
        #endregion Private Members

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMemorySubReport"/> class.
        /// </summary>
        private FittingMemorySubReport() : base() {
            InitializeComponent();
        }       // end of FittingMemorySubReport()

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMemorySubReport"/> class.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="familyID">The ProductFamily ID.</param>
        internal FittingMemorySubReport(Side side, Int32 familyID) : this() {
            // The private constructor has already built the layout, so these values only drive
            // later formatting.
            _side = side;
            _familyID = familyID;
            this.Localize(this);
        }       // end of FittingMemorySubReport( Side side, Int32 familyID )
        #endregion Constructors

        #region Protected Methods
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="FittingMemorySubReport"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(Boolean disposing) {
            // Nested reports are created during formatting rather than by the designer, so each
            // one is disposed and cleared before its SubReport control. This keeps a second call
            // from touching them.
            if(!_alreadyDisposed) {
                if(disposing) {
                    if(BandsSubReport != null) {
                        if(BandsSubReport.Report != null) {
                            BandsSubReport.Report.Dispose();
                            BandsSubReport.Report = null;
                        }
                        BandsSubReport.Dispose();
                        BandsSubReport = null;
                    }

                    if(ChannelsSubReport != null) {
                        if(ChannelsSubReport.Report != null) {
                            ChannelsSubReport.Report.Dispose();
                            ChannelsSubReport.Report = null;
                        }
                        ChannelsSubReport.Dispose();
                        ChannelsSubReport = null;
                    }

                    if(this.subReportEnvironments != null) {
                        if(this.subReportEnvironments.Report != null) {
                            this.subReportEnvironments.Report.Dispose();
                            this.subReportEnvironments.Report = null;
                        }
                        this.subReportEnvironments.Dispose();
                        this.subReportEnvironments = null;
                    }
                    if(this.subReportDisabled != null) {
                        if(this.subReportDisabled.Report != null) {
                            this.subReportDisabled.Report.Dispose();
                            this.subReportDisabled.Report = null;
                        }
                        this.subReportDisabled.Dispose();
                        this.subReportDisabled = null;
                    }
                    if(this.components != null) {
                        this.components.Dispose();
                    }
                }
                _alreadyDisposed = true;
            }
            // The base class is called on every Dispose call, even after this class has already
            // released its own resources.
            base.Dispose(disposing);
        }       // end of Dispose( Boolean disposing )
        #endregion Protected Methods

        #region Localization
        /// <summary>
        /// Localizes the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        public void Localize(ActiveReport target) {
        }       // end of Localize( ActiveReport target )
        #endregion Localization

        #region Event Handlers
        private void FittingMemorySubReport_ReportStart(object sender, EventArgs e) {
            // Any other side value keeps the red background set in InitializeComponent.
            switch(_side) {

                case Side.Right:
                    this.groupHeaderShape.BackColor = ReportTools.RightSideColor;
                    break;

                case Side.Left:
                    this.groupHeaderShape.BackColor = ReportTools.LeftSideColor;
                    break;
            }
        }       // end of FittingMemorySubReport_ReportStart( object sender, EventArgs e )

        private void detail_Format(object sender, EventArgs e) {
            // Hidden first, so a band count with no matching report shows no band area.
            this.BandsSubReport.Visible = false;
            if(_isMemoryEnabled == true) {
                // An enabled memory gets a 1.0 inch detail section even when no band report
                // matches, for example with a band count of 9.
                this.detail.Visible = true;
                this.detail.Height = 1.0f;
                // Example: a band count of 10 passes this test and selects Fitting10BandSubReport;
                // a count of 6 skips the block.
                if(_bandsCount == FittingMemorySubReport.EIGHT_BANDS || _bandsCount == FittingMemorySubReport.TEN_BANDS || _bandsCount == FittingMemorySubReport.TWELVE_BANDS) {
                    this.BandsSubReport.Visible = true;
                    switch(_bandsCount) {

                        case FittingMemorySubReport.TWELVE_BANDS:
                            // A new report instance is created each time the detail is formatted,
                            // replacing the one built for the previous memory.
                            this.BandsSubReport.Report = new Fitting12BandSubReport();
                            break;

                        case FittingMemorySubReport.TEN_BANDS:
                            this.BandsSubReport.Report = new Fitting10BandSubReport();
                            break;

                        case FittingMemorySubReport.EIGHT_BANDS:
                            this.BandsSubReport.Report = new Fitting8BandSubReport();
                            break;
                    }

                    // load the bands data
                    XMLDataSource xmlDataSource = new XMLDataSource();
                    // Loaded from this memory's outer XML only, so a document-wide "//" search
                    // finds only this memory's bandsInfo records.
                    xmlDataSource.RecordsetPattern = "//ns:bandsInfo";
                    xmlDataSource.LoadXML(_outerXmlString);
                    this.BandsSubReport.Report.DataSource = xmlDataSource;
                }
            }
            else {
                // Disabled memories take no detail space; this also covers the first record if the
                // handler is still attached.
                this.detail.Visible = false;
                this.detail.Height = 0f;
            }
        }       // end of detail_Format( object sender, EventArgs e )

        private void groupHeader_Format(object sender, EventArgs e) {
            // The data source is assumed to be an XMLDataSource; its current position points at
            // the memory record this header belongs to.
            this._currentNode = ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition];
            // Saved before parsing so detail_Format can build the band data from the same node.
            _outerXmlString = _currentNode.OuterXml;

            try {
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
                // throws FormatException. That exception is caught, so this field and the two
                // after it keep their earlier values.
                this._isMemoryEnabled = Convert.ToBoolean(_currentNode.Attributes["isEnabled"].FirstChild.InnerText, CultureInfo.CurrentCulture);
                this._bandsCount = Convert.ToInt32(_currentNode.Attributes["bandsCount"].FirstChild.InnerText, CultureInfo.CurrentCulture); ;
                this._channelsCount = Convert.ToInt32(_currentNode.Attributes["channelsCount"].FirstChild.InnerText, CultureInfo.CurrentCulture);
            }
            catch(FormatException) {
            }
            catch(OverflowException) {
            }

            // An enabled memory restores the full header and attaches the detail handler; the else
            // branch detaches it and collapses the header.
            if(_isMemoryEnabled == true) {
                // list environments
                this.detail.Format += new EventHandler(this.detail_Format);
                this.groupFooter.Visible = false;
                this.subReportDisabled.Visible = false;

                // Restores the designer height after a disabled memory has shrunk the header to
                // 0.25.
                this.groupHeader.Height = 1.03f;
                this.subReportEnvironments.Visible = true;

                XMLDataSource xmlDataSource = new XMLDataSource();
                // Nested "//" steps collect every memoryInfoSet below memoryInfoSets within this
                // memory, whatever their depth.
                xmlDataSource.RecordsetPattern = "//ns:memoryInfoSets//ns:memoryInfoSet";
                xmlDataSource.LoadXML(_outerXmlString);

                // The environments report is rebuilt for each memory and receives only that
                // memory's environment sets.
                this.subReportEnvironments.Report = new FittingMemoryEnvironmentsSubReport();
                this.subReportEnvironments.Report.DataSource = xmlDataSource;

                // show Channel information?
                this.ChannelsSubReport.Visible = false;
                // Example: a channel count of 4 with a _familyID defined in ProductFamily selects
                // Fitting4ChannelSubReport. The same count with an undefined family id leaves the
                // channel area hidden.
                if((_channelsCount == FittingMemorySubReport.TWO_CHANNELS || _channelsCount == FittingMemorySubReport.FOUR_CHANNELS || _channelsCount == FittingMemorySubReport.EIGHT_CHANNELS) && Enum.IsDefined(typeof(ProductFamily), _familyID) == true) {
                    this.ChannelsSubReport.Visible = true;
                    switch(_channelsCount) {

                        case FittingMemorySubReport.TWO_CHANNELS:
                            this.ChannelsSubReport.Report = new Fitting2ChannelSubReport();
                            break;

                        case FittingMemorySubReport.FOUR_CHANNELS:
                            this.ChannelsSubReport.Report = new Fitting4ChannelSubReport();
                            break;

                        case FittingMemorySubReport.EIGHT_CHANNELS:
                            this.ChannelsSubReport.Report = new Fitting8ChannelSubReport();
                            break;
                    }

                    // load the channels data
                    xmlDataSource = new XMLDataSource();
                    // Takes every channelsSpecificInfo under channelsInfo in this memory as one
                    // record for the channel report.
                    xmlDataSource.RecordsetPattern = "//ns:channelsInfo//ns:channelsSpecificInfo";
                    xmlDataSource.LoadXML(_outerXmlString);
                    this.ChannelsSubReport.Report.DataSource = xmlDataSource;
                }
            }
            else {
                // Removing a newly built delegate works because delegates for the same method on
                // the same instance compare equal. Removing one that was never added does nothing.
                this.detail.Format -= new EventHandler(this.detail_Format);
                this.groupFooter.Visible = false;
                this.subReportDisabled.Visible = false;

                this.subReportEnvironments.Visible = false;
                this.ChannelsSubReport.Visible = false;
                this.BandsSubReport.Visible = false;
                // 0.25 matches the height of the coloured shape and labels, so a disabled memory
                // shows only its title bar.
                this.groupHeader.Height = 0.25f;
            }
        }       // end of groupHeader_Format( object sender, EventArgs e )
        #endregion Event Handlers

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingMemorySubReport));
			this.BandsSubReport = new DataDynamics.ActiveReports.SubReport();
			this.ChannelsSubReport = new DataDynamics.ActiveReports.SubReport();
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.groupHeaderShape = new DataDynamics.ActiveReports.Shape();
			this.labelMemoryIndex = new DataDynamics.ActiveReports.Label();
			this.subReportEnvironments = new DataDynamics.ActiveReports.SubReport();
			this.labelCurrentSettings = new DataDynamics.ActiveReports.Label();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.subReportDisabled = new DataDynamics.ActiveReports.SubReport();
			this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).BeginInit();
			// 
			// detail
			// 
			this.detail.CanShrink = true;
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
																						 this.BandsSubReport});
			this.detail.Height = 0.25F;
			this.detail.KeepTogether = true;
			this.detail.Name = "detail";
			// 
			// BandsSubReport
			// 
			this.BandsSubReport.CloseBorder = false;
			this.BandsSubReport.Location = ((System.Drawing.PointF)(resources.GetObject("BandsSubReport.Location")));
			this.BandsSubReport.Name = "BandsSubReport";
			this.BandsSubReport.Report = null;
			this.BandsSubReport.Size = new System.Drawing.SizeF(7.5f, 0.26f);
			this.BandsSubReport.Visible = false;
			// 
			// ChannelsSubReport
			// 
			this.ChannelsSubReport.CloseBorder = false;
			this.ChannelsSubReport.Location = ((System.Drawing.PointF)(resources.GetObject("ChannelsSubReport.Location")));
			this.ChannelsSubReport.Name = "ChannelsSubReport";
			this.ChannelsSubReport.Report = null;
			this.ChannelsSubReport.Size = new System.Drawing.SizeF(4.5f, 0.78f);
			this.ChannelsSubReport.Visible = false;
			// 
			// groupHeader
			// 
			this.groupHeader.CanShrink = true;
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
																							  this.groupHeaderShape,
																							  this.labelMemoryIndex,
																							  this.subReportEnvironments,
																							  this.labelCurrentSettings,
																							  this.ChannelsSubReport});
			this.groupHeader.DataField = "@memoryID";
			this.groupHeader.Height = 1.03F;
			this.groupHeader.KeepTogether = true;
			this.groupHeader.Name = "groupHeader";
			this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
			// 
			// groupHeaderShape
			// 
			this.groupHeaderShape.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.groupHeaderShape.LineColor = System.Drawing.Color.Transparent;
			this.groupHeaderShape.LineWeight = 0F;
			this.groupHeaderShape.Location = ((System.Drawing.PointF)(resources.GetObject("groupHeaderShape.Location")));
			this.groupHeaderShape.Name = "groupHeaderShape";
			this.groupHeaderShape.Size = new System.Drawing.SizeF(7.5f, 0.25f);
			// 
			// labelMemoryIndex
			// 
			this.labelMemoryIndex.DataField = "@memoryName";
			this.labelMemoryIndex.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.labelMemoryIndex.ForeColor = System.Drawing.Color.White;
			this.labelMemoryIndex.HyperLink = null;
			this.labelMemoryIndex.Location = ((System.Drawing.PointF)(resources.GetObject("labelMemoryIndex.Location")));
			this.labelMemoryIndex.MultiLine = false;
			this.labelMemoryIndex.Name = "labelMemoryIndex";
			this.labelMemoryIndex.Size = new System.Drawing.SizeF(4.44f, 0.25f);
			this.labelMemoryIndex.Text = "MemoryIndex";
			this.labelMemoryIndex.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.labelMemoryIndex.WordWrap = false;
			// 
			// subReportEnvironments
			// 
			this.subReportEnvironments.CloseBorder = false;
			this.subReportEnvironments.Location = ((System.Drawing.PointF)(resources.GetObject("subReportEnvironments.Location")));
			this.subReportEnvironments.Name = "subReportEnvironments";
			this.subReportEnvironments.Report = null;
			this.subReportEnvironments.ReportName = "subReportEnvironments";
			this.subReportEnvironments.Size = new System.Drawing.SizeF(3f, 0.78f);
			this.subReportEnvironments.Visible = false;
			// 
			// labelCurrentSettings
			// 
			this.labelCurrentSettings.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
			this.labelCurrentSettings.DataField = "@currentSettings";
			this.labelCurrentSettings.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.labelCurrentSettings.ForeColor = System.Drawing.Color.White;
			this.labelCurrentSettings.HyperLink = null;
			this.labelCurrentSettings.Location = ((System.Drawing.PointF)(resources.GetObject("labelCurrentSettings.Location")));
			this.labelCurrentSettings.MultiLine = false;
			this.labelCurrentSettings.Name = "labelCurrentSettings";
			this.labelCurrentSettings.Size = new System.Drawing.SizeF(2.94f, 0.25f);
			this.labelCurrentSettings.Text = "Current Settings:";
			this.labelCurrentSettings.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.labelCurrentSettings.WordWrap = false;
			// 
			// groupFooter
			// 
			this.groupFooter.CanGrow = false;
			this.groupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
																							  this.subReportDisabled});
			this.groupFooter.Height = 0.13F;
			this.groupFooter.KeepTogether = true;
			this.groupFooter.Name = "groupFooter";
			// 
			// subReportDisabled
			// 
			this.subReportDisabled.CanGrow = false;
			this.subReportDisabled.CanShrink = false;
			this.subReportDisabled.CloseBorder = false;
			this.subReportDisabled.Location = ((System.Drawing.PointF)(resources.GetObject("subReportDisabled.Location")));
			this.subReportDisabled.Name = "subReportDisabled";
			this.subReportDisabled.Report = null;
			this.subReportDisabled.ReportName = "subReportDisabled";
			this.subReportDisabled.Size = new System.Drawing.SizeF(7.5f, 0.13f);
			this.subReportDisabled.Visible = false;
			// 
			// groupHeaderCounter
			// 
			this.groupHeaderCounter.CanGrow = false;
			this.groupHeaderCounter.DataField = "@memoryID";
			this.groupHeaderCounter.Height = 0F;
			this.groupHeaderCounter.KeepTogether = true;
			this.groupHeaderCounter.Name = "groupHeaderCounter";
			// 
			// groupFooterCounter
			// 
			this.groupFooterCounter.CanGrow = false;
			this.groupFooterCounter.Height = 0F;
			this.groupFooterCounter.KeepTogether = true;
			this.groupFooterCounter.Name = "groupFooterCounter";
			// 
			// FittingMemorySubReport
			// 
			this.PageSettings.PaperHeight = 11.69F;
			this.PageSettings.PaperWidth = 8.27F;
			this.PrintWidth = 7.5F;
			this.Sections.Add(this.groupHeaderCounter);
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter);
			this.Sections.Add(this.groupFooterCounter);
			this.ReportStart += new System.EventHandler(this.FittingMemorySubReport_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).EndInit();
		}
        #endregion
    }   // end of class FittingMemorySubReport
    #endregion FittingMemorySubReport
}
