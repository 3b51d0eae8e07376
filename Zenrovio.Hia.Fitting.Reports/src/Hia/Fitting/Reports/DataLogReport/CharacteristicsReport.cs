/*
 * Prints the characteristics part of a data log report, one group per hearing instrument side. The
 * report is bound to an XML data source whose records carry an @haInstrumentID attribute. Format
 * handlers run in section order and share state through _instrumentID. The group header parses the
 * side and builds the branded header. The helper header sets the ear caption, and each detail
 * record builds the common-data, memory and feature sub-reports from its own XML. The footer shows
 * or collapses the Environmental Adaptation band by device family.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class CharacteristicsReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Filled by Localize and read by groupHeaderHelper_Format, which chooses one of these two
        /// captions per group.
        /// </summary>
        private string _leftEar = string.Empty;
        private string _rightEar = string.Empty;

        /// <summary>
        /// Reloaded into a new data source for every group, so each side's header reads the same
        /// header XML.
        /// </summary>
        private string _xmlHeader;
        private string _xmlData;
        /// <summary>
        /// Holds the current detail record's XML; it is replaced on every detail record before any
        /// sub-report is built.
        /// </summary>
        private string m_outerXml = string.Empty;
        /// <summary>
        /// Side of the current group, set in characteristicsReportGH_Format and read by every later
        /// handler, so those handlers depend on the group header having formatted first.
        /// </summary>
        private Side _instrumentID;
        /// <summary>
        /// Passed unchanged to each new ReportHeader.
        /// </summary>
        private Image _reportHeaderLogo;
        /// <summary>
        /// Supplies both instruments, the device-family and feature checks, and the image provider
        /// for the common-data sub-reports.
        /// </summary>
        private DataLogReportData _data;

        /// <summary>
        /// The report must be built with header XML, data XML, logo and report data; the private
        /// constructor only lays out the designer sections.
        /// </summary>
        internal CharacteristicsReport(string xmlHeader, string xmlData, Image reportHeaderLogo, DataLogReportData data)
            : this()
        {
            _xmlHeader = xmlHeader;
            _xmlData = xmlData;
            _reportHeaderLogo = reportHeaderLogo;
            _data = data;

            // Localize runs after the designer sets the default English captions, so it replaces
            // them, and the ear captions are ready before the first group is formatted.
            Localize(this);
        }

        #region Active Reports Designer generated code

        /// <summary>
        /// Reached only through the public constructor's this() call, so the sections exist before
        /// any field is set.
        /// </summary>
        private CharacteristicsReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Whatever target is passed, this changes only this report's own controls and fields. The
        /// ear captions are stored rather than assigned because one label shows either of them per
        /// group.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            this.lblDataLogDates.Text = AudiologyTranslator.GetString((AudiologyStringKeys)1636969);//Data Log Dates:
            this.lblSerialNumber.Text = AudiologyTranslator.GetString((AudiologyStringKeys)1636901);//Serial Number:
            this.lblFirmware.Text = AudiologyTranslator.GetString((AudiologyStringKeys)1636996);//Firmware:
            _leftEar = AudiologyTranslator.GetString((AudiologyStringKeys)1636896);//Left Ear:
            _rightEar = AudiologyTranslator.GetString((AudiologyStringKeys)1636900);//Right Ear:
        }

        /// <summary>
        /// Gets the active instruments based on the selected HAInstrument ID. This should prevent duplicate data from being shown.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IAudiologyInstrument> GetActiveInstruments()
        {
            // The iterator runs lazily, so SideHelper reads _instrumentID as it stands when
            // enumeration starts, not when the method is called.
            SideHelper side = new SideHelper(_instrumentID);
            if (side.IsSideIncluded(Side.Right))
            {
                yield return _data.CommonReportData.RightInstrument;
            }
            if (side.IsSideIncluded(Side.Left))
            {
                yield return _data.CommonReportData.LeftInstrument;
            }
        }

        private void characteristicsReportGH_Format(object sender, EventArgs e)
        {
            // Format runs once per haInstrumentID group; the current node of the XML source is the
            // record that opened the group, so the side is read from it before any sub-report is
            // built.
            XmlNode node = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList[((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).CurrentPosition];
            // The attribute's first child is its text node. Enum.Parse accepts either a member
            // name or a numeric string, and a number naming no member still parses, so the catch
            // below only handles text that is neither.
            string value = node.Attributes["haInstrumentID"].FirstChild.InnerText;

            // Side 0 is the fallback when the attribute cannot be parsed, and every later branch
            // and lookup in this group then runs with that value.
            _instrumentID = 0;
            try
            {
                _instrumentID = (Side)Enum.Parse(typeof(Side), value);
            }
            // invalid value will cause exception, so reset to prevent error
            catch (ArgumentException)
            {
                _instrumentID = 0;
            }

            DataDynamics.ActiveReports.DataSources.XMLDataSource ds = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            //the packaged report is already at the correct node - "//ns:headerData"
            ds.RecordsetPattern = "//ns:headerData";
            ds.LoadXML(_xmlHeader);

            // A new header sub-report is built for each group so the branded header carries the
            // side just parsed and not the previous group's.
            this.subReportCharacteristicsHeader.Report = new ReportHeader(_instrumentID, Report.DataLogReport, _reportHeaderLogo);
            // The source is attached after Report is replaced, so it belongs to the new header
            // instance.
            this.subReportCharacteristicsHeader.Report.DataSource = ds;
        }

        private void groupHeaderHelper_Format(object sender, EventArgs e)
        {
            // The label is bound to @haInstrumentID, and clearing it here means the raw attribute
            // text is replaced by a caption or left blank. It also stops a previous group's
            // caption from carrying over.
            this.lblHAInstrumentID.Text = string.Empty;
            // Only Left and Right get an ear caption; Both and any unparsed value leave the label
            // empty.
            switch (_instrumentID)
            {
                case Side.Left:
                    this.lblHAInstrumentID.Text = _leftEar;
                    break;
                case Side.Right:
                    this.lblHAInstrumentID.Text = _rightEar;
                    break;
                case Side.Both:
                default:
                    break;
            }

            // The caption labels are hidden when the bound value is empty or only spaces, so no
            // bare "Firmware:" or "Serial Number:" prints without a value.
            lblFirmware.Visible = !ReportTools.StringIsNullOrEmptySpaces(textBoxFirmware.Text);
            lblSerialNumber.Visible = !ReportTools.StringIsNullOrEmptySpaces(lblSerialNumberValue.Text);
        }

        /// <summary>
        /// The record's XML is captured once and loaded into four separate data sources, one per
        /// sub-report. Each source selects its own subtree through RecordsetPattern, so one record
        /// feeds several tables.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            XmlNode node = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList[((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).CurrentPosition];
            m_outerXml = node.OuterXml;

            DataDynamics.ActiveReports.DataSources.XMLDataSource ds = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            ds.RecordsetPattern = "//ns:haInstrumentCommonData";
            ds.LoadXML(m_outerXml);

            // Opal and TopazTwo share one common-data layout; the checks run in this order, so a
            // device matching both an Opal/TopazTwo test and IsTopaz gets the TopazTwo report.
            if (_data.CommonReportData.IsOpal(_instrumentID) || _data.CommonReportData.IsTopazTwo(_instrumentID))
            {
                this.subRepCommonData.Report = new Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo.CommonData(_instrumentID, _data.DataLogImageProvider);
                this.subRepCommonData.Report.DataSource = ds;
            }
            else if (_data.CommonReportData.IsTopaz(_instrumentID))
            {
                this.subRepCommonData.Report = new TopazOneCommonDataReport(_instrumentID, _data.DataLogImageProvider);
                this.subRepCommonData.Report.DataSource = ds;
            }
            else
            {
                // Any side other than Right resolves to the left instrument in GetInstrument, so a
                // parse fallback of 0 or Both reads the left device's product type.
                var productType = GetInstrument(_instrumentID).Definition.AudiologyInstrumentConfig.ProductType;
                this.subRepCommonData.Report = new CommonDataReport(_instrumentID, productType);
                this.subRepCommonData.Report.DataSource = ds;
            }

            // Computed once per detail record and passed to the memory sub-report; the footer
            // handler looks the colour up again on its own.
            Color headerColor = ServiceUtils.GetInstrumentColorByID(_instrumentID);

            ds = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            //the packaged report is already at the correct node - "//ns:memoriesData"
            ds.RecordsetPattern = "//ns:memoriesData";
            ds.LoadXML(m_outerXml);

            // The support check is made for the group side, so the memory sub-report is built
            // only when that side's instrument supports single-mic noise reduction.
            bool isNoiseReductionSupported = _data.CommonReportData.IsSingleMicNoiseReductionSupported(_instrumentID);

            if (isNoiseReductionSupported)
            {
                // First() takes the right instrument whenever the selection includes Right, so
                // with both ears selected the text comes from the right device; with no side
                // included it throws.
                string noiseReductionText = GetActiveInstruments().First().GetTranslatedSynonym(Synonyms.NoiseSystemNameBase);
                // Tinnitus support is also checked for the group side. The memory report receives
                // the raw record XML as well as a data source.
                subMemoryReport.Report = new MemorySetReportShape(m_outerXml, headerColor, noiseReductionText, _data.CommonReportData.IsTinnitusSupported(_instrumentID));
                subMemoryReport.Report.DataSource = ds;
            }

            ds = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            // The descendant pattern matches inactiveFeatureData elements at any depth under
            // featuresData. Each match becomes one row of the inactive features table.
            ds.RecordsetPattern = "//ns:featuresData//ns:inactiveFeaturesData//ns:inactiveFeatureData";
            ds.LoadXML(m_outerXml);

            this.subReportInActiveFeatures.Report = new InactiveFeaturesReport();
            this.subReportInActiveFeatures.Report.DataSource = ds;


            ds = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            // Same pattern shape as above, selecting adaptiveFeatureData rows for the adaptive
            // table.
            ds.RecordsetPattern = "//ns:featuresData//ns:adaptiveFeaturesData//ns:adaptiveFeatureData";
            ds.LoadXML(m_outerXml);

            this.subReportAdaptiveFeatures.Report = new AdaptiveFeaturesReport(_instrumentID);
            this.subReportAdaptiveFeatures.Report.DataSource = ds;

            // Only one family of tables is shown per device: memory settings for Opal/TopazTwo,
            // inactive and adaptive feature tables for all others. The hidden sub-reports still
            // receive a data source.
            if (_data.CommonReportData.IsOpal(_instrumentID) || _data.CommonReportData.IsTopazTwo(_instrumentID))
            {
                this.subMemoryReport.Visible = true;
                this.subReportInActiveFeatures.Visible = false;
                this.subReportAdaptiveFeatures.Visible = false;
            }
            else
            {
                this.subReportInActiveFeatures.Visible = true;
                this.subReportAdaptiveFeatures.Visible = true;
                this.subMemoryReport.Visible = false;
            }
        }

        private void groupFooterTopazCharacteristicsHeader_Format(object sender, EventArgs e)
        {
            // These checks take no side argument, unlike the checks in detail_Format, so the
            // footer is decided by the report's device data as a whole and not by the current
            // group.
            if(_data.CommonReportData.IsOpal()||_data.CommonReportData.IsTopazTwo())
            {
                //hide empty space reserved for group header
                groupFooterTopazCharacteristicsHeader.Height = 0;
                groupFooterTopazCharacteristicsHeader.Visible = false;
            }
            // Opal passes both checks, so its footer is first collapsed and then styled; the
            // styling has no visible effect because the height and visibility are left at zero.
            if (_data.CommonReportData.IsOpal() || _data.CommonReportData.IsTopaz())
            {
                labelEnvironmentalAdaptation.Text = GetActiveInstruments().First().GetTranslatedSynonym(Synonyms.EnvironmentalAdaptation);// "Environmental Adaptation";
                labelEnvironmentalAdaptation.ForeColor = DataLogColors.TextColors.WhiteText;
                // Uses the side last parsed in characteristicsReportGH_Format, the same colour
                // source as the memory sub-report.
                shapeEnvironmentalAdaptationBackground.BackColor = ServiceUtils.GetInstrumentColorByID(_instrumentID);
            }
            else
            {
                // Devices that are neither Opal nor Topaz get no Environmental Adaptation band;
                // height 0 keeps the hidden footer from reserving its 0.198 in of space.
                groupFooterTopazCharacteristicsHeader.Height = 0;
                groupFooterTopazCharacteristicsHeader.Visible = false;
            }
        }

        private IAudiologyInstrument GetInstrument(Side side)
        {
            // Every side except Right falls to the left instrument, including Both and 0.
            switch (side)
            {
                case Side.Right:
                    return _data.CommonReportData.RightInstrument;
                default:
                    return _data.CommonReportData.LeftInstrument;
            }
        }

        /// <summary>
        /// InitializeComponent never assigns components, so the null check lets disposal proceed
        /// when it was never set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
          if(disposing && (this.components != null))
            this.components.Dispose();
          base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every section and control, wires the four Format handlers, and fixes the print
        /// order by Sections.Add: headers from groupHeaderStart inward to detail, then footers in
        /// reverse. The page is 8.27 by 11.69 in with a 7.5 in print width, matching each
        /// sub-report's 7.5 in width.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CharacteristicsReport));
            this.subRepCommonData = new DataDynamics.ActiveReports.SubReport();
            this.groupHeaderStart = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterHeaderStart = new DataDynamics.ActiveReports.GroupFooter();
            this.characteristicsReportGH = new DataDynamics.ActiveReports.GroupHeader();
            this.subReportCharacteristicsHeader = new DataDynamics.ActiveReports.SubReport();
            this.characteristicsReportGF = new DataDynamics.ActiveReports.GroupFooter();
            this.subReportInActiveFeatures = new DataDynamics.ActiveReports.SubReport();
            this.subReportAdaptiveFeatures = new DataDynamics.ActiveReports.SubReport();
            this.subMemoryReport = new DataDynamics.ActiveReports.SubReport();
            this.groupHeaderHelper = new DataDynamics.ActiveReports.GroupHeader();
            this.lblDataLogDates = new DataDynamics.ActiveReports.Label();
            this.lblDataLogDatesValue = new DataDynamics.ActiveReports.Label();
            this.lblHAInstrumentID = new DataDynamics.ActiveReports.Label();
            this.lblHAInstrumentModel = new DataDynamics.ActiveReports.Label();
            this.lblSerialNumber = new DataDynamics.ActiveReports.Label();
            this.lblSerialNumberValue = new DataDynamics.ActiveReports.Label();
            this.lblFirmware = new DataDynamics.ActiveReports.Label();
            this.textBoxFirmware = new DataDynamics.ActiveReports.TextBox();
            this.groupFooterHelper = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderTopazCharacteristicsHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterTopazCharacteristicsHeader = new DataDynamics.ActiveReports.GroupFooter();
            this.shapeEnvironmentalAdaptationBackground = new DataDynamics.ActiveReports.Shape();
            this.labelEnvironmentalAdaptation = new DataDynamics.ActiveReports.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDatesValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentModel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumberValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFirmware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFirmware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelEnvironmentalAdaptation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {this.subRepCommonData});
            this.detail.Height = 2F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // subRepCommonData
            // 
            this.subRepCommonData.CloseBorder = false;
            this.subRepCommonData.Height = 2F;
            this.subRepCommonData.Left = 0F;
            this.subRepCommonData.Name = "subRepCommonData";
            this.subRepCommonData.Report = null;
            this.subRepCommonData.ReportName = "CommonDataReport";
            this.subRepCommonData.Top = 0F;
            this.subRepCommonData.Width = 7.5F;
            // 
            // groupHeaderStart
            // 
            this.groupHeaderStart.CanShrink = true;
            this.groupHeaderStart.DataField = "@haInstrumentID";
            this.groupHeaderStart.Height = 0F;
            this.groupHeaderStart.KeepTogether = true;
            this.groupHeaderStart.Name = "groupHeaderStart";
            // 
            // groupFooterHeaderStart
            // 
            this.groupFooterHeaderStart.Height = 0F;
            this.groupFooterHeaderStart.KeepTogether = true;
            this.groupFooterHeaderStart.Name = "groupFooterHeaderStart";
            this.groupFooterHeaderStart.PrintAtBottom = true;
            // 
            // characteristicsReportGH
            // 
            this.characteristicsReportGH.CanGrow = false;
            this.characteristicsReportGH.ColumnLayout = false;
            this.characteristicsReportGH.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {this.subReportCharacteristicsHeader});
            this.characteristicsReportGH.Height = 0.75F;
            this.characteristicsReportGH.KeepTogether = true;
            this.characteristicsReportGH.Name = "characteristicsReportGH";
            this.characteristicsReportGH.UnderlayNext = true;
            this.characteristicsReportGH.Format += new System.EventHandler(this.characteristicsReportGH_Format);
            // 
            // subReportCharacteristicsHeader
            // 
            this.subReportCharacteristicsHeader.CloseBorder = false;
            this.subReportCharacteristicsHeader.Height = 0.75F;
            this.subReportCharacteristicsHeader.Left = 0F;
            this.subReportCharacteristicsHeader.Name = "subReportCharacteristicsHeader";
            this.subReportCharacteristicsHeader.Report = null;
            this.subReportCharacteristicsHeader.Top = 0F;
            this.subReportCharacteristicsHeader.Width = 7.5F;
            // 
            // characteristicsReportGF
            // 
            this.characteristicsReportGF.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {this.subReportInActiveFeatures, this.subReportAdaptiveFeatures, this.subMemoryReport});
            this.characteristicsReportGF.Height = 1.2F;
            this.characteristicsReportGF.KeepTogether = true;
            this.characteristicsReportGF.Name = "characteristicsReportGF";
            // 
            // subReportInActiveFeatures
            // 
            this.subReportInActiveFeatures.CloseBorder = false;
            this.subReportInActiveFeatures.Height = 0.6000001F;
            this.subReportInActiveFeatures.Left = 0F;
            this.subReportInActiveFeatures.Name = "subReportInActiveFeatures";
            this.subReportInActiveFeatures.Report = null;
            this.subReportInActiveFeatures.Top = 0.5F;
            this.subReportInActiveFeatures.Width = 7.5F;
            // 
            // subReportAdaptiveFeatures
            // 
            this.subReportAdaptiveFeatures.CloseBorder = false;
            this.subReportAdaptiveFeatures.Height = 0.5F;
            this.subReportAdaptiveFeatures.Left = 0F;
            this.subReportAdaptiveFeatures.Name = "subReportAdaptiveFeatures";
            this.subReportAdaptiveFeatures.Report = null;
            this.subReportAdaptiveFeatures.ReportName = "AdaptiveFeaturesReport";
            this.subReportAdaptiveFeatures.Top = 0F;
            this.subReportAdaptiveFeatures.Width = 7.5F;
            // 
            // subMemoryReport
            // 
            this.subMemoryReport.CloseBorder = false;
            this.subMemoryReport.Height = 0.5F;
            this.subMemoryReport.Left = 0F;
            this.subMemoryReport.Name = "subMemoryReport";
            this.subMemoryReport.Report = null;
            this.subMemoryReport.ReportName = "subMemoryReport";
            this.subMemoryReport.Top = 0F;
            this.subMemoryReport.Width = 7.5F;
            // 
            // groupHeaderHelper
            // 
            this.groupHeaderHelper.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {this.lblDataLogDates, this.lblDataLogDatesValue, this.lblHAInstrumentID, this.lblHAInstrumentModel, this.lblSerialNumber, this.lblSerialNumberValue, this.lblFirmware, this.textBoxFirmware});
            this.groupHeaderHelper.Height = 0.75F;
            this.groupHeaderHelper.Name = "groupHeaderHelper";
            this.groupHeaderHelper.Format += new System.EventHandler(this.groupHeaderHelper_Format);
            // 
            // lblDataLogDates
            // 
            this.lblDataLogDates.Height = 0.15F;
            this.lblDataLogDates.HyperLink = null;
            this.lblDataLogDates.Left = 4F;
            this.lblDataLogDates.Name = "lblDataLogDates";
            this.lblDataLogDates.Style = "color: White; font-size: 8pt; font-weight: bold";
            this.lblDataLogDates.Text = "Data Log Dates:";
            this.lblDataLogDates.Top = 0.5F;
            this.lblDataLogDates.Width = 1F;
            // 
            // lblDataLogDatesValue
            // 
            this.lblDataLogDatesValue.DataField = "ns:dataLogDates//@dates";
            this.lblDataLogDatesValue.Height = 0.15F;
            this.lblDataLogDatesValue.HyperLink = null;
            this.lblDataLogDatesValue.Left = 5F;
            this.lblDataLogDatesValue.Name = "lblDataLogDatesValue";
            this.lblDataLogDatesValue.Style = "color: White; font-size: 8pt; white-space: nowrap";
            this.lblDataLogDatesValue.Text = null;
            this.lblDataLogDatesValue.Top = 0.5F;
            this.lblDataLogDatesValue.Width = 1.4F;
            // 
            // lblHAInstrumentID
            // 
            this.lblHAInstrumentID.DataField = "@haInstrumentID";
            this.lblHAInstrumentID.Height = 0.15F;
            this.lblHAInstrumentID.HyperLink = null;
            this.lblHAInstrumentID.Left = 4F;
            this.lblHAInstrumentID.Name = "lblHAInstrumentID";
            this.lblHAInstrumentID.Style = "color: White; font-size: 8pt; font-weight: bold";
            this.lblHAInstrumentID.Text = null;
            this.lblHAInstrumentID.Top = 0.05F;
            this.lblHAInstrumentID.Width = 1F;
            // 
            // lblHAInstrumentModel
            // 
            this.lblHAInstrumentModel.DataField = "@haInstrumentModel";
            this.lblHAInstrumentModel.Height = 0.15F;
            this.lblHAInstrumentModel.HyperLink = null;
            this.lblHAInstrumentModel.Left = 5F;
            this.lblHAInstrumentModel.Name = "lblHAInstrumentModel";
            this.lblHAInstrumentModel.Style = "color: White; font-size: 8pt; white-space: nowrap";
            this.lblHAInstrumentModel.Text = null;
            this.lblHAInstrumentModel.Top = 0.05F;
            this.lblHAInstrumentModel.Width = 2.1F;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Height = 0.15F;
            this.lblSerialNumber.HyperLink = null;
            this.lblSerialNumber.Left = 4F;
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Style = "color: White; font-size: 8pt; font-weight: bold";
            this.lblSerialNumber.Text = "Serial #:";
            this.lblSerialNumber.Top = 0.2F;
            this.lblSerialNumber.Width = 1F;
            // 
            // lblSerialNumberValue
            // 
            this.lblSerialNumberValue.DataField = "@haInstrumentSerialNumber";
            this.lblSerialNumberValue.Height = 0.15F;
            this.lblSerialNumberValue.HyperLink = null;
            this.lblSerialNumberValue.Left = 5F;
            this.lblSerialNumberValue.Name = "lblSerialNumberValue";
            this.lblSerialNumberValue.Style = "color: White; font-size: 8pt";
            this.lblSerialNumberValue.Text = null;
            this.lblSerialNumberValue.Top = 0.2F;
            this.lblSerialNumberValue.Width = 1.25F;
            // 
            // lblFirmware
            // 
            this.lblFirmware.Height = 0.15F;
            this.lblFirmware.HyperLink = null;
            this.lblFirmware.Left = 6.15F;
            this.lblFirmware.MultiLine = false;
            this.lblFirmware.Name = "lblFirmware";
            this.lblFirmware.Style = "color: White; font-size: 8pt; font-weight: bold; white-space: nowrap";
            this.lblFirmware.Text = null;
            this.lblFirmware.Top = 0.2F;
            this.lblFirmware.Width = 0.35F;
            // 
            // textBoxFirmware
            // 
            this.textBoxFirmware.CanGrow = false;
            this.textBoxFirmware.DataField = "@haInstrumentFirmwareVersion";
            this.textBoxFirmware.Height = 0.15F;
            this.textBoxFirmware.Left = 6.5F;
            this.textBoxFirmware.MultiLine = false;
            this.textBoxFirmware.Name = "textBoxFirmware";
            this.textBoxFirmware.Style = "color: White; font-size: 8pt; white-space: nowrap";
            this.textBoxFirmware.Text = null;
            this.textBoxFirmware.Top = 0.2F;
            this.textBoxFirmware.Width = 0.5F;
            // 
            // groupFooterHelper
            // 
            this.groupFooterHelper.Height = 0F;
            this.groupFooterHelper.Name = "groupFooterHelper";
            this.groupFooterHelper.Visible = false;
            // 
            // groupHeaderTopazCharacteristicsHeader
            // 
            this.groupHeaderTopazCharacteristicsHeader.Height = 0F;
            this.groupHeaderTopazCharacteristicsHeader.Name = "groupHeaderTopazCharacteristicsHeader";
            this.groupHeaderTopazCharacteristicsHeader.Visible = false;
            // 
            // groupFooterTopazCharacteristicsHeader
            // 
            this.groupFooterTopazCharacteristicsHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {this.shapeEnvironmentalAdaptationBackground, this.labelEnvironmentalAdaptation});
            this.groupFooterTopazCharacteristicsHeader.Height = 0.198F;
            this.groupFooterTopazCharacteristicsHeader.Name = "groupFooterTopazCharacteristicsHeader";
            this.groupFooterTopazCharacteristicsHeader.Format += new System.EventHandler(this.groupFooterTopazCharacteristicsHeader_Format);
            // 
            // shapeEnvironmentalAdaptationBackground
            // 
            this.shapeEnvironmentalAdaptationBackground.Height = 0.198F;
            this.shapeEnvironmentalAdaptationBackground.Left = 0F;
            this.shapeEnvironmentalAdaptationBackground.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeEnvironmentalAdaptationBackground.Name = "shapeEnvironmentalAdaptationBackground";
            this.shapeEnvironmentalAdaptationBackground.RoundingRadius = 9.999999F;
            this.shapeEnvironmentalAdaptationBackground.Top = 0F;
            this.shapeEnvironmentalAdaptationBackground.Width = 7.5F;
            // 
            // labelEnvironmentalAdaptation
            // 
            this.labelEnvironmentalAdaptation.Height = 0.1875F;
            this.labelEnvironmentalAdaptation.HyperLink = null;
            this.labelEnvironmentalAdaptation.Left = 0.0625F;
            this.labelEnvironmentalAdaptation.Name = "labelEnvironmentalAdaptation";
            this.labelEnvironmentalAdaptation.Style = "font-size: 8.25pt; font-weight: bold; vertical-align: middle; ddo-char-set: 0";
            this.labelEnvironmentalAdaptation.Text = "Environmental Adaptation";
            this.labelEnvironmentalAdaptation.Top = 0F;
            this.labelEnvironmentalAdaptation.Width = 7.375F;
            // 
            // CharacteristicsReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeaderStart);
            this.Sections.Add(this.characteristicsReportGH);
            this.Sections.Add(this.groupHeaderTopazCharacteristicsHeader);
            this.Sections.Add(this.groupHeaderHelper);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterHelper);
            this.Sections.Add(this.groupFooterTopazCharacteristicsHeader);
            this.Sections.Add(this.characteristicsReportGF);
            this.Sections.Add(this.groupFooterHeaderStart);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fon" +
                            "t-size: 10pt; color: Black", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: itali" +
                            "c", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDatesValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentModel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumberValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFirmware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFirmware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelEnvironmentalAdaptation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private DataDynamics.ActiveReports.GroupHeader groupHeaderStart;
        private DataDynamics.ActiveReports.GroupFooter groupFooterHeaderStart;
        /// <summary>
        /// UnderlayNext lets the following section print in the same vertical space as this 0.75 in
        /// header.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader characteristicsReportGH;
        /// <summary>
        /// Holds the three table sub-reports; memory and adaptive both sit at Top 0, and
        /// detail_Format's visibility switch decides which tables occupy that space.
        /// </summary>
        private DataDynamics.ActiveReports.GroupFooter characteristicsReportGF;
        /// <summary>
        /// Its Report is replaced on every detail record with one of three common-data layouts.
        /// </summary>
        private DataDynamics.ActiveReports.SubReport subRepCommonData;
        private DataDynamics.ActiveReports.SubReport subReportInActiveFeatures;
        private DataDynamics.ActiveReports.SubReport subReportAdaptiveFeatures;
        private DataDynamics.ActiveReports.SubReport subReportCharacteristicsHeader;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderHelper;
        private DataDynamics.ActiveReports.Label lblDataLogDates;
        private DataDynamics.ActiveReports.Label lblDataLogDatesValue;
        private DataDynamics.ActiveReports.Label lblHAInstrumentID;
        private DataDynamics.ActiveReports.Label lblHAInstrumentModel;
        private DataDynamics.ActiveReports.Label lblSerialNumber;
        private DataDynamics.ActiveReports.Label lblSerialNumberValue;
        private DataDynamics.ActiveReports.GroupFooter groupFooterHelper;
        private DataDynamics.ActiveReports.Label lblFirmware;
        /// <summary>
        /// Its bound text is read in groupHeaderHelper_Format to decide whether lblFirmware shows.
        /// </summary>
        private DataDynamics.ActiveReports.TextBox textBoxFirmware;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderTopazCharacteristicsHeader;
        /// <summary>
        /// Its height of 0.198 in is set to 0 whenever the Environmental Adaptation band is hidden.
        /// </summary>
        private DataDynamics.ActiveReports.GroupFooter groupFooterTopazCharacteristicsHeader;
        private DataDynamics.ActiveReports.Shape shapeEnvironmentalAdaptationBackground;
        private DataDynamics.ActiveReports.Label labelEnvironmentalAdaptation;
        private DataDynamics.ActiveReports.SubReport subMemoryReport;
        private Container components;
    }

    #endregion
}
