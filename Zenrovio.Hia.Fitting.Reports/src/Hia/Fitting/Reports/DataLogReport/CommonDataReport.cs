/*
 * Lays out one instrument side's data-log summary as an ActiveReports page. The detail section
 * binds battery-life and average-usage labels straight to XML attributes and holds four
 * sub-reports. The group footer holds two full-width optional sub-reports. ReportStart stores the
 * outer XML of the data source's current node in m_outerXml, checks which footer sub-reports have
 * matching nodes, and sets footer visibility and height to match. The detail and footer Format
 * handlers then query that stored fragment with new XMLDataSource objects and pass the matches to
 * newly built sub-reports, all sharing the side, colour and product type from the constructor.
 */
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;

    /// <summary>
    /// Callers must use the two-argument constructor; the parameterless one only builds controls
    /// and leaves the side, product type and colour at their type defaults.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true)]
    internal class CommonDataReport : AutoSizingActiveReport, ILocalize
    {
        private string _hours = string.Empty;
        /// <summary>
        /// Set once in the constructor and compared with the default-ear colour in detail_Format;
        /// also passed to the average-input and volume-control sub-reports.
        /// </summary>
        private System.Drawing.Color _haInstrumentColor;
        private Side m_instrumentID;
        /// <summary>
        /// Every XMLDataSource built in the Format handlers loads this string instead of the
        /// report's own data source, so all sub-reports see the same single node.
        /// </summary>
        private string m_outerXml = string.Empty;
        /// <summary>
        /// Set in ReportStart and read in groupFooter_Format, so the footer only builds a
        /// sub-report that ReportStart found nodes for and made visible.
        /// </summary>
        private bool m_canDisplayDirectionalityData;
        private bool m_canDisplaySelfDiagData;
        /// <summary>
        /// Not assigned in InitializeComponent; Dispose checks it for null before disposing it.
        /// </summary>
        private System.ComponentModel.Container components;

        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.SubReport subReportDirectionalUsage;
        private DataDynamics.ActiveReports.Shape shapeBatteriesHeader;
        private DataDynamics.ActiveReports.Shape shapeBatteryLifeHeader;
        private DataDynamics.ActiveReports.Shape shapeLast4Batteries;
        private DataDynamics.ActiveReports.Shape shapeFullDataLog;
        private DataDynamics.ActiveReports.SubReport subReportAverageInput;
        private DataDynamics.ActiveReports.SubReport subReportTimeInMemory;
        private DataDynamics.ActiveReports.SubReport subReportVolumeCS;
        private DataDynamics.ActiveReports.SubReport subReportAdaptiveFeatures;
        private DataDynamics.ActiveReports.Label lblBatteryLife;
        private DataDynamics.ActiveReports.Label lblLast4Batteries;
        private DataDynamics.ActiveReports.Label lblFullDataLog;
        private DataDynamics.ActiveReports.Label lblFullDataLogValue;
        private DataDynamics.ActiveReports.Label lblLast4BatteriesValue;
        private DataDynamics.ActiveReports.Shape shapeAvgUsageHeader;
        private DataDynamics.ActiveReports.Label lblAverageUsage;
        private DataDynamics.ActiveReports.Shape shapeAvgUsageDetail;
        private DataDynamics.ActiveReports.Shape shapeAvgUsage;
        private DataDynamics.ActiveReports.Label lblPerDayValue;
        private DataDynamics.ActiveReports.Label lblPerDay;
        private DataDynamics.ActiveReports.SubReport subReportSelfDiag;

        #region Properties

        /// <summary>
        /// Passed to the time-in-memory, directional-usage and self-diagnostics sub-reports.
        /// </summary>
        private Side InstrumentID
        {
            get { return this.m_instrumentID; }
            set { this.m_instrumentID = value; }
        }

        /// <summary>
        /// Only read when the volume-control sub-report is built.
        /// </summary>
        private ProductType ProductTypeField { get; set; }
        #endregion

        #region Ctors

        /// <summary>
        /// Localize must run after InitializeComponent (via this()) because it writes to labels
        /// created there.
        /// </summary>
        internal CommonDataReport(Side instrumentID, ProductType productType)
            : this() 
        {
            this.Localize(this);
            this.InstrumentID = instrumentID;
            this.ProductTypeField = productType;
            // Colour is resolved once per report from the side and reused for every header shape
            // and sub-report.
            this._haInstrumentColor = ServiceUtils.GetInstrumentColorByID(instrumentID);
        }

        /// <summary>
        /// Only reached through this() from the public constructor; by itself it sets no side,
        /// product type or colour.
        /// </summary>
        private CommonDataReport()
        {
            //
            // Required for designer support
            //
            InitializeComponent();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets static label text from the translator; _hours is kept for later formatting and is
        /// not shown by any label here.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            // These overwrite the English designer text set in InitializeComponent; the target
            // argument is not read.
            this.lblBatteryLife.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticBatteryLifeText); 
            this.lblFullDataLog.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticFullDataLogText); 
            this.lblLast4Batteries.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticLast4BatteriesText); 
            this.lblAverageUsage.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticAverageUsageText); 
            this.lblPerDay.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticPerDayText); 
            this._hours = AudiologyTranslator.GetString(AudiologyStringKeys.StatisticHoursText); 
        }

        /// <summary>
        /// Each Format call builds fresh data sources and sub-reports from m_outerXml, so nothing
        /// carries over between records.
        /// </summary>
        private void detail_Format(object sender, System.EventArgs e)
        {
            // Recolour headers only when the instrument has a side-specific colour; the default
            // ear keeps the designer colours and text.
            if (this._haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                // Both header bars take the side colour, and the header labels turn white below so
                // their text sits on that colour; the two table shapes switch to the shared table
                // colour only in this branch.
                this.shapeBatteryLifeHeader.BackColor = this._haInstrumentColor;
                this.shapeAvgUsageHeader.BackColor = this._haInstrumentColor;

                this.shapeBatteriesHeader.BackColor = DataLogColors.DecorationColors.TableColor;
                this.shapeAvgUsage.BackColor = DataLogColors.DecorationColors.TableColor;

                this.lblBatteryLife.ForeColor = DataLogColors.TextColors.WhiteText;
                this.lblAverageUsage.ForeColor = DataLogColors.TextColors.WhiteText;
            }
             
            // The leading // in each pattern matches the named element at any depth inside the
            // stored fragment, not only as a direct child.
            XMLDataSource memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:memoryAverageInputData";
            memoryCommonDataSource.LoadXML(this.m_outerXml);

            // When no average-input node exists the sub-report is hidden rather than left empty,
            // so no blank frame is printed.
            if (memoryCommonDataSource.NodeList.Count > 0)
            {
                this.subReportAverageInput.Visible = true; 
                // This sub-report gets the side colour but no XML string, so it reads every
                // matching node through its data source.
                this.subReportAverageInput.Report = new AverageInputReport(_haInstrumentColor);
                this.subReportAverageInput.Report.DataSource = memoryCommonDataSource;
            }
            else
            {
                this.subReportAverageInput.Visible = false; 
            }

            memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:haInstrumentCommonData//ns:timeInMemoriesData";
            // Like the other queries, this one loads only the current record's fragment, so it
            // takes this record's timeInMemoriesData.
            memoryCommonDataSource.LoadXML(this.m_outerXml);

            // Time-in-memory has no else branch: with no data its Report stays null and the frame
            // stays visible.
            if (memoryCommonDataSource.NodeList.Count > 0)
            {
                // Only the first match is passed, as an XML string, and no DataSource is set, so
                // any further timeInMemoriesData nodes are not shown.
                this.subReportTimeInMemory.Report = new TimeInMemoryReport(memoryCommonDataSource.NodeList[0].OuterXml, this.InstrumentID);
            }

            memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:volumeControlSettingsData";
            memoryCommonDataSource.LoadXML(this.m_outerXml);

            if (memoryCommonDataSource.NodeList.Count > 0)
            {
                this.subReportVolumeCS.Visible = true;
                // Gets the first node's XML, the full data source and the product type, which no
                // other sub-report receives.
                this.subReportVolumeCS.Report = new VolumeControlSettingsReport(memoryCommonDataSource.NodeList[0].OuterXml, this._haInstrumentColor, this.ProductTypeField);
                this.subReportVolumeCS.Report.DataSource = memoryCommonDataSource;
            }
            else
            {
                this.subReportVolumeCS.Visible = false;
            }

            memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:featuresCommonData";
            memoryCommonDataSource.LoadXML(this.m_outerXml);

            // Adaptive features, like time-in-memory, is only filled when data exists and is never
            // hidden.
            if (memoryCommonDataSource.NodeList.Count > 0)
            {
                // Built from the first node's XML plus the data source; unlike the average-input
                // and volume sub-reports it gets no colour.
                this.subReportAdaptiveFeatures.Report = new AdaptiveFeatureUsagePie(memoryCommonDataSource.NodeList[0].OuterXml);
                this.subReportAdaptiveFeatures.Report.DataSource = memoryCommonDataSource;
            }
        }

        private void groupFooter_Format(object sender, System.EventArgs e)
        {
            // The patterns here must stay identical to the ones in ReportStart; otherwise a frame
            // made visible there could get a source with no matching nodes.
            XMLDataSource memoryCommonDataSource;
            // Flags were set in ReportStart from the same fragment, so these queries are known to
            // return at least one node.
            if (this.m_canDisplayDirectionalityData)
            {
                memoryCommonDataSource = new XMLDataSource();
                memoryCommonDataSource.RecordsetPattern = "//ns:directionalUsageData";
                memoryCommonDataSource.LoadXML(this.m_outerXml);
                // Gets only the side; all directionalUsageData nodes reach it through the data
                // source.
                this.subReportDirectionalUsage.Report = new DirectionalUsageReport(this.InstrumentID);
                this.subReportDirectionalUsage.Report.DataSource = memoryCommonDataSource;
            }

            if (this.m_canDisplaySelfDiagData)
            {

                memoryCommonDataSource = new XMLDataSource();
                memoryCommonDataSource.RecordsetPattern = "//ns:selfDiagData";
                memoryCommonDataSource.LoadXML(this.m_outerXml);
                // Same shape as the directional block: the side in the constructor, the rows
                // through the data source.
                this.subReportSelfDiag.Report = new SubReportSelfDiag(this.InstrumentID);
                this.subReportSelfDiag.Report.DataSource = memoryCommonDataSource;
            }
        }

        /// <summary>
        /// Decides once, before any section formats, which optional footer sub-reports exist and
        /// sizes the footer to fit them.
        /// </summary>
        private void CommonDataReport_ReportStart(object sender, System.EventArgs e)
        {
            // Cache only the current record's XML; every later sub-report query runs against this
            // fragment, not the whole document. Must run before anything reads m_outerXml, so both
            // Format handlers depend on ReportStart having fired first.
            this.m_outerXml = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList[((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).CurrentPosition].OuterXml;

            // Each flag comes from its own query on the stored fragment. Example: a fragment with
            // directionalUsageData but no selfDiagData makes the first flag true and the second
            // false, so the footer shows at height 1.25 with only the directional frame.
            XMLDataSource memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:directionalUsageData";
            memoryCommonDataSource.LoadXML(this.m_outerXml);
            this.m_canDisplayDirectionalityData = memoryCommonDataSource.NodeList.Count > 0;
            // Visibility of both footer sub-reports is fixed here for the whole run; neither
            // Format handler changes it.
            this.subReportDirectionalUsage.Visible = this.m_canDisplayDirectionalityData;


            memoryCommonDataSource = new XMLDataSource();
            memoryCommonDataSource.RecordsetPattern = "//ns:selfDiagData";
            memoryCommonDataSource.LoadXML(this.m_outerXml);
            this.m_canDisplaySelfDiagData = memoryCommonDataSource.NodeList.Count > 0;
            this.subReportSelfDiag.Visible = this.m_canDisplaySelfDiagData;

            // The footer only prints when at least one of its two sub-reports has data; it starts
            // hidden in the designer.
            this.groupFooter.Visible = this.m_canDisplayDirectionalityData || this.m_canDisplaySelfDiagData;

            // Footer height follows which sub-reports show: both gives 2.25 (1.25 directional plus
            // 1 self-diagnostics), directional alone 1.25, otherwise 1, matching the fixed
            // sub-report heights since the footer cannot grow.
            if (this.m_canDisplayDirectionalityData && this.m_canDisplaySelfDiagData)
            {
                this.groupFooter.Height = 2.25f;
            }
            else if (this.m_canDisplayDirectionalityData)
            {
                this.groupFooter.Height = 1.25f;
            }
            else
            {
                // Here directional data is absent, so self-diagnostics moves to the top of the
                // footer to avoid a 1.25 gap. If neither flag is set the footer is hidden anyway.
                this.subReportSelfDiag.Location = new System.Drawing.PointF(0f, 0f);
                // 1 matches the height of subReportSelfDiag in the designer, so the moved frame
                // fills the footer exactly.
                this.groupFooter.Height = 1f;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are only released on an explicit Dispose, not from a finalizer
            // path; base disposal runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ActiveReports Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Zenrovio.Hia.Fitting.Reports.DataLogReport.CommonDataReport));
            this.shapeAvgUsage = new DataDynamics.ActiveReports.Shape();
            this.lblPerDay = new DataDynamics.ActiveReports.Label();
            this.shapeBatteriesHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeBatteryLifeHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeLast4Batteries = new DataDynamics.ActiveReports.Shape();
            this.shapeFullDataLog = new DataDynamics.ActiveReports.Shape();
            this.subReportAverageInput = new DataDynamics.ActiveReports.SubReport();
            this.subReportTimeInMemory = new DataDynamics.ActiveReports.SubReport();
            this.subReportVolumeCS = new DataDynamics.ActiveReports.SubReport();
            this.subReportAdaptiveFeatures = new DataDynamics.ActiveReports.SubReport();
            this.lblBatteryLife = new DataDynamics.ActiveReports.Label();
            this.lblLast4Batteries = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLog = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLogValue = new DataDynamics.ActiveReports.Label();
            this.lblLast4BatteriesValue = new DataDynamics.ActiveReports.Label();
            this.shapeAvgUsageHeader = new DataDynamics.ActiveReports.Shape();
            this.lblAverageUsage = new DataDynamics.ActiveReports.Label();
            this.shapeAvgUsageDetail = new DataDynamics.ActiveReports.Shape();
            this.lblPerDayValue = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportDirectionalUsage = new DataDynamics.ActiveReports.SubReport();
            this.subReportSelfDiag = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).BeginInit();
            // 
            // detail
            // 
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeAvgUsage,
            this.lblPerDay,
            this.shapeBatteriesHeader,
            this.shapeBatteryLifeHeader,
            this.shapeLast4Batteries,
            this.shapeFullDataLog,
            this.subReportAverageInput,
            this.subReportTimeInMemory,
            this.subReportVolumeCS,
            this.subReportAdaptiveFeatures,
            this.lblBatteryLife,
            this.lblLast4Batteries,
            this.lblFullDataLog,
            this.lblFullDataLogValue,
            this.lblLast4BatteriesValue,
            this.shapeAvgUsageHeader,
            this.lblAverageUsage,
            this.shapeAvgUsageDetail,
            this.lblPerDayValue});
            this.detail.Height = 1.802083F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeAvgUsage
            // 
            this.shapeAvgUsage.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsage.Location = ((System.Drawing.PointF)(resources.GetObject("shapeAvgUsage.Location")));
            this.shapeAvgUsage.Name = "shapeAvgUsage";
            this.shapeAvgUsage.Size = new System.Drawing.SizeF(1.2F, 0.18F);
            // 
            // lblPerDay
            // 
            this.lblPerDay.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblPerDay.HyperLink = null;
            this.lblPerDay.Location = ((System.Drawing.PointF)(resources.GetObject("lblPerDay.Location")));
            this.lblPerDay.Name = "lblPerDay";
            this.lblPerDay.Size = new System.Drawing.SizeF(1.1F, 0.14F);
            this.lblPerDay.Text = "Per Day";
            this.lblPerDay.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // shapeBatteriesHeader
            // 
            this.shapeBatteriesHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteriesHeader.Location = ((System.Drawing.PointF)(resources.GetObject("shapeBatteriesHeader.Location")));
            this.shapeBatteriesHeader.Name = "shapeBatteriesHeader";
            this.shapeBatteriesHeader.Size = new System.Drawing.SizeF(1.45F, 0.36F);
            // 
            // shapeBatteryLifeHeader
            // 
            this.shapeBatteryLifeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteryLifeHeader.LineWeight = 2F;
            this.shapeBatteryLifeHeader.Location = ((System.Drawing.PointF)(resources.GetObject("shapeBatteryLifeHeader.Location")));
            this.shapeBatteryLifeHeader.Name = "shapeBatteryLifeHeader";
            this.shapeBatteryLifeHeader.Size = new System.Drawing.SizeF(3.7F, 0.18F);
            // 
            // shapeLast4Batteries
            // 
            this.shapeLast4Batteries.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeLast4Batteries.Location = ((System.Drawing.PointF)(resources.GetObject("shapeLast4Batteries.Location")));
            this.shapeLast4Batteries.Name = "shapeLast4Batteries";
            this.shapeLast4Batteries.Size = new System.Drawing.SizeF(3.7F, 0.18F);
            // 
            // shapeFullDataLog
            // 
            this.shapeFullDataLog.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeFullDataLog.Location = ((System.Drawing.PointF)(resources.GetObject("shapeFullDataLog.Location")));
            this.shapeFullDataLog.Name = "shapeFullDataLog";
            this.shapeFullDataLog.Size = new System.Drawing.SizeF(3.7F, 0.18F);
            // 
            // subReportAverageInput
            // 
            this.subReportAverageInput.CanGrow = false;
            this.subReportAverageInput.CanShrink = false;
            this.subReportAverageInput.CloseBorder = false;
            this.subReportAverageInput.Location = ((System.Drawing.PointF)(resources.GetObject("subReportAverageInput.Location")));
            this.subReportAverageInput.Name = "subReportAverageInput";
            this.subReportAverageInput.Report = null;
            this.subReportAverageInput.Size = new System.Drawing.SizeF(1.9375F, 1.1875F);
            // 
            // subReportTimeInMemory
            // 
            this.subReportTimeInMemory.CanGrow = false;
            this.subReportTimeInMemory.CanShrink = false;
            this.subReportTimeInMemory.CloseBorder = false;
            this.subReportTimeInMemory.Location = ((System.Drawing.PointF)(resources.GetObject("subReportTimeInMemory.Location")));
            this.subReportTimeInMemory.Name = "subReportTimeInMemory";
            this.subReportTimeInMemory.Report = null;
            this.subReportTimeInMemory.Size = new System.Drawing.SizeF(1.8F, 1.2F);
            // 
            // subReportVolumeCS
            // 
            this.subReportVolumeCS.CanGrow = false;
            this.subReportVolumeCS.CanShrink = false;
            this.subReportVolumeCS.CloseBorder = false;
            this.subReportVolumeCS.Location = ((System.Drawing.PointF)(resources.GetObject("subReportVolumeCS.Location")));
            this.subReportVolumeCS.Name = "subReportVolumeCS";
            this.subReportVolumeCS.Report = null;
            this.subReportVolumeCS.Size = new System.Drawing.SizeF(2F, 1.4375F);
            // 
            // subReportAdaptiveFeatures
            // 
            this.subReportAdaptiveFeatures.CanGrow = false;
            this.subReportAdaptiveFeatures.CanShrink = false;
            this.subReportAdaptiveFeatures.CloseBorder = false;
            this.subReportAdaptiveFeatures.Location = ((System.Drawing.PointF)(resources.GetObject("subReportAdaptiveFeatures.Location")));
            this.subReportAdaptiveFeatures.Name = "subReportAdaptiveFeatures";
            this.subReportAdaptiveFeatures.Report = null;
            this.subReportAdaptiveFeatures.Size = new System.Drawing.SizeF(1.5F, 1.4375F);
            // 
            // lblBatteryLife
            // 
            this.lblBatteryLife.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblBatteryLife.HyperLink = null;
            this.lblBatteryLife.Location = ((System.Drawing.PointF)(resources.GetObject("lblBatteryLife.Location")));
            this.lblBatteryLife.Name = "lblBatteryLife";
            this.lblBatteryLife.Size = new System.Drawing.SizeF(2F, 0.14F);
            this.lblBatteryLife.Text = "Battery Life";
            // 
            // lblLast4Batteries
            // 
            this.lblLast4Batteries.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblLast4Batteries.HyperLink = null;
            this.lblLast4Batteries.Location = ((System.Drawing.PointF)(resources.GetObject("lblLast4Batteries.Location")));
            this.lblLast4Batteries.Name = "lblLast4Batteries";
            this.lblLast4Batteries.Size = new System.Drawing.SizeF(1.35F, 0.14F);
            this.lblLast4Batteries.Text = "Last 4 Batteries";
            // 
            // lblFullDataLog
            // 
            this.lblFullDataLog.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFullDataLog.HyperLink = null;
            this.lblFullDataLog.Location = ((System.Drawing.PointF)(resources.GetObject("lblFullDataLog.Location")));
            this.lblFullDataLog.Name = "lblFullDataLog";
            this.lblFullDataLog.Size = new System.Drawing.SizeF(1.35F, 0.14F);
            this.lblFullDataLog.Text = "Full Data Log";
            // 
            // lblFullDataLogValue
            // 
            this.lblFullDataLogValue.DataField = "ns:batteryLifeData//@fullDataLogValue";
            this.lblFullDataLogValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFullDataLogValue.HyperLink = null;
            this.lblFullDataLogValue.Location = ((System.Drawing.PointF)(resources.GetObject("lblFullDataLogValue.Location")));
            this.lblFullDataLogValue.Name = "lblFullDataLogValue";
            this.lblFullDataLogValue.Size = new System.Drawing.SizeF(1.4F, 0.14F);
            this.lblFullDataLogValue.Text = "";
            this.lblFullDataLogValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // lblLast4BatteriesValue
            // 
            this.lblLast4BatteriesValue.DataField = "ns:batteryLifeData//@last4batteriesValue";
            this.lblLast4BatteriesValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblLast4BatteriesValue.HyperLink = null;
            this.lblLast4BatteriesValue.Location = ((System.Drawing.PointF)(resources.GetObject("lblLast4BatteriesValue.Location")));
            this.lblLast4BatteriesValue.Name = "lblLast4BatteriesValue";
            this.lblLast4BatteriesValue.Size = new System.Drawing.SizeF(1.4F, 0.14F);
            this.lblLast4BatteriesValue.Text = "";
            this.lblLast4BatteriesValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // shapeAvgUsageHeader
            // 
            this.shapeAvgUsageHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsageHeader.LineWeight = 2F;
            this.shapeAvgUsageHeader.Location = ((System.Drawing.PointF)(resources.GetObject("shapeAvgUsageHeader.Location")));
            this.shapeAvgUsageHeader.Name = "shapeAvgUsageHeader";
            this.shapeAvgUsageHeader.Size = new System.Drawing.SizeF(3.7F, 0.18F);
            // 
            // lblAverageUsage
            // 
            this.lblAverageUsage.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblAverageUsage.HyperLink = null;
            this.lblAverageUsage.Location = ((System.Drawing.PointF)(resources.GetObject("lblAverageUsage.Location")));
            this.lblAverageUsage.Name = "lblAverageUsage";
            this.lblAverageUsage.Size = new System.Drawing.SizeF(2F, 0.14F);
            this.lblAverageUsage.Text = "Average Usage";
            this.lblAverageUsage.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // shapeAvgUsageDetail
            // 
            this.shapeAvgUsageDetail.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsageDetail.Location = ((System.Drawing.PointF)(resources.GetObject("shapeAvgUsageDetail.Location")));
            this.shapeAvgUsageDetail.Name = "shapeAvgUsageDetail";
            this.shapeAvgUsageDetail.Size = new System.Drawing.SizeF(2.5F, 0.18F);
            // 
            // lblPerDayValue
            // 
            this.lblPerDayValue.DataField = "ns:averageUsageData//@perDayValue";
            this.lblPerDayValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblPerDayValue.HyperLink = null;
            this.lblPerDayValue.Location = ((System.Drawing.PointF)(resources.GetObject("lblPerDayValue.Location")));
            this.lblPerDayValue.Name = "lblPerDayValue";
            this.lblPerDayValue.Size = new System.Drawing.SizeF(1.6F, 0.14F);
            this.lblPerDayValue.Text = "";
            this.lblPerDayValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Height = 0F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportDirectionalUsage,
            this.subReportSelfDiag});
            this.groupFooter.Height = 2.25F;
            this.groupFooter.KeepTogether = true;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Visible = false;
            this.groupFooter.Format += new System.EventHandler(this.groupFooter_Format);
            // 
            // subReportDirectionalUsage
            // 
            this.subReportDirectionalUsage.CanGrow = false;
            this.subReportDirectionalUsage.CanShrink = false;
            this.subReportDirectionalUsage.CloseBorder = false;
            this.subReportDirectionalUsage.Location = ((System.Drawing.PointF)(resources.GetObject("subReportDirectionalUsage.Location")));
            this.subReportDirectionalUsage.Name = "subReportDirectionalUsage";
            this.subReportDirectionalUsage.Report = null;
            this.subReportDirectionalUsage.Size = new System.Drawing.SizeF(7.5F, 1.25F);
            this.subReportDirectionalUsage.Visible = false;
            // 
            // subReportSelfDiag
            // 
            this.subReportSelfDiag.CanGrow = false;
            this.subReportSelfDiag.CanShrink = false;
            this.subReportSelfDiag.CloseBorder = false;
            this.subReportSelfDiag.Location = ((System.Drawing.PointF)(resources.GetObject("subReportSelfDiag.Location")));
            this.subReportSelfDiag.Name = "subReportSelfDiag";
            this.subReportSelfDiag.Report = null;
            this.subReportSelfDiag.Size = new System.Drawing.SizeF(7.5F, 1F);
            this.subReportSelfDiag.Visible = false;
            // 
            // CommonDataReport
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.ReportStart += new System.EventHandler(this.CommonDataReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).EndInit();

        }

        #endregion
    }
}
