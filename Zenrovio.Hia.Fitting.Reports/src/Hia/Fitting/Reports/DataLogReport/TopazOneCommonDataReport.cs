/*
 * Lays out and fills one instrument side's data-log section with ActiveReports: battery life,
 * average usage, a time-spent-per-memory image, user volume and average input in the detail band,
 * plus directional-usage and self-diagnostic subreports in the group footer. When the report
 * starts, CommonDataReport_ReportStart copies the current record's outer XML out of the parent
 * XMLDataSource into m_outerXml and decides which footer subreports have data. detail_Format and
 * groupFooter_Format then load that same XML into new XMLDataSource objects, each with its own
 * recordset pattern, and attach child reports. Only the constructor that takes a side sets the
 * side, image provider and color that those handlers read.
 */
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// Uses three sections: a zero-height group header, the detail band, and a group footer that
    /// stays hidden unless directional or self-diagnostic data exist.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class TopazOneCommonDataReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Side color from ServiceUtils. detail_Format compares it with DefaultEar to decide
        /// whether to recolor the headers, and the volume and average-input child reports receive
        /// it as well.
        /// </summary>
        private Color _haInstrumentColor;

        private Audiology.Side m_instrumentID;
        /// <summary>
        /// Set in ReportStart and read in groupFooter_Format, so ReportStart must run before the
        /// footer is formatted.
        /// </summary>
        private bool m_canDisplayDirectionalityData;
        private bool m_canDisplaySelfDiagData;
        private readonly IDataLogReportImageProvider _imageProvider;

        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.SubReport subReportDirectionalUsage;
        private DataDynamics.ActiveReports.Shape shapeBatteriesHeader;
        private DataDynamics.ActiveReports.Shape shapeBatteryLifeHeader;
        private DataDynamics.ActiveReports.Shape shapeLast4Batteries;
        private DataDynamics.ActiveReports.Shape shapeFullDataLog;
        private DataDynamics.ActiveReports.SubReport subReportAverageInput;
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
        private DataDynamics.ActiveReports.Picture pictureTimeSpentPerMemory;
        private DataDynamics.ActiveReports.Shape shapeTimeSpentPerMemoryHeader;
        private DataDynamics.ActiveReports.Shape shapeUserVolumeHeader;
        private DataDynamics.ActiveReports.Label lblTimeSpentPerMemory;
        private DataDynamics.ActiveReports.Label lblUserVolume;
        private DataDynamics.ActiveReports.SubReport subReportVolumeCS;

        private Audiology.Side InstrumentID
        {
            get
            {
                return m_instrumentID;
            }

            set
            {
                m_instrumentID = value;
            }
        }
        /// <summary>
        /// Chains to the private constructor so InitializeComponent creates the labels before
        /// Localize writes their text. Without that chain, Localize would dereference null
        /// controls.
        /// </summary>
        internal TopazOneCommonDataReport(Audiology.Side instrumentID, IDataLogReportImageProvider imageProvider)
            : this()
        {
            Localize(this);

            InstrumentID = instrumentID;
            _imageProvider = imageProvider;

           _haInstrumentColor = ServiceUtils.GetInstrumentColorByID(instrumentID);
        }

        private string _hours = string.Empty;
        /// <summary>
        /// Outer XML of the parent record being rendered. It stays empty until ReportStart fills
        /// it, and every XMLDataSource in this class loads it.
        /// </summary>
        private string m_outerXml = string.Empty;

        private TopazOneCommonDataReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the English texts set by the designer with translated strings. It writes only
        /// the label Text values, so the layout is unchanged.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblBatteryLife.Text = AudiologyTranslator.GetString(AudiologyStringKeys.BatteryLife);
            lblFullDataLog.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FullDataLog);
            lblLast4Batteries.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Last4Batteries);
            lblAverageUsage.Text = AudiologyTranslator.GetString(AudiologyStringKeys.AverageUsage);
            lblPerDay.Text = AudiologyTranslator.GetString(AudiologyStringKeys.PerDay);
            lblTimeSpentPerMemory.Text = AudiologyTranslator.GetString(AudiologyStringKeys.TimeSpentPerMemory);
            lblUserVolume.Text = AudiologyTranslator.GetString(AudiologyStringKeys.UserVolume);

            _hours = AudiologyTranslator.GetString(AudiologyStringKeys.Hours);
        }

        private void detail_Format(object sender, System.EventArgs e)
        {
            // Recolors only when the side's color differs from DefaultEar. In that case the four
            // header shapes take the side color, the two table shapes take TableColor, and the
            // header labels switch to white text. Otherwise the designer colors stay.
            if (_haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                shapeBatteryLifeHeader.BackColor = _haInstrumentColor;
                shapeAvgUsageHeader.BackColor = _haInstrumentColor;
                shapeUserVolumeHeader.BackColor = _haInstrumentColor;
                shapeTimeSpentPerMemoryHeader.BackColor = _haInstrumentColor;

                shapeBatteriesHeader.BackColor = DataLogColors.DecorationColors.TableColor;
                shapeAvgUsage.BackColor = DataLogColors.DecorationColors.TableColor;

                lblBatteryLife.ForeColor = DataLogColors.TextColors.WhiteText;
                lblAverageUsage.ForeColor = DataLogColors.TextColors.WhiteText;
                lblTimeSpentPerMemory.ForeColor = DataLogColors.TextColors.WhiteText;
                lblUserVolume.ForeColor = DataLogColors.TextColors.WhiteText;
            }

            // set image for time spent per memory
            pictureTimeSpentPerMemory.Image = _imageProvider.GetTimeSpentPerMemory(InstrumentID);

            // Each section uses its own data source over the same record XML. A recordset pattern
            // picks the section's nodes, and a count of zero hides the whole section.
            XMLDataSource dsVolControlSettings = new XMLDataSource();
            dsVolControlSettings.RecordsetPattern = "//ns:volumeControlSettingsData";
            dsVolControlSettings.LoadXML(m_outerXml);

            if (dsVolControlSettings.NodeList.Count > 0)
            {
                lblUserVolume.Visible = true;
                shapeUserVolumeHeader.Visible = true;
                subReportVolumeCS.Visible = true;

                // The child report receives only the first matching node's XML as a constructor
                // argument, and also gets the full data source, which may contain more nodes.
                subReportVolumeCS.Report = new VolumeControlSettingsReport(dsVolControlSettings.NodeList[0].OuterXml, _haInstrumentColor);
                subReportVolumeCS.Report.DataSource = dsVolControlSettings;
            }
            else
            {
                lblUserVolume.Visible = false;
                shapeUserVolumeHeader.Visible = false;
                subReportVolumeCS.Visible = false;
            }

            // set average input
            XMLDataSource dsAvgInput = new XMLDataSource();
            // When no average-input node exists, the subreport is hidden. Because CanGrow and
            // CanShrink are false, its 1.18 of height is still reserved.
            dsAvgInput.RecordsetPattern = "//ns:topazOneMemoryAverageInputData";
            dsAvgInput.LoadXML(m_outerXml);
            if (dsAvgInput.NodeList.Count > 0)
            {
                subReportAverageInput.Visible = true;

                subReportAverageInput.Report = new TopazOneAverageInputReport(_haInstrumentColor);
                subReportAverageInput.Report.DataSource = dsAvgInput;
            }
            else
            {
                subReportAverageInput.Visible = false;
            }
        }

        /// <summary>
        /// Builds a child report only for a subreport that ReportStart marked as having data.
        /// </summary>
        private void groupFooter_Format(object sender, System.EventArgs e)
        {
            XMLDataSource ds;

            // set directionality report
            if (m_canDisplayDirectionalityData)
            {
                ds = new XMLDataSource();
                ds.RecordsetPattern = "//ns:directionalUsageData";
                ds.LoadXML(m_outerXml);

                subReportDirectionalUsage.Report = new DirectionalUsageReport(InstrumentID, true);
                subReportDirectionalUsage.Report.DataSource = ds;
            }

            // set self diagnostics report
            if (m_canDisplaySelfDiagData)
            {
                ds = new XMLDataSource();
                ds.RecordsetPattern = "//ns:selfDiagData/*";
                ds.LoadXML(m_outerXml);
                subReportSelfDiag.Report = new TopazOneSelfCheckReport(InstrumentID);
                subReportSelfDiag.Report.DataSource = ds;
            }
        }

        /// <summary>
        /// Casts DataSource to XMLDataSource, so the caller must assign an XMLDataSource before
        /// running the report; any other type throws InvalidCastException. The node at
        /// CurrentPosition becomes this section's XML.
        /// </summary>
        private void CommonDataReport_ReportStart(object sender, System.EventArgs e)
        {
            m_outerXml = ((XMLDataSource)DataSource).
                NodeList[((XMLDataSource)DataSource).CurrentPosition].OuterXml;

            // hide/show the footer
            XMLDataSource ds = new XMLDataSource();
            ds.RecordsetPattern = "//ns:directionalUsageData";
            ds.LoadXML(m_outerXml);
            m_canDisplayDirectionalityData = ds.NodeList.Count > 0;
            subReportDirectionalUsage.Visible = m_canDisplayDirectionalityData;

            ds = new XMLDataSource();
            ds.RecordsetPattern = "//ns:selfDiagData";
            ds.LoadXML(m_outerXml);
            m_canDisplaySelfDiagData = ds.NodeList.Count > 0;
            subReportSelfDiag.Visible = m_canDisplaySelfDiagData;

            // The footer stays hidden, as set in the designer, when neither subreport has data.
            groupFooter.Visible = m_canDisplayDirectionalityData || m_canDisplaySelfDiagData;

            if (!m_canDisplayDirectionalityData)
            {
                // The self-diagnostic subreport is placed at Left 3.42, beside the directional
                // one. When directional data is absent it moves to the origin so the footer has no
                // empty left column.
                subReportSelfDiag.Location = new PointF(0f, 0f);
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three columns in inches: battery, usage and average input from 0 to 3.42, the
        /// memory picture from 3.42 to 5.46, and volume from 5.46 to 7.46, which fits the 7.5 print
        /// width on A4 paper (8.27 by 11.69). Subreports have CanGrow false, so their heights are
        /// fixed. This method also wires the Format and ReportStart handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TopazOneCommonDataReport));
            this.shapeAvgUsage = new DataDynamics.ActiveReports.Shape();
            this.lblPerDay = new DataDynamics.ActiveReports.Label();
            this.shapeBatteriesHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeBatteryLifeHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeLast4Batteries = new DataDynamics.ActiveReports.Shape();
            this.shapeFullDataLog = new DataDynamics.ActiveReports.Shape();
            this.subReportAverageInput = new DataDynamics.ActiveReports.SubReport();
            this.lblBatteryLife = new DataDynamics.ActiveReports.Label();
            this.lblLast4Batteries = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLog = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLogValue = new DataDynamics.ActiveReports.Label();
            this.lblLast4BatteriesValue = new DataDynamics.ActiveReports.Label();
            this.shapeAvgUsageHeader = new DataDynamics.ActiveReports.Shape();
            this.lblAverageUsage = new DataDynamics.ActiveReports.Label();
            this.shapeAvgUsageDetail = new DataDynamics.ActiveReports.Shape();
            this.lblPerDayValue = new DataDynamics.ActiveReports.Label();
            this.pictureTimeSpentPerMemory = new DataDynamics.ActiveReports.Picture();
            this.shapeTimeSpentPerMemoryHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeUserVolumeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblTimeSpentPerMemory = new DataDynamics.ActiveReports.Label();
            this.lblUserVolume = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportDirectionalUsage = new DataDynamics.ActiveReports.SubReport();
            this.subReportSelfDiag = new DataDynamics.ActiveReports.SubReport();
            this.subReportVolumeCS = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTimeSpentPerMemory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTimeSpentPerMemory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUserVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeAvgUsage,
            this.lblPerDay,
            this.shapeBatteriesHeader,
            this.shapeBatteryLifeHeader,
            this.shapeLast4Batteries,
            this.shapeFullDataLog,
            this.subReportAverageInput,
            this.lblBatteryLife,
            this.lblLast4Batteries,
            this.lblFullDataLog,
            this.lblFullDataLogValue,
            this.lblLast4BatteriesValue,
            this.shapeAvgUsageHeader,
            this.lblAverageUsage,
            this.shapeAvgUsageDetail,
            this.lblPerDayValue,
            this.pictureTimeSpentPerMemory,
            this.shapeTimeSpentPerMemoryHeader,
            this.shapeUserVolumeHeader,
            this.lblTimeSpentPerMemory,
            this.lblUserVolume,
            this.subReportVolumeCS});
            this.detail.Height = 2.0625F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeAvgUsage
            // 
            this.shapeAvgUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Height = 0.18F;
            this.shapeAvgUsage.Left = 0F;
            this.shapeAvgUsage.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsage.Name = "shapeAvgUsage";
            this.shapeAvgUsage.RoundingRadius = 9.999999F;
            this.shapeAvgUsage.Top = 0.72F;
            this.shapeAvgUsage.Width = 1.2F;
            // 
            // lblPerDay
            // 
            this.lblPerDay.Border.BottomColor = System.Drawing.Color.Black;
            this.lblPerDay.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDay.Border.LeftColor = System.Drawing.Color.Black;
            this.lblPerDay.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDay.Border.RightColor = System.Drawing.Color.Black;
            this.lblPerDay.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDay.Border.TopColor = System.Drawing.Color.Black;
            this.lblPerDay.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDay.Height = 0.14F;
            this.lblPerDay.HyperLink = null;
            this.lblPerDay.Left = 0.04F;
            this.lblPerDay.Name = "lblPerDay";
            this.lblPerDay.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblPerDay.Text = "Per Day";
            this.lblPerDay.Top = 0.74F;
            this.lblPerDay.Width = 1.1F;
            // 
            // shapeBatteriesHeader
            // 
            this.shapeBatteriesHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeBatteriesHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteriesHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeBatteriesHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteriesHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeBatteriesHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteriesHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeBatteriesHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteriesHeader.Height = 0.36F;
            this.shapeBatteriesHeader.Left = 0F;
            this.shapeBatteriesHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteriesHeader.Name = "shapeBatteriesHeader";
            this.shapeBatteriesHeader.RoundingRadius = 9.999999F;
            this.shapeBatteriesHeader.Top = 0.18F;
            this.shapeBatteriesHeader.Width = 1.45F;
            // 
            // shapeBatteryLifeHeader
            // 
            this.shapeBatteryLifeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeBatteryLifeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLifeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeBatteryLifeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLifeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeBatteryLifeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLifeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeBatteryLifeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLifeHeader.Height = 0.18F;
            this.shapeBatteryLifeHeader.Left = 0F;
            this.shapeBatteryLifeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteryLifeHeader.LineWeight = 2F;
            this.shapeBatteryLifeHeader.Name = "shapeBatteryLifeHeader";
            this.shapeBatteryLifeHeader.RoundingRadius = 9.999999F;
            this.shapeBatteryLifeHeader.Top = 0F;
            this.shapeBatteryLifeHeader.Width = 3.42F;
            // 
            // shapeLast4Batteries
            // 
            this.shapeLast4Batteries.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeLast4Batteries.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLast4Batteries.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeLast4Batteries.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLast4Batteries.Border.RightColor = System.Drawing.Color.Black;
            this.shapeLast4Batteries.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLast4Batteries.Border.TopColor = System.Drawing.Color.Black;
            this.shapeLast4Batteries.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLast4Batteries.Height = 0.18F;
            this.shapeLast4Batteries.Left = 0F;
            this.shapeLast4Batteries.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeLast4Batteries.Name = "shapeLast4Batteries";
            this.shapeLast4Batteries.RoundingRadius = 9.999999F;
            this.shapeLast4Batteries.Top = 0.36F;
            this.shapeLast4Batteries.Width = 3.42F;
            // 
            // shapeFullDataLog
            // 
            this.shapeFullDataLog.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeFullDataLog.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFullDataLog.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeFullDataLog.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFullDataLog.Border.RightColor = System.Drawing.Color.Black;
            this.shapeFullDataLog.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFullDataLog.Border.TopColor = System.Drawing.Color.Black;
            this.shapeFullDataLog.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFullDataLog.Height = 0.18F;
            this.shapeFullDataLog.Left = 0F;
            this.shapeFullDataLog.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeFullDataLog.Name = "shapeFullDataLog";
            this.shapeFullDataLog.RoundingRadius = 9.999999F;
            this.shapeFullDataLog.Top = 0.18F;
            this.shapeFullDataLog.Width = 3.42F;
            // 
            // subReportAverageInput
            // 
            this.subReportAverageInput.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.RightColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.TopColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.CanGrow = false;
            this.subReportAverageInput.CanShrink = false;
            this.subReportAverageInput.CloseBorder = false;
            this.subReportAverageInput.Height = 1.18F;
            this.subReportAverageInput.Left = 0F;
            this.subReportAverageInput.Name = "subReportAverageInput";
            this.subReportAverageInput.Report = null;
            this.subReportAverageInput.Top = 0.875F;
            this.subReportAverageInput.Width = 3.42F;
            // 
            // lblBatteryLife
            // 
            this.lblBatteryLife.Border.BottomColor = System.Drawing.Color.Black;
            this.lblBatteryLife.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBatteryLife.Border.LeftColor = System.Drawing.Color.Black;
            this.lblBatteryLife.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBatteryLife.Border.RightColor = System.Drawing.Color.Black;
            this.lblBatteryLife.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBatteryLife.Border.TopColor = System.Drawing.Color.Black;
            this.lblBatteryLife.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblBatteryLife.Height = 0.14F;
            this.lblBatteryLife.HyperLink = null;
            this.lblBatteryLife.Left = 0.04F;
            this.lblBatteryLife.Name = "lblBatteryLife";
            this.lblBatteryLife.Style = "font-weight: bold; font-size: 8pt; ";
            this.lblBatteryLife.Text = "Battery Life";
            this.lblBatteryLife.Top = 0.02F;
            this.lblBatteryLife.Width = 2F;
            // 
            // lblLast4Batteries
            // 
            this.lblLast4Batteries.Border.BottomColor = System.Drawing.Color.Black;
            this.lblLast4Batteries.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4Batteries.Border.LeftColor = System.Drawing.Color.Black;
            this.lblLast4Batteries.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4Batteries.Border.RightColor = System.Drawing.Color.Black;
            this.lblLast4Batteries.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4Batteries.Border.TopColor = System.Drawing.Color.Black;
            this.lblLast4Batteries.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4Batteries.Height = 0.14F;
            this.lblLast4Batteries.HyperLink = null;
            this.lblLast4Batteries.Left = 0.04F;
            this.lblLast4Batteries.Name = "lblLast4Batteries";
            this.lblLast4Batteries.Style = "font-weight: bold; font-size: 8pt; ";
            this.lblLast4Batteries.Text = "Last 4 Batteries";
            this.lblLast4Batteries.Top = 0.38F;
            this.lblLast4Batteries.Width = 1.35F;
            // 
            // lblFullDataLog
            // 
            this.lblFullDataLog.Border.BottomColor = System.Drawing.Color.Black;
            this.lblFullDataLog.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLog.Border.LeftColor = System.Drawing.Color.Black;
            this.lblFullDataLog.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLog.Border.RightColor = System.Drawing.Color.Black;
            this.lblFullDataLog.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLog.Border.TopColor = System.Drawing.Color.Black;
            this.lblFullDataLog.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLog.Height = 0.14F;
            this.lblFullDataLog.HyperLink = null;
            this.lblFullDataLog.Left = 0.04F;
            this.lblFullDataLog.Name = "lblFullDataLog";
            this.lblFullDataLog.Style = "font-weight: bold; font-size: 8pt; ";
            this.lblFullDataLog.Text = "Full Data Log";
            this.lblFullDataLog.Top = 0.2F;
            this.lblFullDataLog.Width = 1.35F;
            // 
            // lblFullDataLogValue
            // 
            this.lblFullDataLogValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblFullDataLogValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLogValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblFullDataLogValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLogValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblFullDataLogValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLogValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblFullDataLogValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFullDataLogValue.DataField = "ns:batteryLifeData//@fullDataLogValue";
            this.lblFullDataLogValue.Height = 0.14F;
            this.lblFullDataLogValue.HyperLink = null;
            this.lblFullDataLogValue.Left = 1.5F;
            this.lblFullDataLogValue.Name = "lblFullDataLogValue";
            this.lblFullDataLogValue.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblFullDataLogValue.Text = "";
            this.lblFullDataLogValue.Top = 0.2F;
            this.lblFullDataLogValue.Width = 1.4F;
            // 
            // lblLast4BatteriesValue
            // 
            this.lblLast4BatteriesValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblLast4BatteriesValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4BatteriesValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblLast4BatteriesValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4BatteriesValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblLast4BatteriesValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4BatteriesValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblLast4BatteriesValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblLast4BatteriesValue.DataField = "ns:batteryLifeData//@last4batteriesValue";
            this.lblLast4BatteriesValue.Height = 0.14F;
            this.lblLast4BatteriesValue.HyperLink = null;
            this.lblLast4BatteriesValue.Left = 1.5F;
            this.lblLast4BatteriesValue.Name = "lblLast4BatteriesValue";
            this.lblLast4BatteriesValue.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblLast4BatteriesValue.Text = "";
            this.lblLast4BatteriesValue.Top = 0.38F;
            this.lblLast4BatteriesValue.Width = 1.4F;
            // 
            // shapeAvgUsageHeader
            // 
            this.shapeAvgUsageHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAvgUsageHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAvgUsageHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAvgUsageHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAvgUsageHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageHeader.Height = 0.18F;
            this.shapeAvgUsageHeader.Left = 0F;
            this.shapeAvgUsageHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsageHeader.LineWeight = 2F;
            this.shapeAvgUsageHeader.Name = "shapeAvgUsageHeader";
            this.shapeAvgUsageHeader.RoundingRadius = 9.999999F;
            this.shapeAvgUsageHeader.Top = 0.54F;
            this.shapeAvgUsageHeader.Width = 3.42F;
            // 
            // lblAverageUsage
            // 
            this.lblAverageUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.lblAverageUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAverageUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.lblAverageUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAverageUsage.Border.RightColor = System.Drawing.Color.Black;
            this.lblAverageUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAverageUsage.Border.TopColor = System.Drawing.Color.Black;
            this.lblAverageUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAverageUsage.Height = 0.14F;
            this.lblAverageUsage.HyperLink = null;
            this.lblAverageUsage.Left = 0.04F;
            this.lblAverageUsage.Name = "lblAverageUsage";
            this.lblAverageUsage.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblAverageUsage.Text = "Average Usage";
            this.lblAverageUsage.Top = 0.56F;
            this.lblAverageUsage.Width = 2F;
            // 
            // shapeAvgUsageDetail
            // 
            this.shapeAvgUsageDetail.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAvgUsageDetail.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageDetail.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAvgUsageDetail.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageDetail.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAvgUsageDetail.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageDetail.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAvgUsageDetail.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsageDetail.Height = 0.18F;
            this.shapeAvgUsageDetail.Left = 1.2F;
            this.shapeAvgUsageDetail.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsageDetail.Name = "shapeAvgUsageDetail";
            this.shapeAvgUsageDetail.RoundingRadius = 9.999999F;
            this.shapeAvgUsageDetail.Top = 0.72F;
            this.shapeAvgUsageDetail.Width = 2.22F;
            // 
            // lblPerDayValue
            // 
            this.lblPerDayValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblPerDayValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDayValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblPerDayValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDayValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblPerDayValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDayValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblPerDayValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblPerDayValue.DataField = "ns:averageUsageData//@perDayValue";
            this.lblPerDayValue.Height = 0.14F;
            this.lblPerDayValue.HyperLink = null;
            this.lblPerDayValue.Left = 1.25F;
            this.lblPerDayValue.Name = "lblPerDayValue";
            this.lblPerDayValue.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblPerDayValue.Text = "";
            this.lblPerDayValue.Top = 0.74F;
            this.lblPerDayValue.Width = 1.6F;
            // 
            // pictureTimeSpentPerMemory
            // 
            this.pictureTimeSpentPerMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.pictureTimeSpentPerMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.pictureTimeSpentPerMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.pictureTimeSpentPerMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.pictureTimeSpentPerMemory.Border.RightColor = System.Drawing.Color.Black;
            this.pictureTimeSpentPerMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.pictureTimeSpentPerMemory.Border.TopColor = System.Drawing.Color.Black;
            this.pictureTimeSpentPerMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.pictureTimeSpentPerMemory.Height = 1.875F;
            this.pictureTimeSpentPerMemory.Image = null;
            this.pictureTimeSpentPerMemory.ImageData = null;
            this.pictureTimeSpentPerMemory.Left = 3.42F;
            this.pictureTimeSpentPerMemory.LineWeight = 0F;
            this.pictureTimeSpentPerMemory.Name = "pictureTimeSpentPerMemory";
            this.pictureTimeSpentPerMemory.Top = 0.18F;
            this.pictureTimeSpentPerMemory.Width = 2.04F;
            // 
            // shapeTimeSpentPerMemoryHeader
            // 
            this.shapeTimeSpentPerMemoryHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeTimeSpentPerMemoryHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTimeSpentPerMemoryHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeTimeSpentPerMemoryHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTimeSpentPerMemoryHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeTimeSpentPerMemoryHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTimeSpentPerMemoryHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeTimeSpentPerMemoryHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTimeSpentPerMemoryHeader.Height = 0.18F;
            this.shapeTimeSpentPerMemoryHeader.Left = 3.42F;
            this.shapeTimeSpentPerMemoryHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeTimeSpentPerMemoryHeader.LineWeight = 2F;
            this.shapeTimeSpentPerMemoryHeader.Name = "shapeTimeSpentPerMemoryHeader";
            this.shapeTimeSpentPerMemoryHeader.RoundingRadius = 9.999999F;
            this.shapeTimeSpentPerMemoryHeader.Top = 0F;
            this.shapeTimeSpentPerMemoryHeader.Width = 2.04F;
            // 
            // shapeUserVolumeHeader
            // 
            this.shapeUserVolumeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeUserVolumeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUserVolumeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeUserVolumeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUserVolumeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeUserVolumeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUserVolumeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeUserVolumeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUserVolumeHeader.Height = 0.18F;
            this.shapeUserVolumeHeader.Left = 5.46F;
            this.shapeUserVolumeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeUserVolumeHeader.LineWeight = 2F;
            this.shapeUserVolumeHeader.Name = "shapeUserVolumeHeader";
            this.shapeUserVolumeHeader.RoundingRadius = 9.999999F;
            this.shapeUserVolumeHeader.Top = 0F;
            this.shapeUserVolumeHeader.Width = 2.04F;
            // 
            // lblTimeSpentPerMemory
            // 
            this.lblTimeSpentPerMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.lblTimeSpentPerMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblTimeSpentPerMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.lblTimeSpentPerMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblTimeSpentPerMemory.Border.RightColor = System.Drawing.Color.Black;
            this.lblTimeSpentPerMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblTimeSpentPerMemory.Border.TopColor = System.Drawing.Color.Black;
            this.lblTimeSpentPerMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblTimeSpentPerMemory.Height = 0.14F;
            this.lblTimeSpentPerMemory.HyperLink = null;
            this.lblTimeSpentPerMemory.Left = 3.44F;
            this.lblTimeSpentPerMemory.Name = "lblTimeSpentPerMemory";
            this.lblTimeSpentPerMemory.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblTimeSpentPerMemory.Text = "Time Spent per Memory";
            this.lblTimeSpentPerMemory.Top = 0.02F;
            this.lblTimeSpentPerMemory.Width = 2F;
            // 
            // lblUserVolume
            // 
            this.lblUserVolume.Border.BottomColor = System.Drawing.Color.Black;
            this.lblUserVolume.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUserVolume.Border.LeftColor = System.Drawing.Color.Black;
            this.lblUserVolume.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUserVolume.Border.RightColor = System.Drawing.Color.Black;
            this.lblUserVolume.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUserVolume.Border.TopColor = System.Drawing.Color.Black;
            this.lblUserVolume.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUserVolume.Height = 0.14F;
            this.lblUserVolume.HyperLink = null;
            this.lblUserVolume.Left = 5.5F;
            this.lblUserVolume.Name = "lblUserVolume";
            this.lblUserVolume.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblUserVolume.Text = "User Volume";
            this.lblUserVolume.Top = 0.02F;
            this.lblUserVolume.Width = 2F;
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
            this.groupFooter.Height = 1F;
            this.groupFooter.KeepTogether = true;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Visible = false;
            this.groupFooter.Format += new System.EventHandler(this.groupFooter_Format);
            // 
            // subReportDirectionalUsage
            // 
            this.subReportDirectionalUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportDirectionalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportDirectionalUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportDirectionalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportDirectionalUsage.Border.RightColor = System.Drawing.Color.Black;
            this.subReportDirectionalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportDirectionalUsage.Border.TopColor = System.Drawing.Color.Black;
            this.subReportDirectionalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportDirectionalUsage.CanGrow = false;
            this.subReportDirectionalUsage.CanShrink = false;
            this.subReportDirectionalUsage.CloseBorder = false;
            this.subReportDirectionalUsage.Height = 1F;
            this.subReportDirectionalUsage.Left = 0F;
            this.subReportDirectionalUsage.Name = "subReportDirectionalUsage";
            this.subReportDirectionalUsage.Report = null;
            this.subReportDirectionalUsage.Top = 0F;
            this.subReportDirectionalUsage.Visible = false;
            this.subReportDirectionalUsage.Width = 3.42F;
            // 
            // subReportSelfDiag
            // 
            this.subReportSelfDiag.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportSelfDiag.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportSelfDiag.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportSelfDiag.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportSelfDiag.Border.RightColor = System.Drawing.Color.Black;
            this.subReportSelfDiag.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportSelfDiag.Border.TopColor = System.Drawing.Color.Black;
            this.subReportSelfDiag.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportSelfDiag.CanGrow = false;
            this.subReportSelfDiag.CanShrink = false;
            this.subReportSelfDiag.CloseBorder = false;
            this.subReportSelfDiag.Height = 1F;
            this.subReportSelfDiag.Left = 3.42F;
            this.subReportSelfDiag.Name = "subReportSelfDiag";
            this.subReportSelfDiag.Report = null;
            this.subReportSelfDiag.Top = 0F;
            this.subReportSelfDiag.Visible = false;
            this.subReportSelfDiag.Width = 4.08F;
            // 
            // subReportVolumeCS
            // 
            this.subReportVolumeCS.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportVolumeCS.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportVolumeCS.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportVolumeCS.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportVolumeCS.Border.RightColor = System.Drawing.Color.Black;
            this.subReportVolumeCS.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportVolumeCS.Border.TopColor = System.Drawing.Color.Black;
            this.subReportVolumeCS.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportVolumeCS.CanGrow = false;
            this.subReportVolumeCS.CanShrink = false;
            this.subReportVolumeCS.CloseBorder = false;
            this.subReportVolumeCS.Height = 1.4375F;
            this.subReportVolumeCS.Left = 5.46F;
            this.subReportVolumeCS.Name = "subReportVolumeCS";
            this.subReportVolumeCS.Report = null;
            this.subReportVolumeCS.Top = 0.18F;
            this.subReportVolumeCS.Width = 2F;
            // 
            // TopazOneCommonDataReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size" +
                        ": 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
                        "; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.CommonDataReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTimeSpentPerMemory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTimeSpentPerMemory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUserVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

    }
}
