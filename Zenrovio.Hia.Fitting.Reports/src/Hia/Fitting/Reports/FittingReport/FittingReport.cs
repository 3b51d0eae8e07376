/*
 * Builds a paged report from one session XML string, giving each instrument side its own page
 * group with header, indicators, RECD, features and memory sections, plus an optional graphs page.
 * ReportStart scans the XML for Right and Left haInstrument nodes, records per-side model flags
 * and the instrument count, binds the master data source and attaches the section Format handlers.
 * At the start of each group, groupHeaderCounter_Format picks _currentSide and caches that
 * instrument's outer XML. Every later section handler reads that cache and side to choose and bind
 * a sub-report. groupFooterCounter_Format advances the counter that makes the second group Left,
 * ReportEnd detaches the handlers, and Dispose releases the sub-reports and the caller's images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml.XPath;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>Summary description for FittingReport.</summary>
    public sealed class FittingReport : AutoSizingActiveReport
    {
        /// <summary>
        /// Full session XML. Handlers that need header data or the instrument list parse it again
        /// on each Format event, each time into a fresh XMLDataSource.
        /// </summary>
        private string _xmlSourceString = string.Empty;
        /// <summary>
        /// Set once by the constructor chain. It is true only for the two graph constructors and
        /// decides whether groupFooterGraphs_Format is attached.
        /// </summary>
        private bool _includePage2;
        /// <summary>
        /// Outer XML of the current side's haInstrument node. It is replaced at the start of each
        /// group, so the detail and footer handlers see only one side's data.
        /// </summary>
        private string _outerXmlString = string.Empty;
        /// <summary>
        /// Filled only by the graph constructors and stays null otherwise. It is read by side in
        /// groupFooterGraphs_Format.
        /// </summary>
        private Dictionary<Side, Image> _graphLegends;
        /// <summary>
        /// One image per memory, in memory order. It stays null unless a graph constructor supplied
        /// it. The array is kept as given, not copied.
        /// </summary>
        private Image[] _leftGraphs;
        private Image[] _rightGraphs;

        /// <summary>
        /// Passed unchanged to every ReportHeader instance and may be null.
        /// </summary>
        private Image _reportHeaderLogo = null;
        /// <summary>
        /// Passed unchanged to FeaturesShape and may be null.
        /// </summary>
        private Image _checkmark = null;

        /// <summary>
        /// Set to true in ReportStart when a Right instrument node exists. Only the
        /// single-instrument branch of groupHeaderCounter_Format and GetCurrentGraphAdapters read
        /// it.
        /// </summary>
        private bool _containsRight = false;
        private bool _containsLeft = false;
        /// <summary>
        /// Model flags are filled per side by IsInstrument in ReportStart and are independent, so
        /// more than one can be true for the same side. The section handlers test them in a fixed
        /// order.
        /// </summary>
        private bool _isRightTopazOne = false;
        private bool _isRightTopazTwo = false;
        private bool _isRightOpal = false;
        private bool _isLeftTopazOne = false;
        private bool _isLeftTopazTwo = false;
        private bool _isLeftOpal = false;
        /// <summary>
        /// Number of sides found by ReportStart, so 0, 1 or 2.
        /// </summary>
        private int _instrumentsCount = 0;
        /// <summary>
        /// One-based position of the group being formatted. It is reset to 1 in ReportStart and
        /// incremented by the group footer.
        /// </summary>
        private int _currentElement = 1;
        /// <summary>
        /// Side of the group being formatted. It stays None until the first group header runs.
        /// </summary>
        private Side _currentSide = Side.None;

        private bool _alreadyDisposed;
        /// <summary>
        /// Container for the components created in InitializeComponent. Dispose disposes it when it
        /// is not null.
        /// </summary>
        private System.ComponentModel.Container components;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooterCounter;
        private GroupHeader groupHeaderCommon;
        private SubReport subrptHeader;
        private GroupFooter groupFooterCommon;
        private GroupHeader groupHeaderSpace;
        private GroupHeader groupHeaderSpace1;
        private GroupFooter groupFooterFeatures;
        private GroupFooter groupFooterMemories;
        private GroupHeader groupHeaderFitting;
        private GroupFooter groupFooterFitting;
        private SubReport FeaturesSubReport;
        private SubReport MemorySubReport;
        private SubReport subReportHeaderData;
        private GroupHeader groupHeaderRECD;
        private GroupFooter groupFooterRECD;
        private SubReport subReportRECD;
        private GroupHeader groupHeaderGraphs;
        private GroupFooter groupFooterGraphs;
        private SubReport subReportGraphs;
        private SubReport subReportLegend;
        private Shape shapeRECD;
        private Label lblRECD;
        /// <summary>
        /// Lives in the detail section. detail_Format replaces its Report with one of three
        /// indicator layouts.
        /// </summary>
        private SubReport subIndicatorsConfigurationAudiogram;

        /// <summary>
        /// Every public constructor chains here, so the sections exist and the ReportStart and
        /// ReportEnd handlers are subscribed before any field is set.
        /// </summary>
        private FittingReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sub-report instances assigned during formatting, the caller's graph and legend
        /// images, and all sections are disposed only once, guarded by _alreadyDisposed.
        /// base.Dispose is still called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this._alreadyDisposed)
            {
                if (disposing)
                {
                    if (this.subrptHeader != null)
                    {
                        // Each child report is disposed before its SubReport control. Report is
                        // then set to null so the control no longer refers to the disposed
                        // instance.
                        if (this.subrptHeader.Report != null) { this.subrptHeader.Report.Dispose(); this.subrptHeader.Report = null; }
                        this.subrptHeader.Dispose();
                        this.subrptHeader = null;
                    }
                    if (this.FeaturesSubReport != null)
                    {
                        if (this.FeaturesSubReport.Report != null) { this.FeaturesSubReport.Report.Dispose(); this.FeaturesSubReport.Report = null; }
                        this.FeaturesSubReport.Dispose();
                        this.FeaturesSubReport = null;
                    }
                    if (this.MemorySubReport != null)
                    {
                        if (this.MemorySubReport.Report != null) { this.MemorySubReport.Report.Dispose(); this.MemorySubReport.Report = null; }
                        this.MemorySubReport.Dispose();
                        this.MemorySubReport = null;
                    }
                    if (this.subReportHeaderData != null)
                    {
                        if (this.subReportHeaderData.Report != null) { this.subReportHeaderData.Report.Dispose(); this.subReportHeaderData.Report = null; }
                        this.subReportHeaderData.Dispose();
                        this.subReportHeaderData = null;
                    }
                    if (this.subReportRECD != null)
                    {
                        if (this.subReportRECD.Report != null) { this.subReportRECD.Report.Dispose(); this.subReportRECD.Report = null; }
                        this.subReportRECD.Dispose();
                        this.subReportRECD = null;
                    }
                    if (this.subReportGraphs != null)
                    {
                        if (this.subReportGraphs.Report != null) { this.subReportGraphs.Report.Dispose(); }
                        this.subReportGraphs.Dispose();
                        this.subReportGraphs = null;
                    }
                    if (this.subReportLegend != null)
                    {
                        if (this.subReportLegend.Report != null) { this.subReportLegend.Report.Dispose(); this.subReportLegend.Report = null; }
                        this.subReportLegend.Dispose();
                        this.subReportLegend = null;
                    }
                    if (this.subIndicatorsConfigurationAudiogram != null)
                    {
                        if (this.subIndicatorsConfigurationAudiogram.Report != null) { this.subIndicatorsConfigurationAudiogram.Report.Dispose(); this.subIndicatorsConfigurationAudiogram.Report = null; }
                        this.subIndicatorsConfigurationAudiogram.Dispose();
                        this.subIndicatorsConfigurationAudiogram = null;
                    }
                    // Null entries in the caller's arrays are skipped, and each slot is cleared
                    // after disposal.
                    if (this._leftGraphs != null)
                    {
                        for (int i = 0; i < this._leftGraphs.Length; i++)
                        {
                            if (this._leftGraphs[i] != null)
                            {
                                this._leftGraphs[i].Dispose();
                                this._leftGraphs[i] = null;
                            }
                        }
                        this._leftGraphs = null;
                    }
                    if (this._rightGraphs != null)
                    {
                        for (int i = 0; i < this._rightGraphs.Length; i++)
                        {
                            if (this._rightGraphs[i] != null)
                            {
                                this._rightGraphs[i].Dispose();
                                this._rightGraphs[i] = null;
                            }
                        }
                        this._rightGraphs = null;
                    }
                    if (this._graphLegends != null)
                    {
                        // Indexes both keys directly, which relies on the constructors having
                        // inserted Right and Left together.
                        if (this._graphLegends[Side.Left] != null)
                        {
                            this._graphLegends[Side.Left].Dispose();
                            this._graphLegends[Side.Left] = null;
                        }
                        if (this._graphLegends[Side.Right] != null)
                        {
                            this._graphLegends[Side.Right].Dispose();
                            this._graphLegends[Side.Right] = null;
                        }
                        this._graphLegends = null;
                    }
                    // Sections are disposed explicitly in addition to the named sub-report
                    // controls above, because the group sections and detail are held in
                    // this.Sections.
                    foreach (Section section in this.Sections)
                    {
                        if (section != null)
                        {
                            section.Dispose();
                        }
                    }
                    if (components != null)
                    {
                        components.Dispose();
                    }
                    // The flag is set only inside the disposing branch, so a call with disposing
                    // false leaves the cleanup available for a later Dispose(true).
                    this._alreadyDisposed = true;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These accessors return the stored fields themselves. Anything a caller does to the
        /// arrays or the dictionary affects what Dispose later disposes.
        /// </summary>
        internal Image[] RightGraphs { get { return this._rightGraphs; } }
        internal Image[] LeftGraphs { get { return this._leftGraphs; } }
        internal bool IncludePage2 { get { return this._includePage2; } }
        internal Dictionary<Side, Image> GraphLegends { get { return this._graphLegends; } }

        /// <summary>
        /// Graph constructors always include the second page. The report takes ownership of the
        /// passed images, since Dispose disposes the graph arrays and both legends.
        /// </summary>
        public FittingReport(string xmlString, System.Drawing.Image[] rightGraphs, System.Drawing.Image[] leftGraphs,
            Image rightLegend, Image leftLegend)
            : this(xmlString, true)
        {
            // The length of each array decides how many graph adapters GetCurrentGraphAdapters
            // builds for that side. For example, three right images give memory indexes 0, 1 and
            // 2.
            this._rightGraphs = rightGraphs;
            this._leftGraphs = leftGraphs;
            // Both keys are inserted even when a legend image is null, so a lookup by Right or
            // Left never misses.
            this._graphLegends = new Dictionary<Side, Image>(2);
            this._graphLegends[Side.Right] = rightLegend;
            this._graphLegends[Side.Left] = leftLegend;
        }

        /// <summary>
        /// Same as the previous constructor, and also stores the header logo and the features
        /// checkmark.
        /// </summary>
        public FittingReport(string xmlString, System.Drawing.Image[] rightGraphs, System.Drawing.Image[] leftGraphs,
            Image rightLegend, Image leftLegend, Image reportHeaderLogo, Image checkmark)
            : this(xmlString, true)
        {
            this._rightGraphs = rightGraphs;
            this._leftGraphs = leftGraphs;
            // The checkmark reaches FeaturesShape only for Opal or TopazTwo sides, because other
            // sides hide the features section.
            this._checkmark = checkmark;
            this._reportHeaderLogo = reportHeaderLogo;
            this._graphLegends = new Dictionary<Side, Image>(2);
            this._graphLegends[Side.Right] = rightLegend;
            this._graphLegends[Side.Left] = leftLegend;
        }

        private FittingReport(string xmlString, bool includePage2, Image reportHeaderLogo) : this()
        {
            this._includePage2 = includePage2;
            this._xmlSourceString = xmlString;
            _reportHeaderLogo = reportHeaderLogo;
        }

        /// <summary>
        /// Nothing is parsed here. The XML is loaded first in ReportStart, when the report runs.
        /// </summary>
        private FittingReport(string xmlString, bool includePage2) : this()
        {
            this._includePage2 = includePage2;
            this._xmlSourceString = xmlString;
        }

        /// <summary>
        /// These constructors never add the graphs page, so any graph and legend fields stay null.
        /// </summary>
        public FittingReport(string xmlString, Image reportHeaderLogo, Image checkmark) : this(xmlString, false)
        {
            _reportHeaderLogo = reportHeaderLogo;
            _checkmark = checkmark;
        }

        /// <summary>
        /// The logo and checkmark stay null and are passed on as null to ReportHeader and
        /// FeaturesShape.
        /// </summary>
        public FittingReport(string xmlString) : this(xmlString, false)
        {

        }

        /// <summary>
        /// attach true subscribes and false unsubscribes. Both branches must list the same handlers,
        /// or a second run of the report would fire a handler twice.
        /// </summary>
        private void ManageHandlers(bool attach)
        {
            if (attach)
            {
                // groupHeaderCounter is subscribed first, so its handler runs before the other
                // handlers here when that section formats. It sets _currentSide and
                // _outerXmlString for the current group.
                this.groupHeaderCounter.Format += new EventHandler(groupHeaderCounter_Format);
                this.groupHeaderCommon.Format += new EventHandler(grpHeaderCommon_Format);
                this.groupHeaderFitting.Format += new EventHandler(groupHeaderFitting_Format);
                this.detail.Format += new EventHandler(detail_Format);
                this.groupFooterRECD.Format += new EventHandler(groupFooterRECD_Format);
                this.groupFooterFeatures.Format += new EventHandler(groupFooterFeatures_Format);
                this.groupFooterMemories.Format += new EventHandler(groupFooterMemories_Format);
                this.groupFooterCounter.Format += new EventHandler(groupFooterCounter_Format);
                // The graphs footer is only wired up for the constructors that supply graph
                // images. Otherwise it keeps its designer default of Visible = false.
                if (this.IncludePage2)
                {
                    this.groupFooterGraphs.Format += new EventHandler(groupFooterGraphs_Format);
                }
            }
            else
            {
                // Removing with a new delegate instance works because delegate equality compares
                // the target object and the method.
                this.groupHeaderCounter.Format -= new EventHandler(groupHeaderCounter_Format);
                this.groupHeaderCommon.Format -= new EventHandler(grpHeaderCommon_Format);
                this.groupHeaderFitting.Format -= new EventHandler(groupHeaderFitting_Format);
                this.detail.Format -= new EventHandler(detail_Format);
                this.groupFooterRECD.Format -= new EventHandler(groupFooterRECD_Format);
                this.groupFooterFeatures.Format -= new EventHandler(groupFooterFeatures_Format);
                this.groupFooterMemories.Format -= new EventHandler(groupFooterMemories_Format);
                this.groupFooterCounter.Format -= new EventHandler(groupFooterCounter_Format);
                if (this.IncludePage2)
                {
                    this.groupFooterGraphs.Format -= new EventHandler(groupFooterGraphs_Format);
                }
            }
        }

        /// <summary>
        /// Reads only the first node of xmlDS, so callers pass a source already narrowed to one
        /// instrument. With type "Opal", isOpal="true" or "True" returns true, while "false", "yes"
        /// or a missing attribute returns false.
        /// </summary>
        private bool IsInstrument(XMLDataSource xmlDS, string instrumentType)
        {
            // Despite its name, isRight records here that the attribute could not be read or
            // parsed. It has nothing to do with the Right side.
            bool isRight = false;
            bool result = false;

            try
            {
                // Yields true only when the instrument node has an "is<type>" attribute that
                // parses as a boolean true. A missing attribute, an empty node list
                // (NullReferenceException) or an unparsable value all end in false.
                isRight = !bool.TryParse(xmlDS.NodeList[0].SelectSingleNode("@is" + instrumentType).Value, out result);
            }
            catch (XPathException)
            {
                isRight = true;
            }
            catch (System.NullReferenceException)
            {
                isRight = true;
            }
            finally
            {
                // Forces the result back to false whenever parsing did not succeed, so a failed
                // parse can never leave a stale value in result.
                if (isRight) { result = false; }
            }

            return result;
        }

        private void groupHeaderCounter_Format(object sender, EventArgs e)
        {
            // A fresh source over the whole session document is built on every header pass. Its
            // recordset pattern is then narrowed to the one side chosen below.
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.LoadXML(this._xmlSourceString);

            // With both ears present, the first group (_currentElement 1) is always rendered as
            // Right and the second as Left. The order comes from this counter, not from the
            // document order of the instruments.
            if (this._instrumentsCount == 2)
            {
                // _currentElement is advanced only by groupFooterCounter_Format, so the footer
                // must run between the two groups for the second pass to pick Left.
                if (this._currentElement == 1)
                {
                    // With two sides: the first group has _currentElement 1 and becomes Right. The
                    // footer raises it to 2, so the next group becomes Left.
                    this._currentSide = Side.Right;
                    xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument[@haInstrumentID=\"Right\"]";
                }
                else
                {
                    this._currentSide = Side.Left;
                    xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument[@haInstrumentID=\"Left\"]";
                }
            }
            else if (this._instrumentsCount == 1)
            {
                // With a single instrument, Right is preferred and Left is the fallback. Side.None
                // is only kept when neither flag was set in ReportStart.
                this._currentSide = this._containsRight ? Side.Right : Side.None;
                if (this._currentSide == Side.None) { this._currentSide = this._containsLeft ? Side.Left : Side.None; }
                // When _currentSide is still None, the selector asks for haInstrumentID="None".
                xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument[@haInstrumentID=\"" + this._currentSide.ToString() + "\"]";
            }

            // If the selector finds nothing, _outerXmlString keeps its previous value, so the
            // sections below render whatever instrument was cached before.
            if (xmlDataSource.NodeList.Count > 0)
            {
                this._outerXmlString = xmlDataSource.NodeList[0].OuterXml;
            }
        }

        /// <summary>
        /// The header reads headerData from the full session XML rather than the per-ear XML, so
        /// both ears share the same header data. Only the side differs between them.
        /// </summary>
        private void grpHeaderCommon_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.RecordsetPattern = "//ns:headerData";
            xmlDataSource.LoadXML(this._xmlSourceString);

            // A new ReportHeader is built on each pass with the current side, so the shared header
            // data is labelled per side.
            this.subrptHeader.Report = new ReportHeader(this._currentSide, Report.FittingReport, _reportHeaderLogo);
            this.subrptHeader.Report.DataSource = xmlDataSource;
        }

        /// <summary>
        /// Sub-reports here are bound to the current ear's cached XML, not to the whole session
        /// document.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.RecordsetPattern = "/*";
            xmlDataSource.LoadXML(this._outerXmlString);

            // Opal is tested before TopazTwo, so an instrument flagged as both takes the Opal
            // layout. Both use the TopazTwo class and differ only in the boolean argument.
            if ((this._currentSide == Side.Right && this._isRightOpal) || (this._currentSide == Side.Left && this._isLeftOpal))
            {
                this.subIndicatorsConfigurationAudiogram.Report = new TopazTwo.IndicatorsConfigurationAudiogram(this._currentSide, true);
                this.subIndicatorsConfigurationAudiogram.Report.DataSource = xmlDataSource;
            }
            else if ((this._currentSide == Side.Right && this._isRightTopazTwo) || (this._currentSide == Side.Left && this._isLeftTopazTwo))
            {
                this.subIndicatorsConfigurationAudiogram.Report = new TopazTwo.IndicatorsConfigurationAudiogram(this._currentSide, false);
                this.subIndicatorsConfigurationAudiogram.Report.DataSource = xmlDataSource;
            }
            else
            {
                // The fallback covers TopazOne and instruments with no model flag alike. It uses
                // the IndicatorsConfigurationAudiogram class of this namespace rather than the
                // TopazTwo one.
                this.subIndicatorsConfigurationAudiogram.Report = new IndicatorsConfigurationAudiogram(this._currentSide);
                this.subIndicatorsConfigurationAudiogram.Report.DataSource = xmlDataSource;
            }
        }

        private void groupFooterFeatures_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.LoadXML(this._outerXmlString);
            // The pattern is applied to the cached fragment, so only featuresInfo under the
            // current side's instrument is found.
            xmlDataSource.RecordsetPattern = "//ns:featuresInfo";

            // Only Opal and TopazTwo instruments have a features section. For all others, the
            // features sub-report and its spacer header are hidden.
            if ((this._currentSide == Side.Right && (this._isRightOpal || this._isRightTopazTwo))
                || (this._currentSide == Side.Left && (this._isLeftOpal || this._isLeftTopazTwo)))
            {
                this.FeaturesSubReport.Visible = true;
                this.groupHeaderSpace1.Visible = true;
                // FeaturesShape receives its data through MemoryDataSource rather than DataSource,
                // and gets the side and checkmark image through its constructor.
                FeaturesShape receiver = new FeaturesShape(this._currentSide, _checkmark);
                receiver.MemoryDataSource = xmlDataSource;
                this.FeaturesSubReport.Report = receiver;
            }
            else
            {
                // Report is not cleared here. A sub-report assigned for an earlier side stays
                // attached but is not rendered while the control is invisible.
                this.FeaturesSubReport.Visible = false;
                this.groupHeaderSpace1.Visible = false;
            }
        }

        private void groupFooterMemories_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.LoadXML(this._outerXmlString);
            // Each memoryInfo under memoriesInfo in the current fragment becomes one record of the
            // memory sub-report.
            xmlDataSource.RecordsetPattern = "//ns:memoriesInfo//ns:memoryInfo";

            // Same model test as the features footer. Opal and TopazTwo share the TopazTwo
            // MemoryShape, which takes its data through MemoryDataSource.
            if ((this._currentSide == Side.Right && (this._isRightOpal || this._isRightTopazTwo))
                || (this._currentSide == Side.Left && (this._isLeftOpal || this._isLeftTopazTwo)))
            {
                TopazTwo.MemoryShape receiver = new TopazTwo.MemoryShape(this._currentSide);
                receiver.MemoryDataSource = xmlDataSource;
                this.MemorySubReport.Report = receiver;
            }
            else
            {
                // Older instruments need the numeric family attribute of the current haInstrument
                // to choose the memory layout.
                XMLDataSource xmlDataSourceInstruments = new XMLDataSource();
                // A second source over the same fragment is used only to read attributes of the
                // haInstrument element. The memoryInfo source above stays bound to the sub-report.
                xmlDataSourceInstruments.LoadXML(this._outerXmlString);
                xmlDataSourceInstruments.RecordsetPattern = "//ns:haInstrument";

                // isEmpty marks a missing node, a missing attribute or a failed parse. Examples:
                // family="12" gives 12, "1,200" gives 1200 because NumberStyles.Any allows
                // thousands separators, and "" gives 0.
                bool isEmpty = false;
                int family = 0;
                try
                {
                    // The family is parsed with the invariant culture so the result does not
                    // depend on the machine locale. A missing or unparsable attribute yields
                    // family 0.
                    isEmpty = !int.TryParse(xmlDataSourceInstruments.NodeList[0].SelectSingleNode("@family")
                        .Value, NumberStyles.Any, CultureInfo.InvariantCulture, out family);
                }
                catch (XPathException)
                {
                    isEmpty = true;
                }
                catch (System.NullReferenceException)
                {
                    isEmpty = true;
                }
                finally
                {
                    if (isEmpty) { family = 0; }
                }

                // TopazOne gets its own memory layout. Any other instrument that is neither Opal
                // nor TopazTwo falls through to the generic FittingMemorySubReport.
                if ((this._currentSide == Side.Right && this._isRightTopazOne) || (this._currentSide == Side.Left  && this._isLeftTopazOne))
                {
                    // The parsed family goes to the memory sub-report constructor. Both layouts
                    // receive the memoryInfo source as their DataSource.
                    this.MemorySubReport.Report = new TopazOneFittingMemorySubReport(this._currentSide, family);
                    this.MemorySubReport.Report.DataSource = xmlDataSource;
                }
                else
                {
                    this.MemorySubReport.Report = new FittingMemorySubReport(this._currentSide, family);
                    this.MemorySubReport.Report.DataSource = xmlDataSource;
                }
            }
        }

        private void groupHeaderFitting_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            // Uses the cached fragment, so at most the current side's single haInstrument node is
            // found.
            xmlDataSource.RecordsetPattern = "//ns:haInstrument";
            xmlDataSource.LoadXML(this._outerXmlString);

            // The fitting header is shown only when the cached XML contains an haInstrument.
            // Visibility is reset on every pass because the same section object serves both ears.
            if (xmlDataSource.NodeList.Count > 0)
            {
                this.groupHeaderFitting.Visible = true;
                this.subReportHeaderData.Visible = true;
                // A new FittingReportHeader is created per pass for the current side and bound to
                // that one instrument record.
                this.subReportHeaderData.Report = new FittingReportHeader(this._currentSide);
                this.subReportHeaderData.Report.DataSource = xmlDataSource;
            }
            else
            {
                this.subReportHeaderData.Visible = false;
                this.groupHeaderFitting.Visible = false;
            }
        }

        private void groupFooterRECD_Format(object sender, EventArgs e)
        {
            XMLDataSource xmlDataSource = new XMLDataSource();
            // The pattern is applied to the cached fragment, so only RECD data under the current
            // side's instrument counts.
            xmlDataSource.RecordsetPattern = "//ns:recdInfo";
            xmlDataSource.LoadXML(this._outerXmlString);
            // A recdInfo element without child nodes counts as absent and hides the whole footer.
            if (xmlDataSource.NodeList.Count > 0 && xmlDataSource.NodeList.Item(0).HasChildNodes)
            {
                if ((this._currentSide == Side.Right && this._isRightTopazTwo) || (this._currentSide == Side.Left && this._isLeftTopazTwo))
                {
                    // For TopazTwo the rounded frame takes the side's colour from ServiceUtils.
                    // The placeholder label text "RECD" is replaced with the translated title.
                    this.shapeRECD.LineColor = ServiceUtils.GetInstrumentColorByID(this._currentSide);
                    this.lblRECD.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TargetedResultDetails);
                    this.groupFooterRECD.Visible = true;
                    // Only this branch uses the TopazTwo RECD sub-report, and it keeps the layout
                    // set in InitializeComponent inside the frame.
                    this.subReportRECD.Report = new TopazTwo.RECD();
                    this.subReportRECD.Report.DataSource = xmlDataSource;
                }
                else
                {
                    // Without the rounded frame and title, the generic RECD sub-report is moved to
                    // the section origin and widened to the full 7.5 inch print width, instead of
                    // sitting at 0.05/0.25 inside the frame.
                    this.shapeRECD.Visible = false;
                    this.lblRECD.Visible = false;
                    this.groupFooterRECD.Visible = true;
                    this.subReportRECD.Location = new PointF(0, 0);
                    this.subReportRECD.Width = 7.5F;
                    this.subReportRECD.Report = new RECDSubreport(this._currentSide);
                    this.subReportRECD.Report.DataSource = xmlDataSource;
                }
            }
            else
            {
                this.groupFooterRECD.Visible = false;
            }
        }

        /// <summary>
        /// Flags and the instrument count must be filled in before the first Format event, because
        /// every section handler branches on them. Those handlers are attached only here, which
        /// keeps them from running against an empty instrument list.
        /// </summary>
        private void FittingReport_ReportStart(object sender, EventArgs e)
        {
            // Both values are reset at the start, so a second run of the same instance counts the
            // sides again and begins with the first group as element 1.
            this._instrumentsCount = 0;
            this._currentElement = 1;
            // check if there is right and/or left instruments
            XMLDataSource xmlDataSource = new XMLDataSource();
            xmlDataSource.LoadXML(this._xmlSourceString);
            // The Right query runs before the Left one, but only the count, not this order,
            // decides which side each group renders.
            xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument[@haInstrumentID=\"Right\"]";
            if (xmlDataSource.NodeList.Count > 0)
            {
                this._containsRight = true;
                // The count ends at 0, 1 or 2, and groupHeaderCounter_Format only handles the
                // values 1 and 2.
                this._instrumentsCount++;
                // Each call reads the first matching Right node. The three flags are computed
                // independently, and none of them excludes another.
                this._isRightTopazOne = this.IsInstrument(xmlDataSource, "TopazOne");
                this._isRightTopazTwo = this.IsInstrument(xmlDataSource, "TopazTwo");
                this._isRightOpal = this.IsInstrument(xmlDataSource, "Opal");
            }
            // A separate source is loaded from the same XML for the Left query. The Right results
            // above are already stored in fields.
            xmlDataSource = new XMLDataSource();
            xmlDataSource.LoadXML(this._xmlSourceString);
            xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument[@haInstrumentID=\"Left\"]";
            if (xmlDataSource.NodeList.Count > 0)
            {
                this._containsLeft = true;
                this._instrumentsCount++;
                this._isLeftTopazOne = this.IsInstrument(xmlDataSource, "TopazOne");
                this._isLeftTopazTwo = this.IsInstrument(xmlDataSource, "TopazTwo");
                this._isLeftOpal = this.IsInstrument(xmlDataSource, "Opal");
            }

            // only manage format handlers if there is at least one instrument
            if (this._instrumentsCount > 0)
            {
                xmlDataSource = new XMLDataSource();
                xmlDataSource.LoadXML(this._xmlSourceString);
                xmlDataSource.RecordsetPattern = "//ns:fittingInfo//ns:haInstruments//ns:haInstrument";
                // The master data source holds every haInstrument node. Grouping on
                // @haInstrumentID then produces one page group per ear.
                this.DataSource = xmlDataSource;
                this.ManageHandlers(true);
            }
        }

        private void groupFooterCounter_Format(object sender, EventArgs e)
        {
            // This footer prints once at the end of each side group. After the Right group the
            // value is 2, so the next header picks Left. After a second group it reaches 3, which
            // no header reads.
            this._currentElement++;
        }

        /// <summary>
        /// Detaches exactly what ManageHandlers(true) attached. IncludePage2 is fixed at
        /// construction, so the graphs handler is added and removed symmetrically.
        /// </summary>
        private void FittingReport_ReportEnd(object sender, EventArgs e)
        {
            this.ManageHandlers(false);
        }

        /// <summary>
        /// Forces the graphs onto their own page after each ear's settings. The footer starts out
        /// invisible in the designer, so it is switched on here.
        /// </summary>
        private void groupFooterGraphs_Format(object sender, EventArgs e)
        {
            // These values are set again on every pass. Because both sides get the same values,
            // each side's graphs start on a fresh page.
            this.groupFooterGraphs.NewPage = NewPage.Before;
            this.groupFooterGraphs.Visible = true;

            XMLDataSource xmlDS = new XMLDataSource();
            xmlDS.LoadXML(this._outerXmlString);
            xmlDS.RecordsetPattern = "//ns:memoriesInfo//ns:memoryInfo";

            // The adapters come from the current side's image array, and the sub-report is bound
            // to the memoryInfo records of the current fragment.
            this.subReportGraphs.Report = new MemoryGraphsSubReport(this.GetCurrentGraphAdapters());
            this.subReportGraphs.Report.DataSource = xmlDS;
            // The legend is looked up by the current side. Both graph constructors always put a
            // Right key and a Left key into _graphLegends, possibly with null images.
            this.subReportLegend.Report = new LegendSubReport(this._currentSide, this._graphLegends[this._currentSide]);
        }

        /// <summary>
        /// Returns an empty list when the current side has no instrument. Otherwise each array
        /// position becomes the memory index, so graphs must be ordered by memory: element 0 is
        /// memory index 0.
        /// </summary>
        private IList<GraphAdapter> GetCurrentGraphAdapters()
        {
            // Example: three right images give adapters (Right, 0), (Right, 1) and (Right, 2),
            // each with a null Legend. A null image still produces an adapter, whose Graph is
            // null.
            List<GraphAdapter> adapters = new List<GraphAdapter>();
            if (this._containsRight && this._currentSide == Side.Right)
            {
                for (int i = 0; i < this._rightGraphs.Length; i++)
                {
                    adapters.Add(new GraphAdapter(Side.Right, i, this._rightGraphs[i]));
                }
            }
            else if (this._containsLeft && this._currentSide == Side.Left)
            {
                for (int i = 0; i < this._leftGraphs.Length; i++)
                {
                    adapters.Add(new GraphAdapter(Side.Left, i, this._leftGraphs[i]));
                }
            }

            return adapters;
        }

        /// <summary>
        /// Builds every section and control and fixes the section order in Sections. Sizes are in
        /// inches: the 7.5 print width equals the 8.5 paper width minus the two 0.5 margins. Most
        /// sub-report controls are given that full width. ReportStart and ReportEnd are subscribed
        /// here, while the Format handlers are attached at run time by ManageHandlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupHeaderCounter = new GroupHeader();
            this.groupFooterCounter = new GroupFooter();
            this.groupHeaderCommon = new GroupHeader();
            this.subrptHeader = new SubReport();
            this.groupFooterCommon = new GroupFooter();
            this.groupHeaderSpace = new GroupHeader();
            this.groupHeaderSpace1 = new GroupHeader();
            this.groupFooterFeatures = new GroupFooter();
            this.groupFooterMemories = new GroupFooter();
            this.FeaturesSubReport = new SubReport();
            this.MemorySubReport = new SubReport();
            this.groupHeaderFitting = new GroupHeader();
            this.subReportHeaderData = new SubReport();
            this.groupFooterFitting = new GroupFooter();
            this.groupHeaderRECD = new GroupHeader();
            this.groupFooterRECD = new GroupFooter();
            this.shapeRECD = new Shape();
            this.lblRECD = new Label();
            this.subReportRECD = new SubReport();
            this.groupHeaderGraphs = new GroupHeader();
            this.groupFooterGraphs = new GroupFooter();
            this.subReportGraphs = new SubReport();
            this.subReportLegend = new SubReport();
            this.subIndicatorsConfigurationAudiogram = new SubReport();
            ((ISupportInitialize)(this.lblRECD)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanShrink = true;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new ARControl[] { this.subIndicatorsConfigurationAudiogram });
            this.detail.Height = 0.25F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@haInstrumentID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.KeepTogether = true;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            this.groupHeaderCounter.NewPage = NewPage.Before;
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            this.groupFooterCounter.PrintAtBottom = true;
            // 
            // groupHeaderCommon
            // 
            this.groupHeaderCommon.Controls.AddRange(new ARControl[] { this.subrptHeader });
            this.groupHeaderCommon.Height = 0.7F;
            this.groupHeaderCommon.Name = "groupHeaderCommon";
            this.groupHeaderCommon.RepeatStyle = RepeatStyle.OnPageIncludeNoDetail;
            this.groupHeaderCommon.UnderlayNext = true;
            // 
            // subrptHeader
            // 
            this.subrptHeader.Border.BottomColor = Color.Black;
            this.subrptHeader.Border.BottomStyle = BorderLineStyle.None;
            this.subrptHeader.Border.LeftColor = Color.Black;
            this.subrptHeader.Border.LeftStyle = BorderLineStyle.None;
            this.subrptHeader.Border.RightColor = Color.Black;
            this.subrptHeader.Border.RightStyle = BorderLineStyle.None;
            this.subrptHeader.Border.TopColor = Color.Black;
            this.subrptHeader.Border.TopStyle = BorderLineStyle.None;
            this.subrptHeader.CanGrow = false;
            this.subrptHeader.CanShrink = false;
            this.subrptHeader.CloseBorder = false;
            this.subrptHeader.Height = 0.7F;
            this.subrptHeader.Left = 0F;
            this.subrptHeader.Name = "subrptHeader";
            this.subrptHeader.Report = null;
            this.subrptHeader.Top = 0F;
            this.subrptHeader.Width = 7.5F;
            // 
            // groupFooterCommon
            // 
            this.groupFooterCommon.Height = 0F;
            this.groupFooterCommon.Name = "groupFooterCommon";
            // 
            // groupHeaderSpace
            // 
            this.groupHeaderSpace.Height = 0.01F;
            this.groupHeaderSpace.Name = "groupHeaderSpace";
            // 
            // groupHeaderSpace1
            // 
            this.groupHeaderSpace1.Height = 0.01F;
            this.groupHeaderSpace1.Name = "groupHeaderSpace1";
            // 
            // groupFooterFeatures
            // 
            this.groupFooterFeatures.CanShrink = true;
            this.groupFooterFeatures.Controls.AddRange(new ARControl[] { this.FeaturesSubReport });
            this.groupFooterFeatures.Height = 0.25F;
            this.groupFooterFeatures.KeepTogether = true;
            this.groupFooterFeatures.Name = "groupFooterFeatures";
            // 
            // FeaturesSubReport
            // 
            this.FeaturesSubReport.Border.BottomColor = Color.Black;
            this.FeaturesSubReport.Border.BottomStyle = BorderLineStyle.None;
            this.FeaturesSubReport.Border.LeftColor = Color.Black;
            this.FeaturesSubReport.Border.LeftStyle = BorderLineStyle.None;
            this.FeaturesSubReport.Border.RightColor = Color.Black;
            this.FeaturesSubReport.Border.RightStyle = BorderLineStyle.None;
            this.FeaturesSubReport.Border.TopColor = Color.Black;
            this.FeaturesSubReport.Border.TopStyle = BorderLineStyle.None;
            this.FeaturesSubReport.CloseBorder = false;
            this.FeaturesSubReport.Height = 0.25F;
            this.FeaturesSubReport.Left = 0F;
            this.FeaturesSubReport.Name = "FeaturesSubReport";
            this.FeaturesSubReport.Report = null;
            this.FeaturesSubReport.Top = 0F;
            this.FeaturesSubReport.Width = 7.5F;
            // 
            // groupFooterMemories
            // 
            this.groupFooterMemories.CanShrink = true;
            this.groupFooterMemories.Controls.AddRange(new ARControl[] { this.MemorySubReport });
            this.groupFooterMemories.Height = 0.25F;
            this.groupFooterMemories.KeepTogether = true;
            this.groupFooterMemories.Name = "groupFooterMemories";
            // 
            // MemorySubReport
            // 
            this.MemorySubReport.Border.BottomColor = Color.Black;
            this.MemorySubReport.Border.BottomStyle = BorderLineStyle.None;
            this.MemorySubReport.Border.LeftColor = Color.Black;
            this.MemorySubReport.Border.LeftStyle = BorderLineStyle.None;
            this.MemorySubReport.Border.RightColor = Color.Black;
            this.MemorySubReport.Border.RightStyle = BorderLineStyle.None;
            this.MemorySubReport.Border.TopColor = Color.Black;
            this.MemorySubReport.Border.TopStyle = BorderLineStyle.None;
            this.MemorySubReport.CloseBorder = false;
            this.MemorySubReport.Height = 0.25F;
            this.MemorySubReport.Left = 0F;
            this.MemorySubReport.Name = "MemorySubReport";
            this.MemorySubReport.Report = null;
            this.MemorySubReport.Top = 0F;
            this.MemorySubReport.Width = 7.5F;
            // 
            // groupHeaderFitting
            // 
            this.groupHeaderFitting.Controls.AddRange(new ARControl[] { this.subReportHeaderData });
            this.groupHeaderFitting.Height = 0.7F;
            this.groupHeaderFitting.Name = "groupHeaderFitting";
            this.groupHeaderFitting.RepeatStyle = RepeatStyle.OnPageIncludeNoDetail;
            // 
            // subReportHeaderData
            // 
            this.subReportHeaderData.Border.BottomColor = Color.Black;
            this.subReportHeaderData.Border.BottomStyle = BorderLineStyle.None;
            this.subReportHeaderData.Border.LeftColor = Color.Black;
            this.subReportHeaderData.Border.LeftStyle = BorderLineStyle.None;
            this.subReportHeaderData.Border.RightColor = Color.Black;
            this.subReportHeaderData.Border.RightStyle = BorderLineStyle.None;
            this.subReportHeaderData.Border.TopColor = Color.Black;
            this.subReportHeaderData.Border.TopStyle = BorderLineStyle.None;
            this.subReportHeaderData.CloseBorder = false;
            this.subReportHeaderData.Height = 0.7F;
            this.subReportHeaderData.Left = 0F;
            this.subReportHeaderData.Name = "subReportHeaderData";
            this.subReportHeaderData.Report = null;
            this.subReportHeaderData.ReportName = "subReportHeaderData";
            this.subReportHeaderData.Top = 0F;
            this.subReportHeaderData.Visible = false;
            this.subReportHeaderData.Width = 7.5F;
            // 
            // groupFooterFitting
            // 
            this.groupFooterFitting.Height = 0F;
            this.groupFooterFitting.Name = "groupFooterFitting";
            // 
            // groupHeaderRECD
            // 
            this.groupHeaderRECD.Height = 0F;
            this.groupHeaderRECD.Name = "groupHeaderRECD";
            this.groupHeaderRECD.Visible = false;
            // 
            // groupFooterRECD
            // 
            this.groupFooterRECD.Controls.AddRange(new ARControl[] { this.shapeRECD, this.lblRECD, this.subReportRECD });
            this.groupFooterRECD.Height = 0F;
            this.groupFooterRECD.KeepTogether = true;
            this.groupFooterRECD.Name = "groupFooterRECD";
            this.groupFooterRECD.Visible = false;
            // 
            // shapeRECD
            // 
            this.shapeRECD.BackColor = Color.WhiteSmoke;
            this.shapeRECD.Border.BottomColor = Color.Black;
            this.shapeRECD.Border.BottomStyle = BorderLineStyle.None;
            this.shapeRECD.Border.LeftColor = Color.Black;
            this.shapeRECD.Border.LeftStyle = BorderLineStyle.None;
            this.shapeRECD.Border.RightColor = Color.Black;
            this.shapeRECD.Border.RightStyle = BorderLineStyle.None;
            this.shapeRECD.Border.TopColor = Color.Black;
            this.shapeRECD.Border.TopStyle = BorderLineStyle.None;
            this.shapeRECD.Height = 0.58F;
            this.shapeRECD.Left = 0F;
            this.shapeRECD.LineWeight = 3F;
            this.shapeRECD.Name = "shapeRECD";
            this.shapeRECD.RoundingRadius = 25F;
            this.shapeRECD.Style = ShapeType.RoundRect;
            this.shapeRECD.Top = 0F;
            this.shapeRECD.Width = 7.5F;
            // 
            // lblRECD
            // 
            this.lblRECD.Border.BottomColor = Color.Black;
            this.lblRECD.Border.BottomStyle = BorderLineStyle.None;
            this.lblRECD.Border.LeftColor = Color.Black;
            this.lblRECD.Border.LeftStyle = BorderLineStyle.None;
            this.lblRECD.Border.RightColor = Color.Black;
            this.lblRECD.Border.RightStyle = BorderLineStyle.None;
            this.lblRECD.Border.TopColor = Color.Black;
            this.lblRECD.Border.TopStyle = BorderLineStyle.None;
            this.lblRECD.Height = 0.18F;
            this.lblRECD.HyperLink = null;
            this.lblRECD.Left = 0.1F;
            this.lblRECD.Name = "lblRECD";
            this.lblRECD.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
            this.lblRECD.Text = "RECD";
            this.lblRECD.Top = 0.05F;
            this.lblRECD.Width = 2F;
            // 
            // subReportRECD
            // 
            this.subReportRECD.Border.BottomColor = Color.Black;
            this.subReportRECD.Border.BottomStyle = BorderLineStyle.None;
            this.subReportRECD.Border.LeftColor = Color.Black;
            this.subReportRECD.Border.LeftStyle = BorderLineStyle.None;
            this.subReportRECD.Border.RightColor = Color.Black;
            this.subReportRECD.Border.RightStyle = BorderLineStyle.None;
            this.subReportRECD.Border.TopColor = Color.Black;
            this.subReportRECD.Border.TopStyle = BorderLineStyle.None;
            this.subReportRECD.CloseBorder = false;
            this.subReportRECD.Height = 0.33F;
            this.subReportRECD.Left = 0.05F;
            this.subReportRECD.Name = "subReportRECD";
            this.subReportRECD.Report = null;
            this.subReportRECD.ReportName = "subReportRECD";
            this.subReportRECD.Top = 0.25F;
            this.subReportRECD.Width = 7.4F;
            // 
            // groupHeaderGraphs
            // 
            this.groupHeaderGraphs.Height = 0F;
            this.groupHeaderGraphs.Name = "groupHeaderGraphs";
            this.groupHeaderGraphs.Visible = false;
            // 
            // groupFooterGraphs
            // 
            this.groupFooterGraphs.CanShrink = true;
            this.groupFooterGraphs.Controls.AddRange(new ARControl[] { this.subReportGraphs, this.subReportLegend });
            this.groupFooterGraphs.Height = 0F;
            this.groupFooterGraphs.KeepTogether = true;
            this.groupFooterGraphs.Name = "groupFooterGraphs";
            this.groupFooterGraphs.Visible = false;
            // 
            // subReportGraphs
            // 
            this.subReportGraphs.Border.BottomColor = Color.Black;
            this.subReportGraphs.Border.BottomStyle = BorderLineStyle.None;
            this.subReportGraphs.Border.LeftColor = Color.Black;
            this.subReportGraphs.Border.LeftStyle = BorderLineStyle.None;
            this.subReportGraphs.Border.RightColor = Color.Black;
            this.subReportGraphs.Border.RightStyle = BorderLineStyle.None;
            this.subReportGraphs.Border.TopColor = Color.Black;
            this.subReportGraphs.Border.TopStyle = BorderLineStyle.None;
            this.subReportGraphs.CloseBorder = false;
            this.subReportGraphs.Height = 0.25F;
            this.subReportGraphs.Left = 0F;
            this.subReportGraphs.Name = "subReportGraphs";
            this.subReportGraphs.Report = null;
            this.subReportGraphs.ReportName = "subReport1";
            this.subReportGraphs.Top = 0F;
            this.subReportGraphs.Width = 7.5F;
            // 
            // subReportLegend
            // 
            this.subReportLegend.Border.BottomColor = Color.Black;
            this.subReportLegend.Border.BottomStyle = BorderLineStyle.None;
            this.subReportLegend.Border.LeftColor = Color.Black;
            this.subReportLegend.Border.LeftStyle = BorderLineStyle.None;
            this.subReportLegend.Border.RightColor = Color.Black;
            this.subReportLegend.Border.RightStyle = BorderLineStyle.None;
            this.subReportLegend.Border.TopColor = Color.Black;
            this.subReportLegend.Border.TopStyle = BorderLineStyle.None;
            this.subReportLegend.CloseBorder = false;
            this.subReportLegend.Height = 2F;
            this.subReportLegend.Left = 0F;
            this.subReportLegend.Name = "subReportLegend";
            this.subReportLegend.Report = null;
            this.subReportLegend.ReportName = "subReportLegend";
            this.subReportLegend.Top = 0.25F;
            this.subReportLegend.Width = 7.5F;
            // 
            // subIndicatorsConfigurationAudiogram
            // 
            this.subIndicatorsConfigurationAudiogram.Border.BottomColor = Color.Black;
            this.subIndicatorsConfigurationAudiogram.Border.BottomStyle = BorderLineStyle.None;
            this.subIndicatorsConfigurationAudiogram.Border.LeftColor = Color.Black;
            this.subIndicatorsConfigurationAudiogram.Border.LeftStyle = BorderLineStyle.None;
            this.subIndicatorsConfigurationAudiogram.Border.RightColor = Color.Black;
            this.subIndicatorsConfigurationAudiogram.Border.RightStyle = BorderLineStyle.None;
            this.subIndicatorsConfigurationAudiogram.Border.TopColor = Color.Black;
            this.subIndicatorsConfigurationAudiogram.Border.TopStyle = BorderLineStyle.None;
            this.subIndicatorsConfigurationAudiogram.CloseBorder = false;
            this.subIndicatorsConfigurationAudiogram.Height = 0.25F;
            this.subIndicatorsConfigurationAudiogram.Left = 0F;
            this.subIndicatorsConfigurationAudiogram.Name = "subIndicatorsConfigurationAudiogram";
            this.subIndicatorsConfigurationAudiogram.Report = null;
            this.subIndicatorsConfigurationAudiogram.ReportName = "IndicatorsConfigurationAudiogram";
            this.subIndicatorsConfigurationAudiogram.Top = 0F;
            this.subIndicatorsConfigurationAudiogram.Width = 7.5F;
            // 
            // FittingReport
            // 
            this.MasterReport = false;
            this.PageSettings.Margins.Bottom = 0.2F;
            this.PageSettings.Margins.Left = 0.5F;
            this.PageSettings.Margins.Right = 0.5F;
            this.PageSettings.Margins.Top = 0.2F;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.groupHeaderCommon);
            this.Sections.Add(this.groupHeaderFitting);
            this.Sections.Add(this.groupHeaderGraphs);
            this.Sections.Add(this.groupHeaderSpace);
            this.Sections.Add(this.groupHeaderSpace1);
            this.Sections.Add(this.groupHeaderRECD);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterRECD);
            this.Sections.Add(this.groupFooterFeatures);
            this.Sections.Add(this.groupFooterMemories);
            this.Sections.Add(this.groupFooterGraphs);
            this.Sections.Add(this.groupFooterFitting);
            this.Sections.Add(this.groupFooterCommon);
            this.Sections.Add(this.groupFooterCounter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportEnd += new EventHandler(this.FittingReport_ReportEnd);
            this.ReportStart += new EventHandler(this.FittingReport_ReportStart);
            ((ISupportInitialize)(this.lblRECD)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
        }

        /// <summary>
        /// Pairs a side with its legend image. Both fields are read-only once constructed.
        /// </summary>
        internal class GraphLegendAdapter
        {
            public readonly Side Side;
            public readonly Image Legend;

            /// <summary>
            /// The private parameterless constructor means code outside the class must always
            /// supply both the side and the legend.
            /// </summary>
            private GraphLegendAdapter() { }
            public GraphLegendAdapter(Side side, Image legend)
            {
                this.Side = side;
                this.Legend = legend;
            }
        }

        /// <summary>
        /// One memory graph per instance. The three-argument constructor leaves Legend null, so
        /// consumers must tolerate a missing legend.
        /// </summary>
        internal class GraphAdapter
        {
            public readonly Side Side;
            public readonly int MemoryIndex;
            public readonly Image Graph;
            public readonly Image Legend;
            /// <summary>
            /// Used by GetCurrentGraphAdapters, which passes the array position as the memory
            /// index.
            /// </summary>
            public GraphAdapter(Side side, int memoryIndex, Image graph) : this(side, memoryIndex, graph, null) { }
            public GraphAdapter(Side side, int memoryIndex, Image graph, Image legend)
            {
                this.Side = side;
                this.MemoryIndex = memoryIndex;
                this.Graph = graph;
                this.Legend = legend;
            }

            /// <summary>
            /// The private constructor means code outside the class cannot create an adapter
            /// without a side, index and graph.
            /// </summary>
            private GraphAdapter() { }
        }
    }
}
