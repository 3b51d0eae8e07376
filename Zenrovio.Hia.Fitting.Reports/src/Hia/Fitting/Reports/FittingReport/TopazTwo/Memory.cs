/*
 * Lays out one hearing-instrument memory per group of the XML data source, keyed on the memoryID
 * attribute: a title row, then a channel subreport and up to three feature subreports built from
 * that memory's own XML. ReportStart first counts the enabled memories in the whole node list.
 * Each time the title header formats, the handler reads the current node, shows or hides the
 * channel and feature footers, and attaches freshly built Channel and Features reports. Each child
 * report gets that enabled-memory count and its own XMLDataSource loaded from the node's outer
 * XML.
 */
using System;
using System.Resources;
using System.Xml;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Summary description for Memory.
    /// </summary>
    public partial class Memory : AutoSizingActiveReport, ILocalize
    {
        #region Variables and Constant

        /// <summary>
        /// The data-source node for the memory whose title header is being formatted, refreshed on
        /// each header format.
        /// </summary>
        private XmlNode _currentNode;
        private bool _isMemoryEnabled;

        private bool _alreadyDisposed;
        /// <summary>
        /// Outer XML of the current node. Each child data source loads it, so child queries only
        /// see this one memory.
        /// </summary>
        private string _outerXmlString = string.Empty;
        private readonly bool _displayFeatures;
        /// <summary>
        /// Count of memories whose isEnabled attribute parses to true, filled by Memory_ReportStart
        /// and passed to every Channel and Features report.
        /// </summary>
        private int _enableMemoryNumber;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Memory(bool displayFeatures)
        {
            // Stored before the layout is built because the title header handler reads it to
            // decide whether features are shown.
            _displayFeatures = displayFeatures;
            InitializeComponent();
            Localize(this);
        }
        #endregion

        #region ILocalize Members
        /// <summary>
        /// Method to localize report
        /// </summary>
        /// <param name="target">ActiveReport instance</param>
        public void Localize(ActiveReport target)
        {
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // as this class appears to become quite massive - dispose all components that are getting created
            if (!this._alreadyDisposed)
            {
                // Managed cleanup runs only on an explicit dispose; either way the flag below
                // blocks a second pass.
                if (disposing)
                {
                    // Each subreport's inner report is disposed before the control that holds it,
                    // then both references are cleared. The same pattern is used for all four
                    // subreports.
                    if (null != this.subReportTopazOneChannel)
                    {
                        if (null != this.subReportTopazOneChannel.Report)
                        {
                            this.subReportTopazOneChannel.Report.Dispose();
                            this.subReportTopazOneChannel.Report = null;
                        }

                        this.subReportTopazOneChannel.Dispose();
                        this.subReportTopazOneChannel = null;
                    }

                    if (null != this.subReportFeatures1)
                    {
                        if (null != this.subReportFeatures1.Report)
                        {
                            this.subReportFeatures1.Report.Dispose();
                            this.subReportFeatures1.Report = null;
                        }

                        this.subReportFeatures1.Dispose();
                        this.subReportFeatures1 = null;
                    }

                    if (null != this.subReportFeatures2)
                    {
                        if (null != this.subReportFeatures2.Report)
                        {
                            this.subReportFeatures2.Report.Dispose();
                            this.subReportFeatures2.Report = null;
                        }

                        this.subReportFeatures2.Dispose();
                        this.subReportFeatures2 = null;
                    }

                    if (null != this.subReportFeatures3)
                    {
                        if (null != this.subReportFeatures3.Report)
                        {
                            this.subReportFeatures3.Report.Dispose();
                            this.subReportFeatures3.Report = null;
                        }

                        this.subReportFeatures3.Dispose();
                        this.subReportFeatures3 = null;
                    }
                }

                this._alreadyDisposed = true;
            }

            // now release any resources the base class might have created and or cached
            base.Dispose(disposing);
        }

        private void groupHeaderTitle_Format(object sender, EventArgs e)
        {
            // CurrentPosition indexes the record the engine is formatting, so this picks the
            // memory that starts the current group.
            this._currentNode = ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition];
            _outerXmlString = _currentNode.OuterXml;
            try
            {
                // Only FormatException is caught, so an isEnabled text that is not a boolean
                // leaves the flag unchanged.
                _isMemoryEnabled = Convert.ToBoolean(
                    (_currentNode.Attributes["isEnabled"].FirstChild).InnerText, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
            }
            //Reading the Memory Data
            if (_isMemoryEnabled)
            {
                // Footers are shared by every memory group, so visibility is set again each time
                // rather than relying on the previous group's state.
                this.groupFooterChannels.Visible = true;
                this.groupFooterFeatures.Visible = true;

                XMLDataSource channelXmlDataSource = new XMLDataSource();
                // Selects every channelsSpecificInfo under channelsInfo within this memory's XML.
                channelXmlDataSource.RecordsetPattern = "//ns:channelsInfo//ns:channelsSpecificInfo";
                channelXmlDataSource.LoadXML(_outerXmlString);
                this.subReportTopazOneChannel.Report = new Channel(_enableMemoryNumber);
                this.subReportTopazOneChannel.Report.DataSource = channelXmlDataSource;

                if (_displayFeatures)
                {
                    #region Split Features to three subreports to render them more efficiently
                    XMLDataSource memoryInfoSetXmlDataSource = new XMLDataSource();
                    memoryInfoSetXmlDataSource.RecordsetPattern = "//ns:memoryInfoSets//ns:memoryInfoSet";
                    memoryInfoSetXmlDataSource.LoadXML(_outerXmlString);
                    // Number of feature sets, which decides between one column and a three-way
                    // split.
                    int count = memoryInfoSetXmlDataSource.NodeList.Count;

                    // With fewer than four sets, all of them go into the first column, and columns
                    // two and three are cleared so reports from an earlier memory do not carry
                    // over.
                    if (count < 4)
                    {
                        memoryInfoSetXmlDataSource = new XMLDataSource();
                        memoryInfoSetXmlDataSource.RecordsetPattern = "//ns:memoryInfoSets//ns:memoryInfoSet";
                        memoryInfoSetXmlDataSource.LoadXML(_outerXmlString);
                        this.subReportFeatures1.Report = new Features(_enableMemoryNumber);
                        this.subReportFeatures1.Report.DataSource = memoryInfoSetXmlDataSource;
                        this.subReportFeatures2.Report = null;
                        this.subReportFeatures3.Report = null;
                    }
                    else
                    {
                        string xpathNodeListQuery1 = "//ns:memoryInfoSets//ns:memoryInfoSet[position() < {0}]";
                        string xpathNodeListQuery2 = "//ns:memoryInfoSets//ns:memoryInfoSet[position() > {0} and position() < {1}]";
                        string xpathNodeListQuery3 = "//ns:memoryInfoSets//ns:memoryInfoSet[position() > {0}]";

                        // splitPoint1 is count divided by three, rounded up. splitPoint2 adds half
                        // of the remaining sets, also rounded up. For example, count 7 gives 3 and
                        // 5, so the columns hold sets 1–3, 4–5 and 6–7. Count 6 gives 2 and 4, so
                        // the columns hold 1–2, 3–4 and 5–6.
                        int splitPoint1 = count%3 == 0 ? count/3 : (count/3) + 1;
                        int splitPoint2 = splitPoint1 + (int) Math.Ceiling(((double) count - splitPoint1)/2);

                        memoryInfoSetXmlDataSource = new XMLDataSource();
                        // position() < splitPoint1+1 keeps positions 1 through splitPoint1.
                        memoryInfoSetXmlDataSource.RecordsetPattern =
                            string.Format(System.Globalization.CultureInfo.CurrentCulture, xpathNodeListQuery1, splitPoint1+1);
                        memoryInfoSetXmlDataSource.LoadXML(_outerXmlString);
                        this.subReportFeatures1.Report = new Features(_enableMemoryNumber);
                        this.subReportFeatures1.Report.DataSource = memoryInfoSetXmlDataSource;

                        memoryInfoSetXmlDataSource = new XMLDataSource();
                        // Strictly between splitPoint1 and splitPoint2+1, so this column holds
                        // positions splitPoint1+1 through splitPoint2.
                        memoryInfoSetXmlDataSource.RecordsetPattern =
                            string.Format(System.Globalization.CultureInfo.CurrentCulture, xpathNodeListQuery2, splitPoint1, splitPoint2+1);
                        memoryInfoSetXmlDataSource.LoadXML(_outerXmlString);
                        this.subReportFeatures2.Report = new Features(_enableMemoryNumber);
                        this.subReportFeatures2.Report.DataSource = memoryInfoSetXmlDataSource;

                        memoryInfoSetXmlDataSource = new XMLDataSource();
                        // Everything after splitPoint2 goes to the third column, which ends up the
                        // same size as the second or one smaller.
                        memoryInfoSetXmlDataSource.RecordsetPattern =
                            string.Format(System.Globalization.CultureInfo.CurrentCulture, xpathNodeListQuery3, splitPoint2);
                        memoryInfoSetXmlDataSource.LoadXML(_outerXmlString);
                        this.subReportFeatures3.Report = new Features(_enableMemoryNumber);
                        this.subReportFeatures3.Report.DataSource = memoryInfoSetXmlDataSource;
                    }
                    #endregion
                }
                else
                {
                    // Channels stay visible while the feature footer is hidden.
                    this.groupFooterFeatures.Visible = false;
                }
            }
            else
            {
                this.groupFooterChannels.Visible = false;
                this.groupFooterFeatures.Visible = false;
            }
        }

        private void Memory_ReportStart(object sender, EventArgs e)
        {
            // Runs once before any section formats, so _enableMemoryNumber is complete by the time
            // the title header handler passes it to child reports. Memories whose isEnabled text
            // fails to parse are not counted.
            foreach (XmlNode node in ((XMLDataSource)DataSource).NodeList)
            {
                try
                {
                    if (Convert.ToBoolean(node.Attributes["isEnabled"].FirstChild.InnerText, System.Globalization.CultureInfo.CurrentCulture))
                    {
                        _enableMemoryNumber++;
                    }
                }
                catch (FormatException)
                {
                }
            }
        }
    }
}
