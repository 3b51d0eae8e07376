/*
 * Lays out one data-log report block that reads the current XML record of its data source and
 * shows battery life, average usage and a set of optional subreports. ReportStart runs first: it
 * copies that record's outer XML into m_outerXml, sets the directional-usage and self-diagnosis
 * flags from what the XML contains, and may switch the layout to the streaming variant. The detail
 * and group-footer Format handlers then read m_outerXml and those flags to build subreports, each
 * with its own XMLDataSource. Every subreport also gets the instrument colour chosen in the
 * constructor.
 */
using System;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class CommonData : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Looked up once in the constructor from the instrument ID and passed to every subreport
        /// it creates; detail_Format recolours the frames and tables only when this differs from
        /// the default ear colour.
        /// </summary>
        Color _haInstrumentColor;

        private Audiology.Side m_instrumentID;
        /// <summary>
        /// Set in ReportStart when the record holds at least one directionalUsageData node;
        /// groupFooter_Format reads it to decide whether to build that subreport.
        /// </summary>
        private bool m_canDisplayDirectionalityData;
        /// <summary>
        /// Set in ReportStart when the record holds a selfDiagData element; groupFooter_Format
        /// reads it, and ReportStart also uses it to decide whether the footer is shown.
        /// </summary>
        private bool m_canDisplaySelfDiagData;
        /// <summary>
        /// When true, detail_Format binds a T2 subreport to this report's own DataSource instead of
        /// a source built from m_outerXml.
        /// </summary>
        private bool m_canDisplayT2;
        /// <summary>
        /// When true, detail_Format binds a SweepTechnology subreport to this report's own
        /// DataSource, as with the T2 flag.
        /// </summary>
        private bool m_canDisplaySweeptechnology;
        private readonly IDataLogReportImageProvider _imageProvider;

        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.SubReport subReportDirectionalUsage;
        private DataDynamics.ActiveReports.Shape shapeBatteriesHeader;
        private DataDynamics.ActiveReports.Shape shapeLast4Batteries;
        private DataDynamics.ActiveReports.Shape shapeFullDataLog;
        private DataDynamics.ActiveReports.SubReport subReportAverageInput;
        private DataDynamics.ActiveReports.Label lblBatteryLife;
        private DataDynamics.ActiveReports.Label lblLast4Batteries;
        private DataDynamics.ActiveReports.Label lblFullDataLog;
        private DataDynamics.ActiveReports.Label lblFullDataLogValue;
        private DataDynamics.ActiveReports.Label lblLast4BatteriesValue;
        private DataDynamics.ActiveReports.Shape shapeAvgUsage;
        private DataDynamics.ActiveReports.Label lblAverageUsage;
        private DataDynamics.ActiveReports.Shape shapeAvgUsageDetail;
        private DataDynamics.ActiveReports.Shape shapePerDay;
        private DataDynamics.ActiveReports.Label lblPerDayValue;
        private DataDynamics.ActiveReports.Label lblPerDay;
        private DataDynamics.ActiveReports.SubReport subReportSelfDiag;
        private DataDynamics.ActiveReports.SubReport subReportT2;
        private DataDynamics.ActiveReports.SubReport subSweepTechnology;
        private DataDynamics.ActiveReports.Shape shapeBatteryLife;
        private DataDynamics.ActiveReports.Shape shapeBatteries;

        #region Public properties

        private Audiology.Side InstrumentID
        {
            get { return m_instrumentID; }
            set { m_instrumentID = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Chains to the private constructor first so InitializeComponent has created the labels
        /// before Localize writes their text; reversing the order would leave the label fields
        /// null.
        /// </summary>
        internal CommonData(Audiology.Side instrumentID, IDataLogReportImageProvider imageProvider)
            : this()
        {
            Localize(this);
            InstrumentID = instrumentID;
            _imageProvider = imageProvider;

            _haInstrumentColor = ServiceUtils.GetInstrumentColorByID(instrumentID);
        }

        #endregion

        private string _hours = string.Empty;
        private string _perStreamingDayValue = string.Empty;
        /// <summary>
        /// Outer XML of the record the data source is positioned on, captured in ReportStart; stays
        /// empty until then, so the Format handlers depend on ReportStart having run.
        /// </summary>
        private string m_outerXml = string.Empty;

        /// <summary>
        /// Builds the designer controls only; callers use the constructor that takes an instrument
        /// ID and image provider.
        /// </summary>
        private CommonData()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Localize the specified DataDynamics.ActiveReports.ActiveReport object.
        /// </summary>
        /// <param name="target">The DataDynamics.ActiveReports.ActiveReport object to localize.</param>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            //
            // Appropriately localize the properties of report's components
            //
            lblBatteryLife.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636975);
            lblFullDataLog.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636976);
            lblLast4Batteries.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636977);
            lblAverageUsage.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636978);
            lblPerDay.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636979);
            _hours = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.DataLogHours);
        }

        /// <summary>
        /// Called from ReportStart only when the record has a perStreamingDayValue attribute. It
        /// overrides the texts Localize set earlier and rebinds both value labels to average-usage
        /// and streaming fields. It also collapses the last-4-batteries row so the battery table
        /// shows a single row.
        /// </summary>
        private void XFConvertAndLocalize()
        {
            lblBatteryLife.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636978);
            lblFullDataLog.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636979);
            // The designer binds this label to batteryLifeData/@fullDataLogValue; here it shows
            // averageUsageData/@perDayValue instead.
            lblFullDataLogValue.DataField = "ns:averageUsageData//@perDayValue";
            lblAverageUsage.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1637369);
            lblPerDay.Text = Audiology.AudiologyTranslator.GetString(Audiology.AudiologyStringConstants.Translation1636979);
            lblPerDayValue.DataField = "ns:averageStreamingData//@perStreamingDayValue";

            // A zero size hides the row without changing Visible, so the label, its value and its
            // shape stop taking up space.
            lblLast4Batteries.Size = new SizeF(0, 0);
            lblLast4BatteriesValue.Size = new SizeF(0, 0);
            shapeLast4Batteries.Size = new SizeF(0, 0);
            // The designer height is 0.31 and covers two rows; 0.27 top + 0.17 height ends at
            // 0.44, where the hidden row would have started.
            shapeBatteries.Size = new SizeF((float)1.4, (float)0.17);
            shapeBatteriesHeader.Size = new SizeF((float)1.4, (float)0.17);
        }

        #region Events

        private void detail_Format(object sender, EventArgs e)
        {
            // With the default ear colour the designer's WhiteSmoke frames and plain table shapes
            // are kept unchanged.
            if (_haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                shapeBatteryLife.LineColor = _haInstrumentColor;
                shapeAvgUsage.LineColor = _haInstrumentColor;
                shapeBatteriesHeader.BackColor = DecorationColors.TableColor;
                shapePerDay.BackColor = DecorationColors.TableColor;
                shapeBatteries.BackColor = DecorationColors.TableBodyColor;
                shapeAvgUsageDetail.BackColor = DecorationColors.TableBodyColor;
            }

            DataDynamics.ActiveReports.DataSources.XMLDataSource VolumeControlSettingsDataSource = new XMLDataSource();
            VolumeControlSettingsDataSource.RecordsetPattern = "//ns:volumeControlSettingsData";
            VolumeControlSettingsDataSource.LoadXML(m_outerXml);

            // Selects the average-input nodes of the current record; each matched node becomes one
            // record of the subreport.
            DataDynamics.ActiveReports.DataSources.XMLDataSource averageInputDataSource = new XMLDataSource();
            averageInputDataSource.RecordsetPattern = "//ns:topazOneMemoryAverageInputData";
            averageInputDataSource.LoadXML(m_outerXml);

            // When no nodes match, the subreport is hidden so no empty 1.5-inch box is drawn.
            if (averageInputDataSource.NodeList.Count > 0)
            {
                subReportAverageInput.Visible = true;
                subReportAverageInput.Report = new AverageInputShape(_haInstrumentColor);
                subReportAverageInput.Report.DataSource = averageInputDataSource;
            }
            else
            {
                subReportAverageInput.Visible = false;
            }

            // Unlike the other subreports, T2 and SweepTechnology get this report's DataSource and
            // not a filtered copy of m_outerXml.
            if (m_canDisplayT2)
            {
                subReportT2.Visible = true;
                subReportT2.Report = new T2(_haInstrumentColor);
                subReportT2.Report.DataSource = DataSource;
            }

            if (m_canDisplaySweeptechnology)
            {
                subSweepTechnology.Visible = true;
                subSweepTechnology.Report = new SweepTechnology(_haInstrumentColor);
                subSweepTechnology.Report.DataSource = DataSource;
            }

        }

        /// <summary>
        /// Runs only if the footer is visible, which ReportStart allows only when at least one of
        /// the two flags is true.
        /// </summary>
        private void groupFooter_Format(object sender, EventArgs e)
        {
            if (m_canDisplayDirectionalityData)
            {
                XMLDataSource r2 = new XMLDataSource();
                r2.RecordsetPattern = "//ns:directionalUsageData";
                r2.LoadXML(m_outerXml);
                subReportDirectionalUsage.Report = new DirectionalUsageShape(_haInstrumentColor);
                subReportDirectionalUsage.Report.DataSource = r2;
            }

            if (m_canDisplaySelfDiagData)
            {
                XMLDataSource r3 = new XMLDataSource();
                r3.RecordsetPattern = "//ns:selfDiagData/*";
                r3.LoadXML(m_outerXml);
                subReportSelfDiag.Report = new SelfCheckShape(_haInstrumentColor);
                subReportSelfDiag.Report.DataSource = r3;
            }
        }

        /// <summary>
        /// Requires DataSource to be an XMLDataSource already positioned on a record; any other
        /// source type fails on the cast.
        /// </summary>
        private void CommonDataReport_ReportStart(object sender, EventArgs e)
        {
            // Get the selected subreport's XML
            m_outerXml = ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].OuterXml;

            DataDynamics.ActiveReports.DataSources.XMLDataSource perDayValueDataSource = new XMLDataSource();
            perDayValueDataSource.RecordsetPattern = "//ns:averageStreamingData/@perStreamingDayValue";
            perDayValueDataSource.LoadXML(m_outerXml);
            // An absent attribute keeps the designer's battery-life layout; one or more matches
            // stores the first value and switches to the streaming layout.
            if (perDayValueDataSource.NodeList.Count > 0)
            {
                _perStreamingDayValue = perDayValueDataSource.NodeList.Item(0).Value;
                this.XFConvertAndLocalize();
            }

            DataDynamics.ActiveReports.DataSources.XMLDataSource directionalUsageDataSource = new XMLDataSource();
            directionalUsageDataSource.RecordsetPattern = "//ns:directionalUsageData";
            directionalUsageDataSource.LoadXML(m_outerXml);
            m_canDisplayDirectionalityData = (directionalUsageDataSource.NodeList.Count > 0);
            subReportDirectionalUsage.Visible = m_canDisplayDirectionalityData;

            DataDynamics.ActiveReports.DataSources.XMLDataSource selfDiagDataSource = new XMLDataSource();
            selfDiagDataSource.RecordsetPattern = "//ns:selfDiagData";
            selfDiagDataSource.LoadXML(m_outerXml);
            m_canDisplaySelfDiagData = (selfDiagDataSource.NodeList.Count > 0);
            subReportSelfDiag.Visible = m_canDisplaySelfDiagData;

            // Example: no directional data but self-diagnosis data gives a visible footer showing
            // only the self-diagnosis subreport.
            groupFooter.Visible = (m_canDisplayDirectionalityData || m_canDisplaySelfDiagData);

            // Moves self-diagnosis from its designer Left of 2.95 to the left edge so it fills the
            // empty directional slot.
            if (!m_canDisplayDirectionalityData)
            {
                subReportSelfDiag.Location = new PointF(0, 0);
            }
        }

        #endregion

        #region ActiveReports Designer generated code

        /// <summary>
        /// Disposes the designer component container when present, then lets the base report
        /// release its own resources.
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
        /// Places the controls in inches on an A4 page with a 7.5-inch print width. The sections
        /// are added in header, detail, footer order; the footer and the optional subreports start
        /// hidden. It also wires the Format and ReportStart handlers that drive the flow above.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CommonData));
            this.shapeBatteryLife = new DataDynamics.ActiveReports.Shape();
            this.shapeBatteries = new DataDynamics.ActiveReports.Shape();
            this.shapeAvgUsage = new DataDynamics.ActiveReports.Shape();
            this.shapeBatteriesHeader = new DataDynamics.ActiveReports.Shape();
            this.subReportAverageInput = new DataDynamics.ActiveReports.SubReport();
            this.subReportT2 = new DataDynamics.ActiveReports.SubReport();
            this.subSweepTechnology = new DataDynamics.ActiveReports.SubReport();
            this.shapeAvgUsageDetail = new DataDynamics.ActiveReports.Shape();
            this.shapePerDay = new DataDynamics.ActiveReports.Shape();
            this.shapeFullDataLog = new DataDynamics.ActiveReports.Shape();
            this.shapeLast4Batteries = new DataDynamics.ActiveReports.Shape();
            this.lblBatteryLife = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLog = new DataDynamics.ActiveReports.Label();
            this.lblLast4Batteries = new DataDynamics.ActiveReports.Label();
            this.lblFullDataLogValue = new DataDynamics.ActiveReports.Label();
            this.lblLast4BatteriesValue = new DataDynamics.ActiveReports.Label();
            this.lblPerDayValue = new DataDynamics.ActiveReports.Label();
            this.lblPerDay = new DataDynamics.ActiveReports.Label();
            this.lblAverageUsage = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportDirectionalUsage = new DataDynamics.ActiveReports.SubReport();
            this.subReportSelfDiag = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeBatteryLife,
            this.shapeBatteries,
            this.shapeAvgUsage,
            this.shapeBatteriesHeader,
            this.subReportAverageInput,
            this.subReportT2,
            this.subSweepTechnology,
            this.shapeAvgUsageDetail,
            this.shapePerDay,
            this.shapeFullDataLog,
            this.shapeLast4Batteries,
            this.lblBatteryLife,
            this.lblFullDataLog,
            this.lblLast4Batteries,
            this.lblFullDataLogValue,
            this.lblLast4BatteriesValue,
            this.lblPerDayValue,
            this.lblPerDay,
            this.lblAverageUsage});
            this.detail.Height = 2.3F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeBatteryLife
            // 
            this.shapeBatteryLife.BackColor = System.Drawing.Color.WhiteSmoke;
            this.shapeBatteryLife.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeBatteryLife.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLife.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeBatteryLife.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLife.Border.RightColor = System.Drawing.Color.Black;
            this.shapeBatteryLife.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLife.Border.TopColor = System.Drawing.Color.Black;
            this.shapeBatteryLife.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteryLife.Height = 0.7F;
            this.shapeBatteryLife.Left = 0F;
            this.shapeBatteryLife.LineWeight = 3F;
            this.shapeBatteryLife.Name = "shapeBatteryLife";
            this.shapeBatteryLife.RoundingRadius = 50F;
            this.shapeBatteryLife.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeBatteryLife.Top = 0F;
            this.shapeBatteryLife.Width = 2.9F;
            // 
            // shapeBatteries
            // 
            this.shapeBatteries.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeBatteries.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteries.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeBatteries.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteries.Border.RightColor = System.Drawing.Color.Black;
            this.shapeBatteries.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteries.Border.TopColor = System.Drawing.Color.Black;
            this.shapeBatteries.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeBatteries.Height = 0.31F;
            this.shapeBatteries.Left = 1.45F;
            this.shapeBatteries.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteries.Name = "shapeBatteries";
            this.shapeBatteries.RoundingRadius = 9.999999F;
            this.shapeBatteries.Top = 0.27F;
            this.shapeBatteries.Width = 1.4F;
            // 
            // shapeAvgUsage
            // 
            this.shapeAvgUsage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.shapeAvgUsage.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAvgUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgUsage.Height = 0.7F;
            this.shapeAvgUsage.Left = 2.95F;
            this.shapeAvgUsage.LineWeight = 3F;
            this.shapeAvgUsage.Name = "shapeAvgUsage";
            this.shapeAvgUsage.RoundingRadius = 40F;
            this.shapeAvgUsage.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeAvgUsage.Top = 0F;
            this.shapeAvgUsage.Width = 4.55F;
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
            this.shapeBatteriesHeader.Height = 0.31F;
            this.shapeBatteriesHeader.Left = 0.05F;
            this.shapeBatteriesHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeBatteriesHeader.Name = "shapeBatteriesHeader";
            this.shapeBatteriesHeader.RoundingRadius = 9.999999F;
            this.shapeBatteriesHeader.Top = 0.27F;
            this.shapeBatteriesHeader.Width = 1.4F;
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
            this.subReportAverageInput.Height = 1.5F;
            this.subReportAverageInput.Left = 0F;
            this.subReportAverageInput.Name = "subReportAverageInput";
            this.subReportAverageInput.Report = null;
            this.subReportAverageInput.Top = 0.75F;
            this.subReportAverageInput.Width = 2.9F;
            // 
            // subReportT2
            // 
            this.subReportT2.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportT2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportT2.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportT2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportT2.Border.RightColor = System.Drawing.Color.Black;
            this.subReportT2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportT2.Border.TopColor = System.Drawing.Color.Black;
            this.subReportT2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportT2.CloseBorder = false;
            this.subReportT2.Height = 1.5F;
            this.subReportT2.Left = 2.95F;
            this.subReportT2.Name = "subReportT2";
            this.subReportT2.Report = null;
            this.subReportT2.ReportName = "T2";
            this.subReportT2.Top = 0.75F;
            this.subReportT2.Visible = false;
            this.subReportT2.Width = 1.9F;
            // 
            // subSweepTechnology
            // 
            this.subSweepTechnology.Border.BottomColor = System.Drawing.Color.Black;
            this.subSweepTechnology.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subSweepTechnology.Border.LeftColor = System.Drawing.Color.Black;
            this.subSweepTechnology.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subSweepTechnology.Border.RightColor = System.Drawing.Color.Black;
            this.subSweepTechnology.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subSweepTechnology.Border.TopColor = System.Drawing.Color.Black;
            this.subSweepTechnology.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subSweepTechnology.CloseBorder = false;
            this.subSweepTechnology.Height = 1.5F;
            this.subSweepTechnology.Left = 4.9F;
            this.subSweepTechnology.Name = "subSweepTechnology";
            this.subSweepTechnology.Report = null;
            this.subSweepTechnology.ReportName = "SweepTechnology";
            this.subSweepTechnology.Top = 0.75F;
            this.subSweepTechnology.Width = 2.6F;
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
            this.shapeAvgUsageDetail.Height = 0.16F;
            this.shapeAvgUsageDetail.Left = 4.5F;
            this.shapeAvgUsageDetail.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgUsageDetail.Name = "shapeAvgUsageDetail";
            this.shapeAvgUsageDetail.RoundingRadius = 9.999999F;
            this.shapeAvgUsageDetail.Top = 0.27F;
            this.shapeAvgUsageDetail.Width = 2.95F;
            // 
            // shapePerDay
            // 
            this.shapePerDay.Border.BottomColor = System.Drawing.Color.Black;
            this.shapePerDay.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapePerDay.Border.LeftColor = System.Drawing.Color.Black;
            this.shapePerDay.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapePerDay.Border.RightColor = System.Drawing.Color.Black;
            this.shapePerDay.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapePerDay.Border.TopColor = System.Drawing.Color.Black;
            this.shapePerDay.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapePerDay.Height = 0.16F;
            this.shapePerDay.Left = 3F;
            this.shapePerDay.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapePerDay.Name = "shapePerDay";
            this.shapePerDay.RoundingRadius = 9.999999F;
            this.shapePerDay.Top = 0.27F;
            this.shapePerDay.Width = 1.5F;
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
            this.shapeFullDataLog.Height = 0.16F;
            this.shapeFullDataLog.Left = 0.05F;
            this.shapeFullDataLog.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeFullDataLog.Name = "shapeFullDataLog";
            this.shapeFullDataLog.RoundingRadius = 9.999999F;
            this.shapeFullDataLog.Top = 0.27F;
            this.shapeFullDataLog.Width = 2.79F;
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
            this.shapeLast4Batteries.Height = 0.16F;
            this.shapeLast4Batteries.Left = 0.05F;
            this.shapeLast4Batteries.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeLast4Batteries.Name = "shapeLast4Batteries";
            this.shapeLast4Batteries.RoundingRadius = 9.999999F;
            this.shapeLast4Batteries.Top = 0.43F;
            this.shapeLast4Batteries.Width = 2.79F;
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
            this.lblBatteryLife.Height = 0.2F;
            this.lblBatteryLife.HyperLink = null;
            this.lblBatteryLife.Left = 0.1F;
            this.lblBatteryLife.Name = "lblBatteryLife";
            this.lblBatteryLife.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
            this.lblBatteryLife.Text = "Battery Life";
            this.lblBatteryLife.Top = 0.05F;
            this.lblBatteryLife.Width = 2F;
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
            this.lblFullDataLog.Left = 0.1F;
            this.lblFullDataLog.Name = "lblFullDataLog";
            this.lblFullDataLog.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblFullDataLog.Text = "Full Data Log";
            this.lblFullDataLog.Top = 0.28F;
            this.lblFullDataLog.Width = 1.3F;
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
            this.lblLast4Batteries.Left = 0.1F;
            this.lblLast4Batteries.Name = "lblLast4Batteries";
            this.lblLast4Batteries.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblLast4Batteries.Text = "Last 4 Batteries";
            this.lblLast4Batteries.Top = 0.44F;
            this.lblLast4Batteries.Width = 1.3F;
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
            this.lblFullDataLogValue.Style = "font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblFullDataLogValue.Text = "";
            this.lblFullDataLogValue.Top = 0.28F;
            this.lblFullDataLogValue.Width = 1.3F;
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
            this.lblLast4BatteriesValue.Style = "font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblLast4BatteriesValue.Text = "";
            this.lblLast4BatteriesValue.Top = 0.44F;
            this.lblLast4BatteriesValue.Width = 1.3F;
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
            this.lblPerDayValue.Left = 4.55F;
            this.lblPerDayValue.Name = "lblPerDayValue";
            this.lblPerDayValue.Style = "font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblPerDayValue.Text = "";
            this.lblPerDayValue.Top = 0.28F;
            this.lblPerDayValue.Width = 2.85F;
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
            this.lblPerDay.Left = 3.05F;
            this.lblPerDay.Name = "lblPerDay";
            this.lblPerDay.Style = "font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblPerDay.Text = "Per Day";
            this.lblPerDay.Top = 0.28F;
            this.lblPerDay.Width = 1.4F;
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
            this.lblAverageUsage.Height = 0.1875F;
            this.lblAverageUsage.HyperLink = null;
            this.lblAverageUsage.Left = 3.0625F;
            this.lblAverageUsage.Name = "lblAverageUsage";
            this.lblAverageUsage.Style = "font-weight: bold; font-size: 11pt; vertical-align: middle; ";
            this.lblAverageUsage.Text = "Average Usage";
            this.lblAverageUsage.Top = 0.0625F;
            this.lblAverageUsage.Width = 3.59375F;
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
            this.groupFooter.Height = 1.25F;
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
            this.subReportDirectionalUsage.Height = 1.2F;
            this.subReportDirectionalUsage.Left = 0F;
            this.subReportDirectionalUsage.Name = "subReportDirectionalUsage";
            this.subReportDirectionalUsage.Report = null;
            this.subReportDirectionalUsage.Top = 0F;
            this.subReportDirectionalUsage.Visible = false;
            this.subReportDirectionalUsage.Width = 2.9F;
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
            this.subReportSelfDiag.Height = 1.2F;
            this.subReportSelfDiag.Left = 2.95F;
            this.subReportSelfDiag.Name = "subReportSelfDiag";
            this.subReportSelfDiag.Report = null;
            this.subReportSelfDiag.Top = 0F;
            this.subReportSelfDiag.Visible = false;
            this.subReportSelfDiag.Width = 4.55F;
            // 
            // CommonData
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.CommonDataReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblBatteryLife)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4Batteries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFullDataLogValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLast4BatteriesValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDayValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPerDay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

    }

}
