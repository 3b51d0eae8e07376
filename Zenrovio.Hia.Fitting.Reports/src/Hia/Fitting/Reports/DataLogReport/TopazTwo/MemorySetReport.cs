/*
 * Renders one block per memory node: a bold title built from three of the node's attributes, bound
 * volume-change and tinnitus values, and a feature table picked by channel count. detail_Format
 * takes the node for the current row from the parent source's NodeList via memoryNumber, copies
 * that node into its own XMLDataSource and attaches a matching Features*Channels report to
 * subFeatures. The counter is never reset in this class, so one instance serves one pass over one
 * source. The internal constructor is the one that sets caption texts, the band colour and the
 * tinnitus flag.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;

using AudiologyTranslator = Zenrovio.Hia.Audiology.AudiologyTranslator;
using DataLogColors = Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// One detail row per memory node of the caller's XMLDataSource. Each row reads its node by
    /// position, using a counter rather than the current record.
    /// </summary>
    public class MemorySetReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// This is the index into NodeList. It rises by one on each detail Format, so row n reads
        /// node n as long as Format runs once per record in NodeList order.
        /// </summary>
        int memoryNumber = 0;
        /// <summary>
        /// Passed only to the feature reports for 16 channels and fewer, and stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private string _voiceIQLabel;

        private DataDynamics.ActiveReports.Label lblAverageVolumeChange;
        private SubReport subFeatures;
        /// <summary>
        /// Band behind lblGainAdaptation, placed at Top 0.1875 so it sits just under the 0.188-high
        /// title row.
        /// </summary>
        private Shape shapeGaineAdaptaton;
        private DataDynamics.ActiveReports.Label lblGainAdaptation;
        private DataDynamics.ActiveReports.Label lblAverageVCValue;
        private DataDynamics.ActiveReports.Label lblMemoryNamePercent;
        private DataDynamics.ActiveReports.Label lblTinnitusStimulusChange;
        private DataDynamics.ActiveReports.Label lblTinnitusStimulusChangeValue;

        public MemorySetReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The label texts are set here, not in InitializeComponent. The tinnitus flag is read on
        /// every row to hide the tinnitus label and value.
        /// </summary>
        internal MemorySetReport(string voiceIQLabel, bool isTinnitusSupported)
            : this()
        {
            Localize(this);
            // The designer sets no colour for this band, so it gets its colour only on this path.
            shapeGaineAdaptaton.BackColor = DataLogColors.DecorationColors.TableColor;
            _voiceIQLabel = voiceIQLabel;
            _isTinnitusSupported = isTinnitusSupported;
        }

        /// <summary>
        /// Shared height in inches for the title, both captions and both value labels, all at Top
        /// 0.
        /// </summary>
        private const float MemoryTitleHeight = .188f;
        private readonly bool _isTinnitusSupported;

        private void detail_Format(object sender, EventArgs e)
        {
            XMLDataSource channelReportDataSource = new XMLDataSource();
            // load XML data
            channelReportDataSource.RecordsetPattern = "//ns:featuresData";
            // load sub xml into source data
            XmlNode currentNode = ((XMLDataSource)DataSource).NodeList[memoryNumber];

            // Every memory node must carry these three attributes. A missing one makes the indexer
            // return null, and .Value then throws.
            string memoryID = currentNode.Attributes["memoryID"].Value;
            string memoryName = currentNode.Attributes["memoryName"].Value;
            string timeSpendInMemory = currentNode.Attributes["timeSpendInMemory"].Value;

            // The three attribute strings fill format positions 0, 1 and 2 in this order, so the
            // localized text decides where each one appears.
            lblMemoryNamePercent.Text = string.Format(
                CultureInfo.CurrentCulture,
                AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.OthersMemory),
                    memoryID,
                    memoryName,
                    timeSpendInMemory);
            // The label and its value are hidden together, so no caption is left without a number.
            if (!_isTinnitusSupported)
            {
                lblTinnitusStimulusChange.Visible = false;
                lblTinnitusStimulusChangeValue.Visible = false;
            }
            // The control is hidden on every row before the checks. A row whose channel count has
            // no table therefore does not show the report left from an earlier row.
            subFeatures.Visible = false;
            // A memory with no child nodes still gets its title and value labels, but no feature
            // table.
            if ((currentNode != null) && (currentNode.ChildNodes.Count > 0))
            {
                // The channel count is the number of children of the first child node. With 12
                // children, Features12Channels is chosen.
                int channelNumber = currentNode.ChildNodes[0].ChildNodes.Count;
                // Records whether a branch attached a report. Only then is the source assigned,
                // because in the else case subFeatures.Report is null or the previous row's
                // report.
                bool canCreateReport = true;
                // resulting xml string does not equal to the source string. 
                // It adds empty xml attribute string to speechPurified value if field is empty.
                channelReportDataSource.LoadXML(currentNode.OuterXml.Replace(@"speechPurified=""""", @"speechPurified=""" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Others_Unknown) + @""""));
                // Only 24, 20, 16, 12, 10, 8, 6 and 4 channels get a table. Any other count leaves
                // subFeatures without a report.
                if (channelNumber == 24)
                {
                    subFeatures.Report = new Features24Channels();
                }
                else if (channelNumber == 20)
                {
                    subFeatures.Report = new Features20Channels();
                }
                else if (channelNumber == 16)
                {
                    // From 16 channels down, the feature report also takes the VoiceIQ label.
                    subFeatures.Report = new Features16Channels(_voiceIQLabel);
                }
                else if (channelNumber == 12)
                {
                    subFeatures.Report = new Features12Channels(_voiceIQLabel);
                }
                else if (channelNumber == 10)
                {
                    subFeatures.Report = new Features10Channels(_voiceIQLabel);
                }
                else if (channelNumber == 8)
                {
                    subFeatures.Report = new Features8Channels(_voiceIQLabel);
                }
                else if (channelNumber == 6)
                {
                    subFeatures.Report = new Features6Channels(_voiceIQLabel);
                }
                else if (channelNumber == 4)
                {
                    subFeatures.Report = new Features4Channels(_voiceIQLabel);
                }
                else
                {
                    // For example, 14 children fall here and the row shows no table.
                    canCreateReport = false;
                }

                if (canCreateReport)
                {

                    // The sub-report's source holds only this memory's node, so
                    // "//ns:featuresData" matches this memory's features alone.
                    subFeatures.Report.DataSource = channelReportDataSource;
                    subFeatures.Visible = true;
                }
            }

            // The counter advances on every row, including rows with no table, so later rows still
            // map to their own nodes.
            memoryNumber++;
        }
        /// <summary>
        /// The target argument is not used; the three captions are set on this report. It must run
        /// after InitializeComponent has created the labels, or the fields are still null.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblGainAdaptation.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLog_GainAdaptationInDb);
            lblAverageVolumeChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLog_LocalizationTitle37);
            lblTinnitusStimulusChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLog_TinnitusStimulusChange);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout in inches. The two value labels read "@" attributes through DataField
        /// from the current record, while the title reads NodeList by counter, so both show the
        /// same memory only while rows follow NodeList order.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMemoryNamePercent = new DataDynamics.ActiveReports.Label();
            this.lblTinnitusStimulusChange = new DataDynamics.ActiveReports.Label();
            this.lblAverageVolumeChange = new DataDynamics.ActiveReports.Label();
            this.subFeatures = new SubReport();
            this.shapeGaineAdaptaton = new Shape();
            this.lblGainAdaptation = new DataDynamics.ActiveReports.Label();
            this.lblAverageVCValue = new DataDynamics.ActiveReports.Label();
            this.lblTinnitusStimulusChangeValue = new DataDynamics.ActiveReports.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryNamePercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTinnitusStimulusChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageVolumeChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageVCValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTinnitusStimulusChangeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.BackColor = Color.WhiteSmoke;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new ARControl[] {
                this.lblMemoryNamePercent,
                this.lblTinnitusStimulusChange,
                this.lblAverageVolumeChange,
                this.subFeatures,
                this.shapeGaineAdaptaton,
                this.lblGainAdaptation,
                this.lblAverageVCValue,
                this.lblTinnitusStimulusChangeValue});
            this.detail.Height = 1.45F;
            this.detail.Name = "detail";
            this.detail.Format += new EventHandler(this.detail_Format);
            // 
            // lblMemoryNamePercent
            // 
            this.lblMemoryNamePercent.Height = MemoryTitleHeight;
            this.lblMemoryNamePercent.HyperLink = null;
            this.lblMemoryNamePercent.Left = 0.1F;
            this.lblMemoryNamePercent.Name = "lblMemoryNamePercent";
            this.lblMemoryNamePercent.Style = "font-size: 9pt; font-weight: bold; vertical-align: middle; ddo-char-set: 1";
            this.lblMemoryNamePercent.Text = "Memory";
            this.lblMemoryNamePercent.Top = 0F;
            this.lblMemoryNamePercent.Width = 3.7F;
            // 
            // lblTinnitusStimulusChange
            // 
            this.lblTinnitusStimulusChange.Height = MemoryTitleHeight;
            this.lblTinnitusStimulusChange.HyperLink = null;
            this.lblTinnitusStimulusChange.Left = 5.075F;
            this.lblTinnitusStimulusChange.Name = "lblTinnitusStimulusChange";
            this.lblTinnitusStimulusChange.Style = "font-size: 7pt; font-weight: bold; text-align: right; vertical-align: middle";
            this.lblTinnitusStimulusChange.Text = "Tinnitus Stimulus Change:";
            this.lblTinnitusStimulusChange.Top = 0F;
            this.lblTinnitusStimulusChange.Width = 1.75F;
            // 
            // lblAverageVolumeChange
            // 
            this.lblAverageVolumeChange.Height = MemoryTitleHeight;
            this.lblAverageVolumeChange.HyperLink = null;
            this.lblAverageVolumeChange.Left = 2.85F;
            this.lblAverageVolumeChange.Name = "lblAverageVolumeChange";
            this.lblAverageVolumeChange.Style = "font-size: 7pt; font-weight: bold; text-align: right; vertical-align: middle";
            this.lblAverageVolumeChange.Text = "VC Change:";
            this.lblAverageVolumeChange.Top = 0F;
            this.lblAverageVolumeChange.Width = 1.75F;
            // 
            // subFeatures
            // 
            this.subFeatures.CloseBorder = false;
            this.subFeatures.Height = 1.45F;
            this.subFeatures.Left = 0F;
            this.subFeatures.Name = "subFeatures";
            this.subFeatures.Report = null;
            this.subFeatures.ReportName = "subFeatures";
            this.subFeatures.Top = 0.35F;
            this.subFeatures.Width = 7.35F;
            // 
            // shapeGaineAdaptaton
            // 
            this.shapeGaineAdaptaton.Height = 0.15F;
            this.shapeGaineAdaptaton.Left = 0F;
            this.shapeGaineAdaptaton.Name = "shapeGaineAdaptaton";
            this.shapeGaineAdaptaton.RoundingRadius = 9.999999F;
            this.shapeGaineAdaptaton.Top = 0.1875F;
            this.shapeGaineAdaptaton.Width = 7.3F;
            // 
            // lblGainAdaptation
            // 
            this.lblGainAdaptation.Height = 0.13F;
            this.lblGainAdaptation.HyperLink = null;
            this.lblGainAdaptation.Left = 3F;
            this.lblGainAdaptation.Name = "lblGainAdaptation";
            this.lblGainAdaptation.Style = "font-size: 6.5pt; font-weight: bold; ddo-char-set: 1";
            this.lblGainAdaptation.Text = "Gain Adaptation (db)";
            this.lblGainAdaptation.Top = 0.21F;
            this.lblGainAdaptation.Width = 2F;
            // 
            // lblAverageVCValue
            // 
            this.lblAverageVCValue.DataField = "@averageVolumeChange";
            this.lblAverageVCValue.Height = MemoryTitleHeight;
            this.lblAverageVCValue.HyperLink = null;
            this.lblAverageVCValue.Left = 4.65F;
            this.lblAverageVCValue.Name = "lblAverageVCValue";
            this.lblAverageVCValue.Style = "font-size: 7pt; font-weight: bold; text-align: left; vertical-align: middle";
            this.lblAverageVCValue.Text = "";
            this.lblAverageVCValue.Top = 0F;
            this.lblAverageVCValue.Width = 0.375F;
            // 
            // lblTinnitusStimulusChangeValue
            // 
            this.lblTinnitusStimulusChangeValue.DataField = "@averageTinnitusStimulusChange";
            this.lblTinnitusStimulusChangeValue.Height = MemoryTitleHeight;
            this.lblTinnitusStimulusChangeValue.HyperLink = null;
            this.lblTinnitusStimulusChangeValue.Left = 6.875F;
            this.lblTinnitusStimulusChangeValue.Name = "lblTinnitusStimulusChangeValue";
            this.lblTinnitusStimulusChangeValue.Style = "font-size: 7pt; font-weight: bold; text-align: left; vertical-align: middle";
            this.lblTinnitusStimulusChangeValue.Text = "";
            this.lblTinnitusStimulusChangeValue.Top = 0F;
            this.lblTinnitusStimulusChangeValue.Width = 0.375F;
            // 
            // MemorySetReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.300001F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryNamePercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTinnitusStimulusChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageVolumeChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageVCValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTinnitusStimulusChangeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

    }
}
