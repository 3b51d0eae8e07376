/*
 * Renders a table subreport from an XMLDataSource: a header row with five captions and the channel
 * numbers one to six, then one row per node. In each row, five cells bind to node attributes and
 * six channel cells are filled in code from the node's first six child nodes. The constructor sets
 * the captions through Localize and applies the decoration colors. At ReportStart the row height
 * is split from a fixed block by node count. Each group header format, grouped on @featureType,
 * reads the node at featureNumber, writes the six channel texts through GetChannelValue and
 * advances the counter, which is the only state shared across these events.
 */
using System;
using System.Globalization;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Subreport bound to an XMLDataSource, with one group per node. The six channel cells are
    /// filled in code, and the other columns come from attributes on each node.
    /// </summary>
    public class Features6Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Caption for the fifth header column, written to lblSpeechPurified by Localize; the
        /// designer leaves that label's text empty.
        /// </summary>
        private readonly string voiceIqLabel;
        /// <summary>
        /// Total height of the detail rows, in hundredths of an inch; it is scaled by 0.01f below,
        /// so 68 gives 0.68 inch.
        /// </summary>
        private const int height = 68;
        /// <summary>
        /// Index into the node list of the node whose channels the next group header shows; it
        /// starts at 0 and only increases, by one per group header format.
        /// </summary>
        private int featureNumber;
        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        private DataDynamics.ActiveReports.Label lblSoundClass;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
        private DataDynamics.ActiveReports.Label lblSoundClassValue;
        private DataDynamics.ActiveReports.Shape shapeSoundClass;
        private DataDynamics.ActiveReports.Label lblSetting;
        private DataDynamics.ActiveReports.Shape shapeSetting;
        private DataDynamics.ActiveReports.Label lblActive;
        private DataDynamics.ActiveReports.Shape shapeActive;
        private DataDynamics.ActiveReports.Label lblVCChange;
        private DataDynamics.ActiveReports.Shape shapeVCChange;
        private DataDynamics.ActiveReports.Shape shapeSpeechPurified;
        private DataDynamics.ActiveReports.Label lblSpeechPurified;
        private DataDynamics.ActiveReports.Shape shapeSoundClassValue;
        private DataDynamics.ActiveReports.Shape shapeActiveValue;
        private DataDynamics.ActiveReports.Shape shapeVCChangeValue;
        private DataDynamics.ActiveReports.Shape shapeSettingValue;
        private DataDynamics.ActiveReports.Shape shapeSpeechPurifiedValue;
        private DataDynamics.ActiveReports.Label lblSettingValue;
        private DataDynamics.ActiveReports.Label lblActiveValue;
        private DataDynamics.ActiveReports.Label lblVCChangeValue;
        private DataDynamics.ActiveReports.Label lblSpeechPurifiedValue;
        private DataDynamics.ActiveReports.Shape shapeHeader;
        private DataDynamics.ActiveReports.Line line1;
        private DataDynamics.ActiveReports.Line line5;
        private DataDynamics.ActiveReports.Line line2;
        private DataDynamics.ActiveReports.Line line3;
        private DataDynamics.ActiveReports.Line line4;
        private DataDynamics.ActiveReports.Line line6;
        private DataDynamics.ActiveReports.Label lblHeader1;
        private DataDynamics.ActiveReports.Label lblHeader2;
        private DataDynamics.ActiveReports.Label lblHeader3;
        private DataDynamics.ActiveReports.Label lblHeader4;
        private DataDynamics.ActiveReports.Label lblHeader5;
        private DataDynamics.ActiveReports.Label lblHeader6;
        private DataDynamics.ActiveReports.Line line12;
        private DataDynamics.ActiveReports.Line line16;
        private DataDynamics.ActiveReports.Line line13;
        private DataDynamics.ActiveReports.Line line14;
        private DataDynamics.ActiveReports.Line line1515;
        /// <summary>
        /// The six channel cells have no DataField, so they show only what groupHeader_Format
        /// writes into them.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue1;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue2;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue3;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue4;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue6;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue5;

        public Features6Channels(string voiceIqLabel)
        {
            this.voiceIqLabel = voiceIqLabel;
            InitializeComponent();
            // Must follow InitializeComponent, which creates the labels, and must follow the
            // voiceIqLabel assignment, which Localize reads.
            Localize(this);
            // Runs after InitializeComponent because reportHeader1 is created there.
            reportHeader1.BackColor = DecorationColors.TableColor;
            detail.BackColor = DecorationColors.TableBodyColor;
        }

        #region ILocalize members

        /// <summary>
        /// The target argument is not used; the texts always go to this report's own labels. The
        /// five column captions are first set from the translator in InitializeComponent and then
        /// set again here, while the channel number captions are set only there.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Active);
            lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Setting);
            lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SoundClass);
            // Taken from the constructor argument rather than from the translator.
            lblSpeechPurified.Text = voiceIqLabel;
            lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.VCSmall);
        }

        #endregion

        /// <summary>
        /// Shrinks every detail control so that all rows together fill the fixed block, whatever
        /// the node count.
        /// </summary>
        private void Features_ReportStart(object sender, EventArgs e)
        {
            // A DataSource of any other type makes this cast throw.
            var nodeList = ((XMLDataSource) DataSource).NodeList;
            // More than 68 nodes make the integer division below give 0, so every row and control
            // is set to zero height.
            var nodeListCount = nodeList.Count;
            if (nodeListCount == 0)
            {
                return;
            }
            // Integer division happens before the scaling. For example, 5 nodes give 68 / 5 = 13,
            // which is 0.13 inch, and 3 nodes give 22, which is 0.22 inch. An empty node list
            // keeps the designer heights.
            var detailHeight = height / nodeListCount * 0.01f;

            // Cell frames behind the five attribute columns.
            shapeSpeechPurifiedValue.Height = 
                shapeVCChangeValue.Height = 
                shapeSoundClassValue.Height = 
                shapeSettingValue.Height = 
                shapeActiveValue.Height = detailHeight;

            // The five attribute-bound value labels.
            lblActiveValue.Height =
                lblSettingValue.Height =
                lblSoundClassValue.Height =
                lblVCChangeValue.Height =
                lblSpeechPurifiedValue.Height = detailHeight;

            // The five vertical dividers between the channel cells.
            line12.Height =
                line13.Height =
                line14.Height =
                line16.Height =
                line1515.Height = detailHeight;

            lblGainAdaptationValue1.Height =
                lblGainAdaptationValue2.Height =
                lblGainAdaptationValue3.Height =
                lblGainAdaptationValue4.Height =
                lblGainAdaptationValue5.Height =
                lblGainAdaptationValue6.Height = detailHeight;


            // shape2 frames all six channel cells, starting at 3.45 inch and spanning 3.83 inch.
            shape2.Height = detailHeight;

            // Resizing the section itself makes the row pitch match the controls; otherwise it
            // keeps the designer height of 0.1458 inch.
            detail.Height = detailHeight;
        }

        /// <summary>
        /// The header has zero height and only serves as a per-group hook. The counter assumes
        /// groups format in node-list order, one per node.
        /// </summary>
        private void groupHeader_Format(object sender, EventArgs e)
        {
            var nodeList = ((XMLDataSource)DataSource).NodeList;
            // XmlNodeList's indexer returns null instead of throwing when featureNumber is at or
            // past Count, which is the case the null check below handles.
            var featureNode = nodeList[featureNumber];

            // A null node keeps the previous group's texts in the channel labels, but the counter
            // still advances.
            if (featureNode != null)
            {
                lblGainAdaptationValue1.Text = GetChannelValue(featureNode, 0);
                lblGainAdaptationValue2.Text = GetChannelValue(featureNode, 1);
                lblGainAdaptationValue3.Text = GetChannelValue(featureNode, 2);
                lblGainAdaptationValue4.Text = GetChannelValue(featureNode, 3);
                lblGainAdaptationValue5.Text = GetChannelValue(featureNode, 4);
                lblGainAdaptationValue6.Text = GetChannelValue(featureNode, 5);
            }
            // Advanced outside the null check so that each group header consumes exactly one
            // index.
            featureNumber++;
        }

        /// <summary>
        /// Returns the rounded value of the channel's child node. A missing child or NaN gives the
        /// translated "not applicable" text.
        /// </summary>
        private string GetChannelValue(System.Xml.XmlNode featureNode, int channelNumber)
        {
            // Channels are taken by position, not by name: channel 0 is the first child node of
            // any node type, and an index past the last child gives null.
            var channelValueNode = featureNode.ChildNodes[channelNumber];
            if (channelValueNode != null)
            {
                // Invariant culture so that "." is always the decimal separator. Non-numeric or
                // empty text throws FormatException.
                var channelValue = Convert.ToDouble(channelValueNode.InnerText, CultureInfo.InvariantCulture);

                // The text "NaN" parses to double.NaN under the invariant culture and so prints as
                // not applicable; "12.49" gives "12" and "-3.5" gives "-4".
                if (!double.IsNaN(channelValue))
                {
                    // AwayFromZero makes 2.5 print as 3 and -2.5 as -3, where the default rounding
                    // would give 2 and -2. Values outside the Int32 range throw OverflowException.
                    return Convert.ToInt32(Math.Round(channelValue, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
                }
            }
            // Reached for a missing child node or a NaN value.
            return AudiologyTranslator.GetString(AudiologyStringKeys.NotApplicableEnum);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code
        
        /// <summary>
        /// Designer layout in inches. Sections are added as report header, group header, detail,
        /// group footer and report footer, and both event handlers are wired here. The channel
        /// dividers sit at the same x positions (3.85, 4.3, 4.8, 5.3, 5.8) in the header and the
        /// detail, and the channel labels share their left edges, so moving a channel column means
        /// changing both sets.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(Features6Channels));
            this.lblGainAdaptationValue4 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue5 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue6 = new DataDynamics.ActiveReports.Label();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue3 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue2 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue1 = new DataDynamics.ActiveReports.Label();
            this.lblVCChangeValue = new DataDynamics.ActiveReports.Label();
            this.lblSpeechPurifiedValue = new DataDynamics.ActiveReports.Label();
            this.lblSettingValue = new DataDynamics.ActiveReports.Label();
            this.lblActiveValue = new DataDynamics.ActiveReports.Label();
            this.lblSoundClassValue = new DataDynamics.ActiveReports.Label();
            this.shapeSoundClassValue = new DataDynamics.ActiveReports.Shape();
            this.shapeActiveValue = new DataDynamics.ActiveReports.Shape();
            this.shapeVCChangeValue = new DataDynamics.ActiveReports.Shape();
            this.shapeSettingValue = new DataDynamics.ActiveReports.Shape();
            this.shapeSpeechPurifiedValue = new DataDynamics.ActiveReports.Shape();
            this.line12 = new DataDynamics.ActiveReports.Line();
            this.line16 = new DataDynamics.ActiveReports.Line();
            this.line13 = new DataDynamics.ActiveReports.Line();
            this.line14 = new DataDynamics.ActiveReports.Line();
            this.line1515 = new DataDynamics.ActiveReports.Line();
            this.reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            this.lblHeader3 = new DataDynamics.ActiveReports.Label();
            this.lblHeader4 = new DataDynamics.ActiveReports.Label();
            this.lblHeader5 = new DataDynamics.ActiveReports.Label();
            this.lblHeader6 = new DataDynamics.ActiveReports.Label();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeSoundClass = new DataDynamics.ActiveReports.Shape();
            this.lblSoundClass = new DataDynamics.ActiveReports.Label();
            this.lblSetting = new DataDynamics.ActiveReports.Label();
            this.shapeSetting = new DataDynamics.ActiveReports.Shape();
            this.lblActive = new DataDynamics.ActiveReports.Label();
            this.shapeActive = new DataDynamics.ActiveReports.Shape();
            this.lblVCChange = new DataDynamics.ActiveReports.Label();
            this.shapeVCChange = new DataDynamics.ActiveReports.Shape();
            this.shapeSpeechPurified = new DataDynamics.ActiveReports.Shape();
            this.lblSpeechPurified = new DataDynamics.ActiveReports.Label();
            this.line1 = new DataDynamics.ActiveReports.Line();
            this.line5 = new DataDynamics.ActiveReports.Line();
            this.line6 = new DataDynamics.ActiveReports.Line();
            this.line2 = new DataDynamics.ActiveReports.Line();
            this.line3 = new DataDynamics.ActiveReports.Line();
            this.line4 = new DataDynamics.ActiveReports.Line();
            this.lblHeader1 = new DataDynamics.ActiveReports.Label();
            this.lblHeader2 = new DataDynamics.ActiveReports.Label();
            this.reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.ReportStart += new System.EventHandler(this.Features_ReportStart);
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblGainAdaptationValue4,
            this.lblGainAdaptationValue5,
            this.lblGainAdaptationValue6,
            this.shape2,
            this.lblGainAdaptationValue3,
            this.lblGainAdaptationValue2,
            this.lblGainAdaptationValue1,
            this.lblVCChangeValue,
            this.lblSpeechPurifiedValue,
            this.lblSettingValue,
            this.lblActiveValue,
            this.lblSoundClassValue,
            this.shapeSoundClassValue,
            this.shapeActiveValue,
            this.shapeVCChangeValue,
            this.shapeSettingValue,
            this.shapeSpeechPurifiedValue,
            this.line12,
            this.line16,
            this.line13,
            this.line14,
            this.line1515});
            this.detail.Height = 0.1458333F;
            this.detail.Name = "detail";
            // 
            // lblGainAdaptationValue4
            // 
            this.lblGainAdaptationValue4.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue4.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue4.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue4.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue4.Height = 0.15F;
            this.lblGainAdaptationValue4.HyperLink = null;
            this.lblGainAdaptationValue4.Left = 4.9F;
            this.lblGainAdaptationValue4.Name = "lblGainAdaptationValue4";
            this.lblGainAdaptationValue4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue4.Text = "";
            this.lblGainAdaptationValue4.Top = 0F;
            this.lblGainAdaptationValue4.Width = 0.3F;
            // 
            // lblGainAdaptationValue5
            // 
            this.lblGainAdaptationValue5.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue5.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue5.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue5.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue5.Height = 0.15F;
            this.lblGainAdaptationValue5.HyperLink = null;
            this.lblGainAdaptationValue5.Left = 5.4F;
            this.lblGainAdaptationValue5.Name = "lblGainAdaptationValue5";
            this.lblGainAdaptationValue5.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue5.Text = "";
            this.lblGainAdaptationValue5.Top = 0F;
            this.lblGainAdaptationValue5.Width = 0.3F;
            // 
            // lblGainAdaptationValue6
            // 
            this.lblGainAdaptationValue6.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue6.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue6.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue6.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue6.Height = 0.15F;
            this.lblGainAdaptationValue6.HyperLink = null;
            this.lblGainAdaptationValue6.Left = 5.9F;
            this.lblGainAdaptationValue6.Name = "lblGainAdaptationValue6";
            this.lblGainAdaptationValue6.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue6.Text = "";
            this.lblGainAdaptationValue6.Top = 0F;
            this.lblGainAdaptationValue6.Width = 0.3F;
            // 
            // shape2
            // 
            this.shape2.Border.BottomColor = System.Drawing.Color.Black;
            this.shape2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape2.Border.LeftColor = System.Drawing.Color.Black;
            this.shape2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape2.Border.RightColor = System.Drawing.Color.Black;
            this.shape2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape2.Border.TopColor = System.Drawing.Color.Black;
            this.shape2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape2.Height = 0.15F;
            this.shape2.Left = 3.45F;
            this.shape2.Name = "shape2";
            this.shape2.RoundingRadius = 9.999999F;
            this.shape2.Top = 0F;
            this.shape2.Width = 3.83F;
            // 
            // lblGainAdaptationValue3
            // 
            this.lblGainAdaptationValue3.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue3.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue3.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue3.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue3.Height = 0.15F;
            this.lblGainAdaptationValue3.HyperLink = null;
            this.lblGainAdaptationValue3.Left = 4.4F;
            this.lblGainAdaptationValue3.Name = "lblGainAdaptationValue3";
            this.lblGainAdaptationValue3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue3.Text = "";
            this.lblGainAdaptationValue3.Top = 0F;
            this.lblGainAdaptationValue3.Width = 0.3F;
            // 
            // lblGainAdaptationValue2
            // 
            this.lblGainAdaptationValue2.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue2.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue2.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue2.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue2.Height = 0.15F;
            this.lblGainAdaptationValue2.HyperLink = null;
            this.lblGainAdaptationValue2.Left = 3.95F;
            this.lblGainAdaptationValue2.Name = "lblGainAdaptationValue2";
            this.lblGainAdaptationValue2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue2.Text = "";
            this.lblGainAdaptationValue2.Top = 0F;
            this.lblGainAdaptationValue2.Width = 0.3F;
            // 
            // lblGainAdaptationValue1
            // 
            this.lblGainAdaptationValue1.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue1.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue1.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue1.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblGainAdaptationValue1.Height = 0.15F;
            this.lblGainAdaptationValue1.HyperLink = null;
            this.lblGainAdaptationValue1.Left = 3.52F;
            this.lblGainAdaptationValue1.Name = "lblGainAdaptationValue1";
            this.lblGainAdaptationValue1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblGainAdaptationValue1.Text = "";
            this.lblGainAdaptationValue1.Top = 0F;
            this.lblGainAdaptationValue1.Width = 0.25F;
            // 
            // lblVCChangeValue
            // 
            this.lblVCChangeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChangeValue.DataField = "@volumeControlChange";
            this.lblVCChangeValue.Height = 0.15F;
            this.lblVCChangeValue.HyperLink = null;
            this.lblVCChangeValue.Left = 1.85F;
            this.lblVCChangeValue.Name = "lblVCChangeValue";
            this.lblVCChangeValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            this.lblVCChangeValue.Text = "";
            this.lblVCChangeValue.Top = 0F;
            this.lblVCChangeValue.Width = 0.6F;
            // 
            // lblSpeechPurifiedValue
            // 
            this.lblSpeechPurifiedValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurifiedValue.DataField = "@speechPurified";
            this.lblSpeechPurifiedValue.Height = 0.15F;
            this.lblSpeechPurifiedValue.HyperLink = null;
            this.lblSpeechPurifiedValue.Left = 2.55F;
            this.lblSpeechPurifiedValue.Name = "lblSpeechPurifiedValue";
            this.lblSpeechPurifiedValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            this.lblSpeechPurifiedValue.Text = "";
            this.lblSpeechPurifiedValue.Top = 0F;
            this.lblSpeechPurifiedValue.Width = 0.85F;
            // 
            // lblSettingValue
            // 
            this.lblSettingValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSettingValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSettingValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSettingValue.DataField = "@setting";
            this.lblSettingValue.Height = 0.15F;
            this.lblSettingValue.HyperLink = null;
            this.lblSettingValue.Left = 0.95F;
            this.lblSettingValue.Name = "lblSettingValue";
            this.lblSettingValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            this.lblSettingValue.Text = "";
            this.lblSettingValue.Top = 0F;
            this.lblSettingValue.Width = 0.35F;
            // 
            // lblActiveValue
            // 
            this.lblActiveValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActiveValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActiveValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActiveValue.DataField = "@activeValue";
            this.lblActiveValue.Height = 0.15F;
            this.lblActiveValue.HyperLink = null;
            this.lblActiveValue.Left = 1.375F;
            this.lblActiveValue.Name = "lblActiveValue";
            this.lblActiveValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            this.lblActiveValue.Text = "";
            this.lblActiveValue.Top = 0F;
            this.lblActiveValue.Width = 0.4F;
            // 
            // lblSoundClassValue
            // 
            this.lblSoundClassValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClassValue.DataField = "@featureName";
            this.lblSoundClassValue.Height = 0.15F;
            this.lblSoundClassValue.HyperLink = null;
            this.lblSoundClassValue.Left = 0.05F;
            this.lblSoundClassValue.Name = "lblSoundClassValue";
            this.lblSoundClassValue.Style = "text-align: left; font-size: 6.5pt; ";
            this.lblSoundClassValue.Text = "";
            this.lblSoundClassValue.Top = 0F;
            this.lblSoundClassValue.Width = 0.85F;
            // 
            // shapeSoundClassValue
            // 
            this.shapeSoundClassValue.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClassValue.Height = 0.15F;
            this.shapeSoundClassValue.Left = 0F;
            this.shapeSoundClassValue.Name = "shapeSoundClassValue";
            this.shapeSoundClassValue.RoundingRadius = 9.999999F;
            this.shapeSoundClassValue.Top = 0F;
            this.shapeSoundClassValue.Width = 0.9F;
            // 
            // shapeActiveValue
            // 
            this.shapeActiveValue.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActiveValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActiveValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActiveValue.Height = 0.15F;
            this.shapeActiveValue.Left = 1.34F;
            this.shapeActiveValue.Name = "shapeActiveValue";
            this.shapeActiveValue.RoundingRadius = 9.999999F;
            this.shapeActiveValue.Top = 0F;
            this.shapeActiveValue.Width = 0.46F;
            // 
            // shapeVCChangeValue
            // 
            this.shapeVCChangeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChangeValue.Height = 0.15F;
            this.shapeVCChangeValue.Left = 1.8F;
            this.shapeVCChangeValue.Name = "shapeVCChangeValue";
            this.shapeVCChangeValue.RoundingRadius = 9.999999F;
            this.shapeVCChangeValue.Top = 0F;
            this.shapeVCChangeValue.Width = 0.7F;
            // 
            // shapeSettingValue
            // 
            this.shapeSettingValue.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSettingValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSettingValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSettingValue.Height = 0.15F;
            this.shapeSettingValue.Left = 0.9F;
            this.shapeSettingValue.Name = "shapeSettingValue";
            this.shapeSettingValue.RoundingRadius = 9.999999F;
            this.shapeSettingValue.Top = 0F;
            this.shapeSettingValue.Width = 0.45F;
            // 
            // shapeSpeechPurifiedValue
            // 
            this.shapeSpeechPurifiedValue.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurifiedValue.Height = 0.15F;
            this.shapeSpeechPurifiedValue.Left = 2.5F;
            this.shapeSpeechPurifiedValue.Name = "shapeSpeechPurifiedValue";
            this.shapeSpeechPurifiedValue.RoundingRadius = 9.999999F;
            this.shapeSpeechPurifiedValue.Top = 0F;
            this.shapeSpeechPurifiedValue.Width = 0.95F;
            // 
            // line12
            // 
            this.line12.Border.BottomColor = System.Drawing.Color.Black;
            this.line12.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line12.Border.LeftColor = System.Drawing.Color.Black;
            this.line12.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line12.Border.RightColor = System.Drawing.Color.Black;
            this.line12.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line12.Border.TopColor = System.Drawing.Color.Black;
            this.line12.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line12.Height = 0.15F;
            this.line12.Left = 3.85F;
            this.line12.LineWeight = 1F;
            this.line12.Name = "line12";
            this.line12.Top = 0F;
            this.line12.Width = 0F;
            this.line12.X1 = 3.85F;
            this.line12.X2 = 3.85F;
            this.line12.Y1 = 0F;
            this.line12.Y2 = 0.15F;
            // 
            // line16
            // 
            this.line16.Border.BottomColor = System.Drawing.Color.Black;
            this.line16.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line16.Border.LeftColor = System.Drawing.Color.Black;
            this.line16.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line16.Border.RightColor = System.Drawing.Color.Black;
            this.line16.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line16.Border.TopColor = System.Drawing.Color.Black;
            this.line16.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line16.Height = 0.15F;
            this.line16.Left = 5.8F;
            this.line16.LineWeight = 1F;
            this.line16.Name = "line16";
            this.line16.Top = 0F;
            this.line16.Width = 0F;
            this.line16.X1 = 5.8F;
            this.line16.X2 = 5.8F;
            this.line16.Y1 = 0F;
            this.line16.Y2 = 0.15F;

            // line13
            // 
            this.line13.Border.BottomColor = System.Drawing.Color.Black;
            this.line13.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line13.Border.LeftColor = System.Drawing.Color.Black;
            this.line13.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line13.Border.RightColor = System.Drawing.Color.Black;
            this.line13.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line13.Border.TopColor = System.Drawing.Color.Black;
            this.line13.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line13.Height = 0.15F;
            this.line13.Left = 4.3F;
            this.line13.LineWeight = 1F;
            this.line13.Name = "line13";
            this.line13.Top = 0F;
            this.line13.Width = 0F;
            this.line13.X1 = 4.3F;
            this.line13.X2 = 4.3F;
            this.line13.Y1 = 0F;
            this.line13.Y2 = 0.15F;
            // 
            // line14
            // 
            this.line14.Border.BottomColor = System.Drawing.Color.Black;
            this.line14.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line14.Border.LeftColor = System.Drawing.Color.Black;
            this.line14.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line14.Border.RightColor = System.Drawing.Color.Black;
            this.line14.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line14.Border.TopColor = System.Drawing.Color.Black;
            this.line14.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line14.Height = 0.15F;
            this.line14.Left = 4.8F;
            this.line14.LineWeight = 1F;
            this.line14.Name = "line14";
            this.line14.Top = 0F;
            this.line14.Width = 0F;
            this.line14.X1 = 4.8F;
            this.line14.X2 = 4.8F;
            this.line14.Y1 = 0F;
            this.line14.Y2 = 0.15F;
            // 
            // line1515
            // 
            this.line1515.Border.BottomColor = System.Drawing.Color.Black;
            this.line1515.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1515.Border.LeftColor = System.Drawing.Color.Black;
            this.line1515.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1515.Border.RightColor = System.Drawing.Color.Black;
            this.line1515.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1515.Border.TopColor = System.Drawing.Color.Black;
            this.line1515.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1515.Height = 0.15F;
            this.line1515.Left = 5.3F;
            this.line1515.LineWeight = 1F;
            this.line1515.Name = "line1515";
            this.line1515.Top = 0F;
            this.line1515.Width = 0F;
            this.line1515.X1 = 5.3F;
            this.line1515.X2 = 5.3F;
            this.line1515.Y1 = 0F;
            this.line1515.Y2 = 0.15F;
            // 
            // reportHeader1
            // 
            this.reportHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblHeader3,
            this.lblHeader4,
            this.lblHeader5,
            this.lblHeader6,
            this.shapeHeader,
            this.shapeSoundClass,
            this.lblSoundClass,
            this.lblSetting,
            this.shapeSetting,
            this.lblActive,
            this.shapeActive,
            this.lblVCChange,
            this.shapeVCChange,
            this.shapeSpeechPurified,
            this.lblSpeechPurified,
            this.line1,
            this.line5,
            this.line2,
            this.line3,
            this.line4,
            this.lblHeader1,
            this.lblHeader2});
            this.reportHeader1.Height = 0.15F;
            this.reportHeader1.Name = "reportHeader1";
            // 
            // lblHeader3
            // 
            this.lblHeader3.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader3.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader3.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader3.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader3.Height = 0.13F;
            this.lblHeader3.HyperLink = null;
            this.lblHeader3.Left = 4.4F;
            this.lblHeader3.Name = "lblHeader3";
            this.lblHeader3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader3.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Three))); 
            this.lblHeader3.Top = 0.01F;
            this.lblHeader3.Width = 0.3F;
            // 
            // lblHeader4
            // 
            this.lblHeader4.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader4.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader4.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader4.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader4.Height = 0.13F;
            this.lblHeader4.HyperLink = null;
            this.lblHeader4.Left = 4.9F;
            this.lblHeader4.Name = "lblHeader4";
            this.lblHeader4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader4.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Four))); 
            this.lblHeader4.Top = 0.01F;
            this.lblHeader4.Width = 0.3F;
            // 
            // lblHeader5
            // 
            this.lblHeader5.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader5.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader5.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader5.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader5.Height = 0.13F;
            this.lblHeader5.HyperLink = null;
            this.lblHeader5.Left = 5.4F;
            this.lblHeader5.Name = "lblHeader5";
            this.lblHeader5.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader5.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Five))); 
            this.lblHeader5.Top = 0.01F;
            this.lblHeader5.Width = 0.3F;
            // 
            // lblHeader6
            // 
            this.lblHeader6.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader6.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader6.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader6.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader6.Height = 0.13F;
            this.lblHeader6.HyperLink = null;
            this.lblHeader6.Left = 5.9F;
            this.lblHeader6.Name = "lblHeader6";
            this.lblHeader6.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader6.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Six))); 
            this.lblHeader6.Top = 0.01F;
            this.lblHeader6.Width = 0.3F;
            // 
            // shapeHeader
            // 
            this.shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeHeader.Height = 0.15F;
            this.shapeHeader.Left = 3.45F;
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.RoundingRadius = 9.999999F;
            this.shapeHeader.Top = 0F;
            this.shapeHeader.Width = 3.84F;

            // 
            // shapeSoundClass
            // 
            this.shapeSoundClass.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSoundClass.Height = 0.15F;
            this.shapeSoundClass.Left = 0F;
            this.shapeSoundClass.Name = "shapeSoundClass";
            this.shapeSoundClass.RoundingRadius = 9.999999F;
            this.shapeSoundClass.Top = 0F;
            this.shapeSoundClass.Width = 0.9F;
            // 
            // lblSoundClass
            // 
            this.lblSoundClass.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSoundClass.Height = 0.13F;
            this.lblSoundClass.HyperLink = null;
            this.lblSoundClass.Left = 0.05F;
            this.lblSoundClass.Name = "lblSoundClass";
            this.lblSoundClass.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSoundClass.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.SoundClass))); 
            this.lblSoundClass.Top = 0.01F;
            this.lblSoundClass.Width = 0.85F;
            // 
            // lblSetting
            // 
            this.lblSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSetting.Border.RightColor = System.Drawing.Color.Black;
            this.lblSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSetting.Border.TopColor = System.Drawing.Color.Black;
            this.lblSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSetting.Height = 0.13F;
            this.lblSetting.HyperLink = null;
            this.lblSetting.Left = 0.92F;
            this.lblSetting.Name = "lblSetting";
            this.lblSetting.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSetting.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Setting))); 
            this.lblSetting.Top = 0.01F;
            this.lblSetting.Width = 0.43F;
            // 
            // shapeSetting
            // 
            this.shapeSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSetting.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSetting.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSetting.Height = 0.15F;
            this.shapeSetting.Left = 0.9F;
            this.shapeSetting.Name = "shapeSetting";
            this.shapeSetting.RoundingRadius = 9.999999F;
            this.shapeSetting.Top = 0F;
            this.shapeSetting.Width = 0.45F;
            // 
            // lblActive
            // 
            this.lblActive.Border.BottomColor = System.Drawing.Color.Black;
            this.lblActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActive.Border.LeftColor = System.Drawing.Color.Black;
            this.lblActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActive.Border.RightColor = System.Drawing.Color.Black;
            this.lblActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActive.Border.TopColor = System.Drawing.Color.Black;
            this.lblActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblActive.Height = 0.13F;
            this.lblActive.HyperLink = null;
            this.lblActive.Left = 1.37F;
            this.lblActive.Name = "lblActive";
            this.lblActive.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblActive.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Active)));
            this.lblActive.Top = 0.01F;
            this.lblActive.Width = 0.4F;
            // 
            // shapeActive
            // 
            this.shapeActive.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActive.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActive.Border.RightColor = System.Drawing.Color.Black;
            this.shapeActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActive.Border.TopColor = System.Drawing.Color.Black;
            this.shapeActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeActive.Height = 0.15F;
            this.shapeActive.Left = 1.34F;
            this.shapeActive.Name = "shapeActive";
            this.shapeActive.RoundingRadius = 9.999999F;
            this.shapeActive.Top = 0F;
            this.shapeActive.Width = 0.46F;
            // 
            // lblVCChange
            // 
            this.lblVCChange.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChange.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChange.Border.RightColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChange.Border.TopColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblVCChange.Height = 0.13F;
            this.lblVCChange.HyperLink = null;
            this.lblVCChange.Left = 1.82F;
            this.lblVCChange.Name = "lblVCChange";
            this.lblVCChange.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblVCChange.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.VCSmall))); 
            this.lblVCChange.Top = 0.01F;
            this.lblVCChange.Width = 0.65F;
            // 
            // shapeVCChange
            // 
            this.shapeVCChange.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChange.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChange.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChange.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeVCChange.Height = 0.15F;
            this.shapeVCChange.Left = 1.8F;
            this.shapeVCChange.Name = "shapeVCChange";
            this.shapeVCChange.RoundingRadius = 9.999999F;
            this.shapeVCChange.Top = 0F;
            this.shapeVCChange.Width = 0.7F;
            // 
            // shapeSpeechPurified
            // 
            this.shapeSpeechPurified.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeSpeechPurified.Height = 0.15F;
            this.shapeSpeechPurified.Left = 2.5F;
            this.shapeSpeechPurified.Name = "shapeSpeechPurified";
            this.shapeSpeechPurified.RoundingRadius = 9.999999F;
            this.shapeSpeechPurified.Top = 0F;
            this.shapeSpeechPurified.Width = 0.95F;
            // 
            // lblSpeechPurified
            // 
            this.lblSpeechPurified.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblSpeechPurified.Height = 0.13F;
            this.lblSpeechPurified.HyperLink = null;
            this.lblSpeechPurified.Left = 2.52F;
            this.lblSpeechPurified.Name = "lblSpeechPurified";
            this.lblSpeechPurified.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSpeechPurified.Text = "";
            this.lblSpeechPurified.Top = 0.01F;
            this.lblSpeechPurified.Width = 0.9F;
            // 
            // line1
            // 
            this.line1.Border.BottomColor = System.Drawing.Color.Black;
            this.line1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1.Border.LeftColor = System.Drawing.Color.Black;
            this.line1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1.Border.RightColor = System.Drawing.Color.Black;
            this.line1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1.Border.TopColor = System.Drawing.Color.Black;
            this.line1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line1.Height = 0.15F;
            this.line1.Left = 3.85F;
            this.line1.LineWeight = 1F;
            this.line1.Name = "line1";
            this.line1.Top = 0F;
            this.line1.Width = 0F;
            this.line1.X1 = 3.85F;
            this.line1.X2 = 3.85F;
            this.line1.Y1 = 0F;
            this.line1.Y2 = 0.15F;
            // 
            // line5
            // 
            this.line5.Border.BottomColor = System.Drawing.Color.Black;
            this.line5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line5.Border.LeftColor = System.Drawing.Color.Black;
            this.line5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line5.Border.RightColor = System.Drawing.Color.Black;
            this.line5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line5.Border.TopColor = System.Drawing.Color.Black;
            this.line5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line5.Height = 0.15F;
            this.line5.Left = 5.8F;
            this.line5.LineWeight = 1F;
            this.line5.Name = "line5";
            this.line5.Top = 0F;
            this.line5.Width = 0F;
            this.line5.X1 = 5.8F;
            this.line5.X2 = 5.8F;
            this.line5.Y1 = 0F;
            this.line5.Y2 = 0.15F;
            // 
            // line2
            // 
            this.line2.Border.BottomColor = System.Drawing.Color.Black;
            this.line2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line2.Border.LeftColor = System.Drawing.Color.Black;
            this.line2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line2.Border.RightColor = System.Drawing.Color.Black;
            this.line2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line2.Border.TopColor = System.Drawing.Color.Black;
            this.line2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line2.Height = 0.15F;
            this.line2.Left = 4.3F;
            this.line2.LineWeight = 1F;
            this.line2.Name = "line2";
            this.line2.Top = 0F;
            this.line2.Width = 0F;
            this.line2.X1 = 4.3F;
            this.line2.X2 = 4.3F;
            this.line2.Y1 = 0F;
            this.line2.Y2 = 0.15F;
            // 
            // line3
            // 
            this.line3.Border.BottomColor = System.Drawing.Color.Black;
            this.line3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line3.Border.LeftColor = System.Drawing.Color.Black;
            this.line3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line3.Border.RightColor = System.Drawing.Color.Black;
            this.line3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line3.Border.TopColor = System.Drawing.Color.Black;
            this.line3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line3.Height = 0.15F;
            this.line3.Left = 4.8F;
            this.line3.LineWeight = 1F;
            this.line3.Name = "line3";
            this.line3.Top = 0F;
            this.line3.Width = 0F;
            this.line3.X1 = 4.8F;
            this.line3.X2 = 4.8F;
            this.line3.Y1 = 0F;
            this.line3.Y2 = 0.15F;
            // 
            // line4
            // 
            this.line4.Border.BottomColor = System.Drawing.Color.Black;
            this.line4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line4.Border.LeftColor = System.Drawing.Color.Black;
            this.line4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line4.Border.RightColor = System.Drawing.Color.Black;
            this.line4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line4.Border.TopColor = System.Drawing.Color.Black;
            this.line4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line4.Height = 0.15F;
            this.line4.Left = 5.3F;
            this.line4.LineWeight = 1F;
            this.line4.Name = "line4";
            this.line4.Top = 0F;
            this.line4.Width = 0F;
            this.line4.X1 = 5.3F;
            this.line4.X2 = 5.3F;
            this.line4.Y1 = 0F;
            this.line4.Y2 = 0.15F;
            // 
            // line6
            // 
            this.line6.Border.BottomColor = System.Drawing.Color.Black;
            this.line6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line6.Border.LeftColor = System.Drawing.Color.Black;
            this.line6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line6.Border.RightColor = System.Drawing.Color.Black;
            this.line6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line6.Border.TopColor = System.Drawing.Color.Black;
            this.line6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.line6.Height = 0.15F;
            this.line6.Left = 6.3F;
            this.line6.LineWeight = 1F;
            this.line6.Name = "line6";
            this.line6.Top = 0F;
            this.line6.Width = 0F;
            this.line6.X1 = 6.3F;
            this.line6.X2 = 6.3F;
            this.line6.Y1 = 0F;
            this.line6.Y2 = 0.15F;
            // 
            // lblHeader1
            // 
            this.lblHeader1.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader1.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader1.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader1.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader1.Height = 0.13F;
            this.lblHeader1.HyperLink = null;
            this.lblHeader1.Left = 3.52F;
            this.lblHeader1.Name = "lblHeader1";
            this.lblHeader1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader1.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.One))); 
            this.lblHeader1.Top = 0.01F;
            this.lblHeader1.Width = 0.25F;
            // 
            // lblHeader2
            // 
            this.lblHeader2.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader2.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader2.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader2.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblHeader2.Height = 0.13F;
            this.lblHeader2.HyperLink = null;
            this.lblHeader2.Left = 3.95F;
            this.lblHeader2.Name = "lblHeader2";
            this.lblHeader2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblHeader2.Text = ((string)(AudiologyTranslator.GetString(AudiologyStringKeys.Two))); 
            this.lblHeader2.Top = 0.01F;
            this.lblHeader2.Width = 0.3F;
            // 
            // reportFooter1
            // 
            this.reportFooter1.Height = 0F;
            this.reportFooter1.Name = "reportFooter1";
            // 
            // groupHeader
            // 
            this.groupHeader.DataField = "@featureType";
            this.groupHeader.Height = 0F;
            this.groupHeader.Name = "groupHeader";
            this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // Features6Channels
            //
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.300001F;
            this.Sections.Add(this.reportHeader1);
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.Sections.Add(this.reportFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
