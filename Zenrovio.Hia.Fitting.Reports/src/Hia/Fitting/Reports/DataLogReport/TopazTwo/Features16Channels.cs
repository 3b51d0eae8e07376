/*
 * Builds one table section of a data-log report: a header row of column titles and sixteen
 * frequency headings, then one detail row per node of an XMLDataSource. The sound class, setting,
 * active, volume-control-change and caller-labelled columns read node attributes through DataField
 * bindings. The sixteen channel cells are filled in code instead. The constructor builds the
 * controls, then localizes and recolours them. At ReportStart the row height is split by the row
 * count. On each group header Format, featureNumber picks the next node, and GetChannelValue turns
 * each of its first sixteen children into a rounded integer or a dash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Data-log table section with one row per logged sound class and sixteen gain-adaptation
    /// channel columns. It expects an XMLDataSource whose NodeList holds one node per row, and each
    /// node's child elements must give the channel values in column order.
    /// </summary>
    public class Features16Channels : AutoSizingActiveReport, ILocalize
    {
        #region Member variables
        /// <summary>
        /// The rows share a fixed budget of 0.85 report units, since each row gets height / len
        /// hundredths of a unit.
        /// </summary>
        private const int height = 85; //height of the report in pixels
        /// <summary>
        /// Index into the NodeList of the node the next group header will show. It starts at 0 and
        /// only groupHeader_Format changes it.
        /// </summary>
        private int featureNumber;        
        /// <summary>
        /// Header text for the column between volume control change and the channels; Localize
        /// writes it over the designer text in lblSpeechPurified.
        /// </summary>
        private String _voiceIQLabel;  // VoiceIQ, VoiceIQ2
        #endregion

        #region ctor
        /// <summary>
        /// The caller supplies the heading for the speech column, because that header is not
        /// translated here.
        /// </summary>
        public Features16Channels(string voiceIQLabel)
        {
            // Must run first, because every control touched below, and by Localize, is created
            // here.
            InitializeComponent();
            // The label must be stored before Localize runs, because Localize copies it into the
            // header.
            _voiceIQLabel = voiceIQLabel;
            // The target argument is not read; Localize always sets the labels of this instance.
            Localize(this);

            // re-set the background colors to the values we've stored in the resources. This is
            // necessary when reports are re-printed after changing the color theme.
            reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            // These colours are assigned after InitializeComponent, so they take the place of any
            // designer colour for both sections.
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }
        #endregion

        #region Localize
        /// <summary>
        /// Localize the labels (and anything else).
        /// </summary>
        /// <param name="target">Report to localize.</param>
        public void Localize(ActiveReport target)
        {
            // These five header texts are set again here, after InitializeComponent has already
            // set them, so calling Localize again refreshes them. The sixteen frequency headings
            // are not refreshed this way.
            this.lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.active);
            // Replaces the designer text, which used the setting_header key, with the setting key.
            this.lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.setting);
            this.lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.title_programs_recent);
            // This header comes from the caller rather than the translator, so the caller decides
            // both its wording and its language.
            this.lblSpeechPurified.Text = _voiceIQLabel;
            this.lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.vol_control_change);
        }
        #endregion
        #region ReportStart
        /// <summary>
        /// Set the height of all the shapes and labels in the data area.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void Features_ReportStart(object sender, EventArgs eventArgs)
        {
            //Get the XML for all the features
            //len is the number of features
            //labelHeight is the height of each row (and label).
            XmlNodeList modePrograms = ((XMLDataSource) this.DataSource).NodeList;
            // One detail row is printed per node, so the node count is the row count used to share
            // the height budget.
            int len = modePrograms.Count;
            // An empty list would make the division below throw DivideByZeroException.
            if (len == 0)
            {
                // Leaving early keeps every designer height of 0.15.
                return;
            }
            // height / len is integer division, and the result is truncated before scaling. For
            // example, 4 rows give 85 / 4 = 21, so each row is 0.21. Zero rows keep the designer
            // heights. More than 85 rows give a height of 0.
            float labelHeight = height / len * .01f; //proportional row height
            // The section is kept the same height as its controls, so each row takes exactly one
            // label height.
            detail.Height = height / len * .01f; //proportional row height on the screen

            // Every cell background must match the row height, or shapes spill past the row or
            // leave gaps.
            shapeActiveValue.Height = shapeSettingValue.Height = shapeSoundClassValue.Height = shapeVCChangeValue.Height = shapeSpeechPurifiedValue.Height = labelHeight;
            // The sixteen channel backgrounds, in the same left-to-right order as the labels that
            // GetChannelValue fills for channels 0 to 15.
            this.shapeGainAdaptationValue02.Height = this.shapeGainAdaptationValue05.Height = this.shapeGainAdaptationValue10.Height = this.shapeGainAdaptationValue15.Height = this.shapeGainAdaptationValue20.Height = this.shapeGainAdaptationValue25.Height = this.shapeGainAdaptationValue30.Height = this.shapeGainAdaptationValue35.Height =
                this.shapeGainAdaptationValue40.Height = this.shapeGainAdaptationValue45.Height = this.shapeGainAdaptationValue50.Height = this.shapeGainAdaptationValue55.Height = this.shapeGainAdaptationValue60.Height = this.shapeGainAdaptationValue65.Height =
                    this.shapeGainAdaptationValue70.Height = this.shapeGainAdaptationValue75.Height = labelHeight;

            //labels in Data area
            this.lblActiveValue.Height = this.lblSettingValue.Height = this.lblSoundClassValue.Height = this.lblSpeechPurifiedValue.Height = this.lblVCChangeValue.Height = labelHeight;
            // The labels get the same height as the shapes so the text stays inside each cell.
            this.lblGainAdaptationValue02.Height = this.lblGainAdaptationValue05.Height = this.lblGainAdaptationValue10.Height = this.lblGainAdaptationValue15.Height = this.lblGainAdaptationValue20.Height = this.lblGainAdaptationValue25.Height = this.lblGainAdaptationValue30.Height = this.lblGainAdaptationValue35.Height =
                this.lblGainAdaptationValue40.Height = this.lblGainAdaptationValue45.Height = this.lblGainAdaptationValue50.Height = this.lblGainAdaptationValue55.Height = this.lblGainAdaptationValue60.Height = this.lblGainAdaptationValue65.Height =
                    this.lblGainAdaptationValue70.Height = this.lblGainAdaptationValue75.Height = labelHeight;
        }
        #endregion

        #region groupHeader_Format
        /// <summary>
        /// Display the gain adaptation channel values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void groupHeader_Format(object sender, EventArgs eventArgs)
        {
            //Get the modePrograms from the XML
            XmlNodeList modePrograms = ((XMLDataSource)this.DataSource).NodeList;
            
            //Get the current program               
            XmlNode featureNode = modePrograms[featureNumber];

            // The NodeList indexer returns null past the end, so surplus group headers leave the
            // labels showing their previous text.
            if (featureNode != null)
            {
                // Gain Adaptation 02 db value
                lblGainAdaptationValue02.Text = GetChannelValue(featureNode, 0);

                // Gain Adaptation 05 db value
                lblGainAdaptationValue05.Text = GetChannelValue(featureNode, 1);

                // Gain Adaptation 10 db value
                lblGainAdaptationValue10.Text = GetChannelValue(featureNode, 2);

                // Gain Adaptation 15 db value
                lblGainAdaptationValue15.Text = GetChannelValue(featureNode, 3);

                // Gain Adaptation 20 db value
                lblGainAdaptationValue20.Text = GetChannelValue(featureNode, 4);

                // Gain Adaptation 25 db value
                lblGainAdaptationValue25.Text = GetChannelValue(featureNode, 5);

                // Gain Adaptation 30 db value
                lblGainAdaptationValue30.Text = GetChannelValue(featureNode, 6);

                // Gain Adaptation 35 db value
                lblGainAdaptationValue35.Text = GetChannelValue(featureNode, 7);

                // Gain Adaptation 40 db value
                lblGainAdaptationValue40.Text = GetChannelValue(featureNode, 8);

                // Gain Adaptation 45 db value
                lblGainAdaptationValue45.Text = GetChannelValue(featureNode, 9);

                // Gain Adaptation 50 db value
                lblGainAdaptationValue50.Text = GetChannelValue(featureNode, 10);

                // Gain Adaptation 55 db value
                lblGainAdaptationValue55.Text = GetChannelValue(featureNode, 11);

                // Gain Adaptation 60 db value
                lblGainAdaptationValue60.Text = GetChannelValue(featureNode, 12);

                // Gain Adaptation 65 db value
                lblGainAdaptationValue65.Text = GetChannelValue(featureNode, 13);

                // Gain Adaptation 70 db value
                lblGainAdaptationValue70.Text = GetChannelValue(featureNode, 14);

                // Gain Adaption 75 db value
                lblGainAdaptationValue75.Text = GetChannelValue(featureNode, 15);
            }

            // The index advances on every header, including ones with no node. It stays in step
            // with the NodeList only while each node starts its own group, which needs consecutive
            // nodes to differ in @featureType. It is never reset, so a second run on the same
            // instance continues from where the last one stopped.
            featureNumber++;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Obtain the rounded channel value from an XmlNode
        /// </summary>
        /// <param name="featureNode">The node to conver to text.</param>
        /// <param name="channelNumber">The channel number of the node to convert(0 to 15)</param>
        /// <returns>The value in the HearingAid file as a rounded text string. If the channel node is
        /// missing or the value is not a number, returns the translated dash</returns>
        private string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // Get the channel node
            XmlNode channelNode = featureNode.ChildNodes[channelNumber];

            // ChildNodes returns null for an index past the last child, so a node with fewer than
            // sixteen channels shows a dash in the missing columns.
            if (channelNode != null)
            {
                // We have a child node, convert the value to a string
                Double v;
                // InvariantCulture keeps parsing the same under any UI language. Float allows
                // surrounding white space, a sign, a decimal point and an exponent, and
                // AllowThousands allows commas, so "1,234.6" reads as 1234.6 and becomes "1235".
                // The text "NaN" parses successfully, so the IsNaN test is what sends it to the
                // dash.
                if (Double.TryParse(channelNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out v) && !Double.IsNaN(v))
                {
                    // Halves round away from zero, so 2.5 gives "3" and -2.5 gives "-3", where the
                    // default rounding would give 2 and -2. Values outside the Int32 range throw
                    // OverflowException.
                    return Convert.ToInt32(Math.Round(v, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
                }
            }

            // This is the translated dash, so its text follows the current language.
            return AudiologyTranslator.GetString(AudiologyStringKeys.report_threshold_dash);
        }
        #endregion



        #region ActiveReports Designer generated code

        /// <summary>
        /// Adds no clean-up of its own and only forwards to the base report.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, places the detail and header controls, binds five detail labels
        /// to node attributes, and wires groupHeader_Format and Features_ReportStart. Sections are
        /// added in the order report header, group header, detail, group footer, report footer. The
        /// frequency heading texts are fetched from the translator here, once, at construction.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Features16Channels));
            this.lblVCChangeValue = new DataDynamics.ActiveReports.Label();
            this.lblSpeechPurifiedValue = new DataDynamics.ActiveReports.Label();
            this.lblSettingValue = new DataDynamics.ActiveReports.Label();
            this.lblActiveValue = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue02 = new DataDynamics.ActiveReports.Label();
            this.lblSoundClassValue = new DataDynamics.ActiveReports.Label();
            this.shapeSoundClassValue = new DataDynamics.ActiveReports.Shape();
            this.shapeActiveValue = new DataDynamics.ActiveReports.Shape();
            this.shapeVCChangeValue = new DataDynamics.ActiveReports.Shape();
            this.shapeSettingValue = new DataDynamics.ActiveReports.Shape();
            this.shapeSpeechPurifiedValue = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue02 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue30 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue15 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue10 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue05 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue50 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue05 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue10 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue15 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue20 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue25 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue20 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue25 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue30 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue35 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue35 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue40 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue45 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue40 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue45 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue50 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue55 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue60 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue55 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue60 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue65 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue65 = new DataDynamics.ActiveReports.Shape();
            this.lblGainAdaptationValue70 = new DataDynamics.ActiveReports.Label();
            this.lblGainAdaptationValue75 = new DataDynamics.ActiveReports.Label();
            this.shapeGainAdaptationValue70 = new DataDynamics.ActiveReports.Shape();
            this.shapeGainAdaptationValue75 = new DataDynamics.ActiveReports.Shape();
            this.reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            this.label11 = new DataDynamics.ActiveReports.Label();
            this.label7 = new DataDynamics.ActiveReports.Label();
            this.label4 = new DataDynamics.ActiveReports.Label();
            this.label3 = new DataDynamics.ActiveReports.Label();
            this.label2 = new DataDynamics.ActiveReports.Label();
            this.label1 = new DataDynamics.ActiveReports.Label();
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
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.shape3 = new DataDynamics.ActiveReports.Shape();
            this.shape4 = new DataDynamics.ActiveReports.Shape();
            this.label5 = new DataDynamics.ActiveReports.Label();
            this.label6 = new DataDynamics.ActiveReports.Label();
            this.shape5 = new DataDynamics.ActiveReports.Shape();
            this.shape6 = new DataDynamics.ActiveReports.Shape();
            this.shape7 = new DataDynamics.ActiveReports.Shape();
            this.label8 = new DataDynamics.ActiveReports.Label();
            this.shape8 = new DataDynamics.ActiveReports.Shape();
            this.label9 = new DataDynamics.ActiveReports.Label();
            this.label10 = new DataDynamics.ActiveReports.Label();
            this.shape9 = new DataDynamics.ActiveReports.Shape();
            this.shape10 = new DataDynamics.ActiveReports.Shape();
            this.shape11 = new DataDynamics.ActiveReports.Shape();
            this.label12 = new DataDynamics.ActiveReports.Label();
            this.label13 = new DataDynamics.ActiveReports.Label();
            this.shape12 = new DataDynamics.ActiveReports.Shape();
            this.shape13 = new DataDynamics.ActiveReports.Shape();
            this.label14 = new DataDynamics.ActiveReports.Label();
            this.shape14 = new DataDynamics.ActiveReports.Shape();
            this.label15 = new DataDynamics.ActiveReports.Label();
            this.label16 = new DataDynamics.ActiveReports.Label();
            this.shape15 = new DataDynamics.ActiveReports.Shape();
            this.shape16 = new DataDynamics.ActiveReports.Shape();
            this.reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue02)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue05)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue50)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue35)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue45)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue55)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue60)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue65)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue70)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue75)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblVCChangeValue,
            this.lblSpeechPurifiedValue,
            this.lblSettingValue,
            this.lblActiveValue,
            this.lblGainAdaptationValue02,
            this.lblSoundClassValue,
            this.shapeSoundClassValue,
            this.shapeActiveValue,
            this.shapeVCChangeValue,
            this.shapeSettingValue,
            this.shapeSpeechPurifiedValue,
            this.shapeGainAdaptationValue02,
            this.lblGainAdaptationValue30,
            this.lblGainAdaptationValue15,
            this.lblGainAdaptationValue10,
            this.lblGainAdaptationValue05,
            this.lblGainAdaptationValue50,
            this.shapeGainAdaptationValue05,
            this.shapeGainAdaptationValue10,
            this.shapeGainAdaptationValue15,
            this.lblGainAdaptationValue20,
            this.lblGainAdaptationValue25,
            this.shapeGainAdaptationValue20,
            this.shapeGainAdaptationValue25,
            this.shapeGainAdaptationValue30,
            this.lblGainAdaptationValue35,
            this.shapeGainAdaptationValue35,
            this.lblGainAdaptationValue40,
            this.lblGainAdaptationValue45,
            this.shapeGainAdaptationValue40,
            this.shapeGainAdaptationValue45,
            this.shapeGainAdaptationValue50,
            this.lblGainAdaptationValue55,
            this.lblGainAdaptationValue60,
            this.shapeGainAdaptationValue55,
            this.shapeGainAdaptationValue60,
            this.lblGainAdaptationValue65,
            this.shapeGainAdaptationValue65,
            this.lblGainAdaptationValue70,
            this.lblGainAdaptationValue75,
            this.shapeGainAdaptationValue70,
            this.shapeGainAdaptationValue75});
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
            // 
            // lblVCChangeValue
            // 
            this.lblVCChangeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActiveValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActiveValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            // lblGainAdaptationValue02
            // 
            this.lblGainAdaptationValue02.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue02.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue02.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue02.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue02.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue02.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue02.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue02.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue02.Height = 0.15F;
            this.lblGainAdaptationValue02.HyperLink = null;
            this.lblGainAdaptationValue02.Left = 3.46F;
            this.lblGainAdaptationValue02.Name = "label21";
            this.lblGainAdaptationValue02.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue02.Text = "";
            this.lblGainAdaptationValue02.Top = 0F;
            this.lblGainAdaptationValue02.Width = 0.2F;
            // 
            // lblSoundClassValue
            // 
            this.lblSoundClassValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActiveValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActiveValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurifiedValue.Height = 0.15F;
            this.shapeSpeechPurifiedValue.Left = 2.5F;
            this.shapeSpeechPurifiedValue.Name = "shapeSpeechPurifiedValue";
            this.shapeSpeechPurifiedValue.RoundingRadius = 9.999999F;
            this.shapeSpeechPurifiedValue.Top = 0F;
            this.shapeSpeechPurifiedValue.Width = 0.95F;
            // 
            // shapeGainAdaptationValue02
            // 
            this.shapeGainAdaptationValue02.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue02.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue02.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue02.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue02.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue02.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue02.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue02.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue02.Height = 0.15F;
            this.shapeGainAdaptationValue02.Left = 3.45F;
            this.shapeGainAdaptationValue02.Name = "shape21";
            this.shapeGainAdaptationValue02.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue02.Top = 0F;
            this.shapeGainAdaptationValue02.Width = 0.22F;
            // 
            // lblGainAdaptationValue30
            // 
            this.lblGainAdaptationValue30.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue30.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue30.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue30.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue30.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue30.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue30.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue30.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue30.Height = 0.15F;
            this.lblGainAdaptationValue30.HyperLink = null;
            this.lblGainAdaptationValue30.Left = 4.88F;
            this.lblGainAdaptationValue30.Name = "label27";
            this.lblGainAdaptationValue30.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue30.Text = "";
            this.lblGainAdaptationValue30.Top = 0F;
            this.lblGainAdaptationValue30.Width = 0.2F;
            // 
            // lblGainAdaptationValue15
            // 
            this.lblGainAdaptationValue15.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue15.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue15.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue15.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue15.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue15.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue15.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue15.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue15.Height = 0.15F;
            this.lblGainAdaptationValue15.HyperLink = null;
            this.lblGainAdaptationValue15.Left = 4.14F;
            this.lblGainAdaptationValue15.Name = "label24";
            this.lblGainAdaptationValue15.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue15.Text = "";
            this.lblGainAdaptationValue15.Top = 0F;
            this.lblGainAdaptationValue15.Width = 0.2F;
            // 
            // lblGainAdaptationValue10
            // 
            this.lblGainAdaptationValue10.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue10.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue10.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue10.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue10.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue10.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue10.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue10.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue10.Height = 0.15F;
            this.lblGainAdaptationValue10.HyperLink = null;
            this.lblGainAdaptationValue10.Left = 3.9F;
            this.lblGainAdaptationValue10.Name = "label23";
            this.lblGainAdaptationValue10.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue10.Text = "";
            this.lblGainAdaptationValue10.Top = 0F;
            this.lblGainAdaptationValue10.Width = 0.2F;
            // 
            // lblGainAdaptationValue05
            // 
            this.lblGainAdaptationValue05.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue05.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue05.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue05.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue05.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue05.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue05.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue05.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue05.Height = 0.15F;
            this.lblGainAdaptationValue05.HyperLink = null;
            this.lblGainAdaptationValue05.Left = 3.6875F;
            this.lblGainAdaptationValue05.Name = "label22";
            this.lblGainAdaptationValue05.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue05.Text = "";
            this.lblGainAdaptationValue05.Top = 0F;
            this.lblGainAdaptationValue05.Width = 0.2F;
            // 
            // lblGainAdaptationValue50
            // 
            this.lblGainAdaptationValue50.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue50.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue50.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue50.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue50.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue50.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue50.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue50.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue50.Height = 0.15F;
            this.lblGainAdaptationValue50.HyperLink = null;
            this.lblGainAdaptationValue50.Left = 5.875F;
            this.lblGainAdaptationValue50.Name = "label31";
            this.lblGainAdaptationValue50.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue50.Text = "";
            this.lblGainAdaptationValue50.Top = 0F;
            this.lblGainAdaptationValue50.Width = 0.2F;
            // 
            // shapeGainAdaptationValue05
            // 
            this.shapeGainAdaptationValue05.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue05.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue05.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue05.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue05.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue05.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue05.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue05.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue05.Height = 0.15F;
            this.shapeGainAdaptationValue05.Left = 3.67F;
            this.shapeGainAdaptationValue05.Name = "shape22";
            this.shapeGainAdaptationValue05.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue05.Top = 0F;
            this.shapeGainAdaptationValue05.Width = 0.22F;
            // 
            // shapeGainAdaptationValue10
            // 
            this.shapeGainAdaptationValue10.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue10.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue10.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue10.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue10.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue10.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue10.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue10.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue10.Height = 0.15F;
            this.shapeGainAdaptationValue10.Left = 3.89F;
            this.shapeGainAdaptationValue10.Name = "shape23";
            this.shapeGainAdaptationValue10.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue10.Top = 0F;
            this.shapeGainAdaptationValue10.Width = 0.22F;
            // 
            // shapeGainAdaptationValue15
            // 
            this.shapeGainAdaptationValue15.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue15.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue15.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue15.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue15.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue15.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue15.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue15.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue15.Height = 0.15F;
            this.shapeGainAdaptationValue15.Left = 4.1F;
            this.shapeGainAdaptationValue15.Name = "shape24";
            this.shapeGainAdaptationValue15.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue15.Top = 0F;
            this.shapeGainAdaptationValue15.Width = 0.26F;
            // 
            // lblGainAdaptationValue20
            // 
            this.lblGainAdaptationValue20.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue20.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue20.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue20.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue20.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue20.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue20.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue20.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue20.Height = 0.15F;
            this.lblGainAdaptationValue20.HyperLink = null;
            this.lblGainAdaptationValue20.Left = 4.38F;
            this.lblGainAdaptationValue20.Name = "label25";
            this.lblGainAdaptationValue20.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue20.Text = "";
            this.lblGainAdaptationValue20.Top = 0F;
            this.lblGainAdaptationValue20.Width = 0.18F;
            // 
            // lblGainAdaptationValue25
            // 
            this.lblGainAdaptationValue25.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue25.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue25.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue25.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue25.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue25.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue25.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue25.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue25.Height = 0.15F;
            this.lblGainAdaptationValue25.HyperLink = null;
            this.lblGainAdaptationValue25.Left = 4.62F;
            this.lblGainAdaptationValue25.Name = "label26";
            this.lblGainAdaptationValue25.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue25.Text = "";
            this.lblGainAdaptationValue25.Top = 0F;
            this.lblGainAdaptationValue25.Width = 0.2F;
            // 
            // shapeGainAdaptationValue20
            // 
            this.shapeGainAdaptationValue20.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue20.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue20.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue20.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue20.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue20.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue20.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue20.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue20.Height = 0.15F;
            this.shapeGainAdaptationValue20.Left = 4.36F;
            this.shapeGainAdaptationValue20.Name = "shape25";
            this.shapeGainAdaptationValue20.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue20.Top = 0F;
            this.shapeGainAdaptationValue20.Width = 0.22F;
            // 
            // shapeGainAdaptationValue25
            // 
            this.shapeGainAdaptationValue25.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue25.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue25.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue25.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue25.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue25.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue25.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue25.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue25.Height = 0.15F;
            this.shapeGainAdaptationValue25.Left = 4.58F;
            this.shapeGainAdaptationValue25.Name = "shape26";
            this.shapeGainAdaptationValue25.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue25.Top = 0F;
            this.shapeGainAdaptationValue25.Width = 0.28F;
            // 
            // shapeGainAdaptationValue30
            // 
            this.shapeGainAdaptationValue30.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue30.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue30.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue30.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue30.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue30.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue30.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue30.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue30.Height = 0.15F;
            this.shapeGainAdaptationValue30.Left = 4.86F;
            this.shapeGainAdaptationValue30.Name = "shape27";
            this.shapeGainAdaptationValue30.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue30.Top = 0F;
            this.shapeGainAdaptationValue30.Width = 0.22F;
            // 
            // lblGainAdaptationValue35
            // 
            this.lblGainAdaptationValue35.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue35.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue35.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue35.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue35.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue35.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue35.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue35.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue35.Height = 0.15F;
            this.lblGainAdaptationValue35.HyperLink = null;
            this.lblGainAdaptationValue35.Left = 5.12F;
            this.lblGainAdaptationValue35.Name = "label28";
            this.lblGainAdaptationValue35.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue35.Text = "";
            this.lblGainAdaptationValue35.Top = 0F;
            this.lblGainAdaptationValue35.Width = 0.2F;
            // 
            // shapeGainAdaptationValue35
            // 
            this.shapeGainAdaptationValue35.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue35.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue35.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue35.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue35.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue35.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue35.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue35.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue35.Height = 0.15F;
            this.shapeGainAdaptationValue35.Left = 5.08F;
            this.shapeGainAdaptationValue35.Name = "shape28";
            this.shapeGainAdaptationValue35.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue35.Top = 0F;
            this.shapeGainAdaptationValue35.Width = 0.26F;
            // 
            // lblGainAdaptationValue40
            // 
            this.lblGainAdaptationValue40.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue40.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue40.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue40.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue40.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue40.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue40.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue40.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue40.Height = 0.15F;
            this.lblGainAdaptationValue40.HyperLink = null;
            this.lblGainAdaptationValue40.Left = 5.38F;
            this.lblGainAdaptationValue40.Name = "label29";
            this.lblGainAdaptationValue40.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue40.Text = "";
            this.lblGainAdaptationValue40.Top = 0F;
            this.lblGainAdaptationValue40.Width = 0.18F;
            // 
            // lblGainAdaptationValue45
            // 
            this.lblGainAdaptationValue45.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue45.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue45.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue45.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue45.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue45.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue45.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue45.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue45.Height = 0.15F;
            this.lblGainAdaptationValue45.HyperLink = null;
            this.lblGainAdaptationValue45.Left = 5.6F;
            this.lblGainAdaptationValue45.Name = "label30";
            this.lblGainAdaptationValue45.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue45.Text = "";
            this.lblGainAdaptationValue45.Top = 0F;
            this.lblGainAdaptationValue45.Width = 0.2F;
            // 
            // shapeGainAdaptationValue40
            // 
            this.shapeGainAdaptationValue40.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue40.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue40.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue40.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue40.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue40.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue40.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue40.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue40.Height = 0.15F;
            this.shapeGainAdaptationValue40.Left = 5.34F;
            this.shapeGainAdaptationValue40.Name = "shape29";
            this.shapeGainAdaptationValue40.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue40.Top = 0F;
            this.shapeGainAdaptationValue40.Width = 0.22F;
            // 
            // shapeGainAdaptationValue45
            // 
            this.shapeGainAdaptationValue45.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue45.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue45.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue45.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue45.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue45.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue45.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue45.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue45.Height = 0.15F;
            this.shapeGainAdaptationValue45.Left = 5.5625F;
            this.shapeGainAdaptationValue45.Name = "shape30";
            this.shapeGainAdaptationValue45.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue45.Top = 0F;
            this.shapeGainAdaptationValue45.Width = 0.28F;
            // 
            // shapeGainAdaptationValue50
            // 
            this.shapeGainAdaptationValue50.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue50.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue50.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue50.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue50.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue50.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue50.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue50.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue50.Height = 0.15F;
            this.shapeGainAdaptationValue50.Left = 5.84F;
            this.shapeGainAdaptationValue50.Name = "shape31";
            this.shapeGainAdaptationValue50.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue50.Top = 0F;
            this.shapeGainAdaptationValue50.Width = 0.22F;
            // 
            // lblGainAdaptationValue55
            // 
            this.lblGainAdaptationValue55.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue55.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue55.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue55.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue55.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue55.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue55.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue55.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue55.Height = 0.15F;
            this.lblGainAdaptationValue55.HyperLink = null;
            this.lblGainAdaptationValue55.Left = 6.1F;
            this.lblGainAdaptationValue55.Name = "label32";
            this.lblGainAdaptationValue55.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue55.Text = "";
            this.lblGainAdaptationValue55.Top = 0F;
            this.lblGainAdaptationValue55.Width = 0.2F;
            // 
            // lblGainAdaptationValue60
            // 
            this.lblGainAdaptationValue60.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue60.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue60.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue60.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue60.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue60.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue60.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue60.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue60.Height = 0.15F;
            this.lblGainAdaptationValue60.HyperLink = null;
            this.lblGainAdaptationValue60.Left = 6.375F;
            this.lblGainAdaptationValue60.Name = "label33";
            this.lblGainAdaptationValue60.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue60.Text = "";
            this.lblGainAdaptationValue60.Top = 0F;
            this.lblGainAdaptationValue60.Width = 0.18F;
            // 
            // shapeGainAdaptationValue55
            // 
            this.shapeGainAdaptationValue55.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue55.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue55.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue55.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue55.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue55.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue55.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue55.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue55.Height = 0.15F;
            this.shapeGainAdaptationValue55.Left = 6.0625F;
            this.shapeGainAdaptationValue55.Name = "shape32";
            this.shapeGainAdaptationValue55.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue55.Top = 0F;
            this.shapeGainAdaptationValue55.Width = 0.28F;
            // 
            // shapeGainAdaptationValue60
            // 
            this.shapeGainAdaptationValue60.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue60.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue60.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue60.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue60.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue60.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue60.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue60.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue60.Height = 0.15F;
            this.shapeGainAdaptationValue60.Left = 6.34F;
            this.shapeGainAdaptationValue60.Name = "shape33";
            this.shapeGainAdaptationValue60.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue60.Top = 0F;
            this.shapeGainAdaptationValue60.Width = 0.22F;
            // 
            // lblGainAdaptationValue65
            // 
            this.lblGainAdaptationValue65.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue65.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue65.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue65.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue65.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue65.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue65.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue65.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue65.Height = 0.15F;
            this.lblGainAdaptationValue65.HyperLink = null;
            this.lblGainAdaptationValue65.Left = 6.58F;
            this.lblGainAdaptationValue65.Name = "label34";
            this.lblGainAdaptationValue65.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue65.Text = "";
            this.lblGainAdaptationValue65.Top = 0F;
            this.lblGainAdaptationValue65.Width = 0.22F;
            // 
            // shapeGainAdaptationValue65
            // 
            this.shapeGainAdaptationValue65.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue65.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue65.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue65.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue65.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue65.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue65.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue65.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue65.Height = 0.15F;
            this.shapeGainAdaptationValue65.Left = 6.5625F;
            this.shapeGainAdaptationValue65.Name = "shape34";
            this.shapeGainAdaptationValue65.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue65.Top = 0F;
            this.shapeGainAdaptationValue65.Width = 0.26F;
            // 
            // lblGainAdaptationValue70
            // 
            this.lblGainAdaptationValue70.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue70.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue70.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue70.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue70.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue70.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue70.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue70.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue70.Height = 0.15F;
            this.lblGainAdaptationValue70.HyperLink = null;
            this.lblGainAdaptationValue70.Left = 6.83F;
            this.lblGainAdaptationValue70.Name = "label35";
            this.lblGainAdaptationValue70.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue70.Text = "";
            this.lblGainAdaptationValue70.Top = 0F;
            this.lblGainAdaptationValue70.Width = 0.2F;
            // 
            // lblGainAdaptationValue75
            // 
            this.lblGainAdaptationValue75.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue75.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue75.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue75.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue75.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue75.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue75.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdaptationValue75.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdaptationValue75.Height = 0.15F;
            this.lblGainAdaptationValue75.HyperLink = null;
            this.lblGainAdaptationValue75.Left = 7.05F;
            this.lblGainAdaptationValue75.Name = "label36";
            this.lblGainAdaptationValue75.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            this.lblGainAdaptationValue75.Text = "";
            this.lblGainAdaptationValue75.Top = 0F;
            this.lblGainAdaptationValue75.Width = 0.22F;
            // 
            // shapeGainAdaptationValue70
            // 
            this.shapeGainAdaptationValue70.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue70.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue70.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue70.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue70.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue70.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue70.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue70.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue70.Height = 0.15F;
            this.shapeGainAdaptationValue70.Left = 6.82F;
            this.shapeGainAdaptationValue70.Name = "shape35";
            this.shapeGainAdaptationValue70.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue70.Top = 0F;
            this.shapeGainAdaptationValue70.Width = 0.2F;
            // 
            // shapeGainAdaptationValue75
            // 
            this.shapeGainAdaptationValue75.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue75.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue75.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue75.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue75.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue75.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue75.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGainAdaptationValue75.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGainAdaptationValue75.Height = 0.15F;
            this.shapeGainAdaptationValue75.Left = 7.02F;
            this.shapeGainAdaptationValue75.Name = "shape36";
            this.shapeGainAdaptationValue75.RoundingRadius = 9.999999F;
            this.shapeGainAdaptationValue75.Top = 0F;
            this.shapeGainAdaptationValue75.Width = 0.28F;
            // 
            // reportHeader1
            // 
            this.reportHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.label11,
            this.label7,
            this.label4,
            this.label3,
            this.label2,
            this.label1,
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
            this.shape1,
            this.shape2,
            this.shape3,
            this.shape4,
            this.label5,
            this.label6,
            this.shape5,
            this.shape6,
            this.shape7,
            this.label8,
            this.shape8,
            this.label9,
            this.label10,
            this.shape9,
            this.shape10,
            this.shape11,
            this.label12,
            this.label13,
            this.shape12,
            this.shape13,
            this.label14,
            this.shape14,
            this.label15,
            this.label16,
            this.shape15,
            this.shape16});
            this.reportHeader1.Height = 0.15F;
            this.reportHeader1.Name = "reportHeader1";
            // 
            // label11
            // 
            this.label11.Border.BottomColor = System.Drawing.Color.Black;
            this.label11.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label11.Border.LeftColor = System.Drawing.Color.Black;
            this.label11.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label11.Border.RightColor = System.Drawing.Color.Black;
            this.label11.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label11.Border.TopColor = System.Drawing.Color.Black;
            this.label11.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label11.Height = 0.15F;
            this.label11.HyperLink = null;
            this.label11.Left = 5.86F;
            this.label11.Name = "label11";
            this.label11.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label11.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_5_0);
            this.label11.Top = 0F;
            this.label11.Width = 0.2F;
            // 
            // label7
            // 
            this.label7.Border.BottomColor = System.Drawing.Color.Black;
            this.label7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label7.Border.LeftColor = System.Drawing.Color.Black;
            this.label7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label7.Border.RightColor = System.Drawing.Color.Black;
            this.label7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label7.Border.TopColor = System.Drawing.Color.Black;
            this.label7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label7.Height = 0.15F;
            this.label7.HyperLink = null;
            this.label7.Left = 4.88F;
            this.label7.Name = "label7";
            this.label7.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label7.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_3_0);
            this.label7.Top = 0F;
            this.label7.Width = 0.2F;
            // 
            // label4
            // 
            this.label4.Border.BottomColor = System.Drawing.Color.Black;
            this.label4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label4.Border.LeftColor = System.Drawing.Color.Black;
            this.label4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label4.Border.RightColor = System.Drawing.Color.Black;
            this.label4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label4.Border.TopColor = System.Drawing.Color.Black;
            this.label4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label4.Height = 0.15F;
            this.label4.HyperLink = null;
            this.label4.Left = 4.12F;
            this.label4.Name = "label4";
            this.label4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label4.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_1_5);
            this.label4.Top = 0F;
            this.label4.Width = 0.26F;
            // 
            // label3
            // 
            this.label3.Border.BottomColor = System.Drawing.Color.Black;
            this.label3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label3.Border.LeftColor = System.Drawing.Color.Black;
            this.label3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label3.Border.RightColor = System.Drawing.Color.Black;
            this.label3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label3.Border.TopColor = System.Drawing.Color.Black;
            this.label3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label3.Height = 0.15F;
            this.label3.HyperLink = null;
            this.label3.Left = 3.91F;
            this.label3.Name = "label3";
            this.label3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label3.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_1_0);
            this.label3.Top = 0F;
            this.label3.Width = 0.2F;
            // 
            // label2
            // 
            this.label2.Border.BottomColor = System.Drawing.Color.Black;
            this.label2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label2.Border.LeftColor = System.Drawing.Color.Black;
            this.label2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label2.Border.RightColor = System.Drawing.Color.Black;
            this.label2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label2.Border.TopColor = System.Drawing.Color.Black;
            this.label2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label2.Height = 0.15F;
            this.label2.HyperLink = null;
            this.label2.Left = 3.68F;
            this.label2.Name = "label2";
            this.label2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label2.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_0_5);
            this.label2.Top = 0F;
            this.label2.Width = 0.26F;
            // 
            // label1
            // 
            this.label1.Border.BottomColor = System.Drawing.Color.Black;
            this.label1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label1.Border.LeftColor = System.Drawing.Color.Black;
            this.label1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label1.Border.RightColor = System.Drawing.Color.Black;
            this.label1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label1.Border.TopColor = System.Drawing.Color.Black;
            this.label1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label1.Height = 0.15F;
            this.label1.HyperLink = null;
            this.label1.Left = 3.47F;
            this.label1.Name = "label1";
            this.label1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label1.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_0_2);
            this.label1.Top = 0F;
            this.label1.Width = 0.26F;
            // 
            // shapeSoundClass
            // 
            this.shapeSoundClass.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSoundClass.Height = 0.13F;
            this.lblSoundClass.HyperLink = null;
            this.lblSoundClass.Left = 0.05F;
            this.lblSoundClass.Name = "lblSoundClass";
            this.lblSoundClass.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.title_programs_recent);
            this.lblSoundClass.Top = 0.01F;
            this.lblSoundClass.Width = 0.85F;
            // 
            // lblSetting
            // 
            this.lblSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.RightColor = System.Drawing.Color.Black;
            this.lblSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.TopColor = System.Drawing.Color.Black;
            this.lblSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Height = 0.13F;
            this.lblSetting.HyperLink = null;
            this.lblSetting.Left = 0.92F;
            this.lblSetting.Name = "lblSetting";
            this.lblSetting.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.setting_header);
            this.lblSetting.Top = 0.01F;
            this.lblSetting.Width = 0.43F;
            // 
            // shapeSetting
            // 
            this.shapeSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActive.Border.LeftColor = System.Drawing.Color.Black;
            this.lblActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActive.Border.RightColor = System.Drawing.Color.Black;
            this.lblActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActive.Border.TopColor = System.Drawing.Color.Black;
            this.lblActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblActive.Height = 0.13F;
            this.lblActive.HyperLink = null;
            this.lblActive.Left = 1.37F;
            this.lblActive.Name = "lblActive";
            this.lblActive.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.active);
            this.lblActive.Top = 0.01F;
            this.lblActive.Width = 0.4F;
            // 
            // shapeActive
            // 
            this.shapeActive.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActive.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActive.Border.RightColor = System.Drawing.Color.Black;
            this.shapeActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeActive.Border.TopColor = System.Drawing.Color.Black;
            this.shapeActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChange.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChange.Border.RightColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChange.Border.TopColor = System.Drawing.Color.Black;
            this.lblVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVCChange.Height = 0.13F;
            this.lblVCChange.HyperLink = null;
            this.lblVCChange.Left = 1.82F;
            this.lblVCChange.Name = "lblVCChange";
            this.lblVCChange.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.vol_control_change);
            this.lblVCChange.Top = 0.01F;
            this.lblVCChange.Width = 0.65F;
            // 
            // shapeVCChange
            // 
            this.shapeVCChange.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChange.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChange.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVCChange.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.shapeSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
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
            this.lblSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            this.lblSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSpeechPurified.Height = 0.13F;
            this.lblSpeechPurified.HyperLink = null;
            this.lblSpeechPurified.Left = 2.52F;
            this.lblSpeechPurified.Name = "lblSpeechPurified";
            this.lblSpeechPurified.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSpeechPurified.Text = "VoiceIQ";
            this.lblSpeechPurified.Top = 0.01F;
            this.lblSpeechPurified.Width = 0.9F;
            // 
            // shape1
            // 
            this.shape1.Border.BottomColor = System.Drawing.Color.Black;
            this.shape1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.LeftColor = System.Drawing.Color.Black;
            this.shape1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.RightColor = System.Drawing.Color.Black;
            this.shape1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.TopColor = System.Drawing.Color.Black;
            this.shape1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Height = 0.15F;
            this.shape1.Left = 3.45F;
            this.shape1.Name = "shape1";
            this.shape1.RoundingRadius = 9.999999F;
            this.shape1.Top = 0F;
            this.shape1.Width = 0.22F;
            // 
            // shape2
            // 
            this.shape2.Border.BottomColor = System.Drawing.Color.Black;
            this.shape2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.LeftColor = System.Drawing.Color.Black;
            this.shape2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.RightColor = System.Drawing.Color.Black;
            this.shape2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.TopColor = System.Drawing.Color.Black;
            this.shape2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Height = 0.15F;
            this.shape2.Left = 3.67F;
            this.shape2.Name = "shape2";
            this.shape2.RoundingRadius = 9.999999F;
            this.shape2.Top = 0F;
            this.shape2.Width = 0.22F;
            // 
            // shape3
            // 
            this.shape3.Border.BottomColor = System.Drawing.Color.Black;
            this.shape3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.LeftColor = System.Drawing.Color.Black;
            this.shape3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.RightColor = System.Drawing.Color.Black;
            this.shape3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.TopColor = System.Drawing.Color.Black;
            this.shape3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Height = 0.15F;
            this.shape3.Left = 3.89F;
            this.shape3.Name = "shape3";
            this.shape3.RoundingRadius = 9.999999F;
            this.shape3.Top = 0F;
            this.shape3.Width = 0.22F;
            // 
            // shape4
            // 
            this.shape4.Border.BottomColor = System.Drawing.Color.Black;
            this.shape4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.LeftColor = System.Drawing.Color.Black;
            this.shape4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.RightColor = System.Drawing.Color.Black;
            this.shape4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.TopColor = System.Drawing.Color.Black;
            this.shape4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Height = 0.15F;
            this.shape4.Left = 4.1F;
            this.shape4.Name = "shape4";
            this.shape4.RoundingRadius = 9.999999F;
            this.shape4.Top = 0F;
            this.shape4.Width = 0.26F;
            // 
            // label5
            // 
            this.label5.Border.BottomColor = System.Drawing.Color.Black;
            this.label5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label5.Border.LeftColor = System.Drawing.Color.Black;
            this.label5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label5.Border.RightColor = System.Drawing.Color.Black;
            this.label5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label5.Border.TopColor = System.Drawing.Color.Black;
            this.label5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label5.Height = 0.15F;
            this.label5.HyperLink = null;
            this.label5.Left = 4.375F;
            this.label5.Name = "label5";
            this.label5.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label5.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_2_0);
            this.label5.Top = 0F;
            this.label5.Width = 0.2F;
            // 
            // label6
            // 
            this.label6.Border.BottomColor = System.Drawing.Color.Black;
            this.label6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label6.Border.LeftColor = System.Drawing.Color.Black;
            this.label6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label6.Border.RightColor = System.Drawing.Color.Black;
            this.label6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label6.Border.TopColor = System.Drawing.Color.Black;
            this.label6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label6.Height = 0.15F;
            this.label6.HyperLink = null;
            this.label6.Left = 4.6F;
            this.label6.Name = "label6";
            this.label6.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label6.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_2_5);
            this.label6.Top = 0F;
            this.label6.Width = 0.26F;
            // 
            // shape5
            // 
            this.shape5.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.RightColor = System.Drawing.Color.Black;
            this.shape5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.TopColor = System.Drawing.Color.Black;
            this.shape5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Height = 0.15F;
            this.shape5.Left = 4.36F;
            this.shape5.Name = "shape5";
            this.shape5.RoundingRadius = 9.999999F;
            this.shape5.Top = 0F;
            this.shape5.Width = 0.22F;
            // 
            // shape6
            // 
            this.shape6.Border.BottomColor = System.Drawing.Color.Black;
            this.shape6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.LeftColor = System.Drawing.Color.Black;
            this.shape6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.RightColor = System.Drawing.Color.Black;
            this.shape6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.TopColor = System.Drawing.Color.Black;
            this.shape6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Height = 0.15F;
            this.shape6.Left = 4.58F;
            this.shape6.Name = "shape6";
            this.shape6.RoundingRadius = 9.999999F;
            this.shape6.Top = 0F;
            this.shape6.Width = 0.28F;
            // 
            // shape7
            // 
            this.shape7.Border.BottomColor = System.Drawing.Color.Black;
            this.shape7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.LeftColor = System.Drawing.Color.Black;
            this.shape7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.RightColor = System.Drawing.Color.Black;
            this.shape7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.TopColor = System.Drawing.Color.Black;
            this.shape7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Height = 0.15F;
            this.shape7.Left = 4.86F;
            this.shape7.Name = "shape7";
            this.shape7.RoundingRadius = 9.999999F;
            this.shape7.Top = 0F;
            this.shape7.Width = 0.22F;
            // 
            // label8
            // 
            this.label8.Border.BottomColor = System.Drawing.Color.Black;
            this.label8.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label8.Border.LeftColor = System.Drawing.Color.Black;
            this.label8.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label8.Border.RightColor = System.Drawing.Color.Black;
            this.label8.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label8.Border.TopColor = System.Drawing.Color.Black;
            this.label8.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label8.Height = 0.15F;
            this.label8.HyperLink = null;
            this.label8.Left = 5.11F;
            this.label8.Name = "label8";
            this.label8.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label8.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_3_5);
            this.label8.Top = 0F;
            this.label8.Width = 0.26F;
            // 
            // shape8
            // 
            this.shape8.Border.BottomColor = System.Drawing.Color.Black;
            this.shape8.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.LeftColor = System.Drawing.Color.Black;
            this.shape8.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.RightColor = System.Drawing.Color.Black;
            this.shape8.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.TopColor = System.Drawing.Color.Black;
            this.shape8.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Height = 0.15F;
            this.shape8.Left = 5.08F;
            this.shape8.Name = "shape8";
            this.shape8.RoundingRadius = 9.999999F;
            this.shape8.Top = 0F;
            this.shape8.Width = 0.26F;
            // 
            // label9
            // 
            this.label9.Border.BottomColor = System.Drawing.Color.Black;
            this.label9.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label9.Border.LeftColor = System.Drawing.Color.Black;
            this.label9.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label9.Border.RightColor = System.Drawing.Color.Black;
            this.label9.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label9.Border.TopColor = System.Drawing.Color.Black;
            this.label9.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label9.Height = 0.15F;
            this.label9.HyperLink = null;
            this.label9.Left = 5.375F;
            this.label9.Name = "label9";
            this.label9.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label9.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_4_0);
            this.label9.Top = 0F;
            this.label9.Width = 0.2F;
            // 
            // label10
            // 
            this.label10.Border.BottomColor = System.Drawing.Color.Black;
            this.label10.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label10.Border.LeftColor = System.Drawing.Color.Black;
            this.label10.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label10.Border.RightColor = System.Drawing.Color.Black;
            this.label10.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label10.Border.TopColor = System.Drawing.Color.Black;
            this.label10.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label10.Height = 0.15F;
            this.label10.HyperLink = null;
            this.label10.Left = 5.57F;
            this.label10.Name = "label10";
            this.label10.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label10.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_4_5);
            this.label10.Top = 0F;
            this.label10.Width = 0.26F;
            // 
            // shape9
            // 
            this.shape9.Border.BottomColor = System.Drawing.Color.Black;
            this.shape9.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape9.Border.LeftColor = System.Drawing.Color.Black;
            this.shape9.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape9.Border.RightColor = System.Drawing.Color.Black;
            this.shape9.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape9.Border.TopColor = System.Drawing.Color.Black;
            this.shape9.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape9.Height = 0.15F;
            this.shape9.Left = 5.34F;
            this.shape9.Name = "shape9";
            this.shape9.RoundingRadius = 9.999999F;
            this.shape9.Top = 0F;
            this.shape9.Width = 0.22F;
            // 
            // shape10
            // 
            this.shape10.Border.BottomColor = System.Drawing.Color.Black;
            this.shape10.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape10.Border.LeftColor = System.Drawing.Color.Black;
            this.shape10.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape10.Border.RightColor = System.Drawing.Color.Black;
            this.shape10.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape10.Border.TopColor = System.Drawing.Color.Black;
            this.shape10.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape10.Height = 0.15F;
            this.shape10.Left = 5.56F;
            this.shape10.Name = "shape10";
            this.shape10.RoundingRadius = 9.999999F;
            this.shape10.Top = 0F;
            this.shape10.Width = 0.28F;
            // 
            // shape11
            // 
            this.shape11.Border.BottomColor = System.Drawing.Color.Black;
            this.shape11.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape11.Border.LeftColor = System.Drawing.Color.Black;
            this.shape11.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape11.Border.RightColor = System.Drawing.Color.Black;
            this.shape11.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape11.Border.TopColor = System.Drawing.Color.Black;
            this.shape11.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape11.Height = 0.15F;
            this.shape11.Left = 5.84F;
            this.shape11.Name = "shape11";
            this.shape11.RoundingRadius = 9.999999F;
            this.shape11.Top = 0F;
            this.shape11.Width = 0.22F;
            // 
            // label12
            // 
            this.label12.Border.BottomColor = System.Drawing.Color.Black;
            this.label12.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label12.Border.LeftColor = System.Drawing.Color.Black;
            this.label12.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label12.Border.RightColor = System.Drawing.Color.Black;
            this.label12.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label12.Border.TopColor = System.Drawing.Color.Black;
            this.label12.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label12.Height = 0.15F;
            this.label12.HyperLink = null;
            this.label12.Left = 6.11F;
            this.label12.Name = "label12";
            this.label12.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label12.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_5_5);
            this.label12.Top = 0F;
            this.label12.Width = 0.26F;
            // 
            // label13
            // 
            this.label13.Border.BottomColor = System.Drawing.Color.Black;
            this.label13.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label13.Border.LeftColor = System.Drawing.Color.Black;
            this.label13.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label13.Border.RightColor = System.Drawing.Color.Black;
            this.label13.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label13.Border.TopColor = System.Drawing.Color.Black;
            this.label13.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label13.Height = 0.15F;
            this.label13.HyperLink = null;
            this.label13.Left = 6.38F;
            this.label13.Name = "label13";
            this.label13.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label13.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_6_0);
            this.label13.Top = 0F;
            this.label13.Width = 0.2F;
            // 
            // shape12
            // 
            this.shape12.Border.BottomColor = System.Drawing.Color.Black;
            this.shape12.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape12.Border.LeftColor = System.Drawing.Color.Black;
            this.shape12.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape12.Border.RightColor = System.Drawing.Color.Black;
            this.shape12.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape12.Border.TopColor = System.Drawing.Color.Black;
            this.shape12.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape12.Height = 0.15F;
            this.shape12.Left = 6.06F;
            this.shape12.Name = "shape12";
            this.shape12.RoundingRadius = 9.999999F;
            this.shape12.Top = 0F;
            this.shape12.Width = 0.28F;
            // 
            // shape13
            // 
            this.shape13.Border.BottomColor = System.Drawing.Color.Black;
            this.shape13.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape13.Border.LeftColor = System.Drawing.Color.Black;
            this.shape13.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape13.Border.RightColor = System.Drawing.Color.Black;
            this.shape13.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape13.Border.TopColor = System.Drawing.Color.Black;
            this.shape13.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape13.Height = 0.15F;
            this.shape13.Left = 6.34F;
            this.shape13.Name = "shape13";
            this.shape13.RoundingRadius = 9.999999F;
            this.shape13.Top = 0F;
            this.shape13.Width = 0.22F;
            // 
            // label14
            // 
            this.label14.Border.BottomColor = System.Drawing.Color.Black;
            this.label14.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label14.Border.LeftColor = System.Drawing.Color.Black;
            this.label14.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label14.Border.RightColor = System.Drawing.Color.Black;
            this.label14.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label14.Border.TopColor = System.Drawing.Color.Black;
            this.label14.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label14.Height = 0.15F;
            this.label14.HyperLink = null;
            this.label14.Left = 6.57F;
            this.label14.Name = "label14";
            this.label14.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label14.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_6_5);
            this.label14.Top = 0F;
            this.label14.Width = 0.26F;
            // 
            // shape14
            // 
            this.shape14.Border.BottomColor = System.Drawing.Color.Black;
            this.shape14.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape14.Border.LeftColor = System.Drawing.Color.Black;
            this.shape14.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape14.Border.RightColor = System.Drawing.Color.Black;
            this.shape14.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape14.Border.TopColor = System.Drawing.Color.Black;
            this.shape14.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape14.Height = 0.15F;
            this.shape14.Left = 6.56F;
            this.shape14.Name = "shape14";
            this.shape14.RoundingRadius = 9.999999F;
            this.shape14.Top = 0F;
            this.shape14.Width = 0.26F;
            // 
            // label15
            // 
            this.label15.Border.BottomColor = System.Drawing.Color.Black;
            this.label15.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label15.Border.LeftColor = System.Drawing.Color.Black;
            this.label15.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label15.Border.RightColor = System.Drawing.Color.Black;
            this.label15.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label15.Border.TopColor = System.Drawing.Color.Black;
            this.label15.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label15.Height = 0.15F;
            this.label15.HyperLink = null;
            this.label15.Left = 6.85F;
            this.label15.Name = "label15";
            this.label15.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label15.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_7_0);
            this.label15.Top = 0F;
            this.label15.Width = 0.2F;
            // 
            // label16
            // 
            this.label16.Border.BottomColor = System.Drawing.Color.Black;
            this.label16.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label16.Border.LeftColor = System.Drawing.Color.Black;
            this.label16.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label16.Border.RightColor = System.Drawing.Color.Black;
            this.label16.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label16.Border.TopColor = System.Drawing.Color.Black;
            this.label16.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.label16.Height = 0.15F;
            this.label16.HyperLink = null;
            this.label16.Left = 7.04F;
            this.label16.Name = "label16";
            this.label16.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.label16.Text = AudiologyTranslator.GetString(AudiologyStringKeys.freq_7_5);
            this.label16.Top = 0F;
            this.label16.Width = 0.26F;
            // 
            // shape15
            // 
            this.shape15.Border.BottomColor = System.Drawing.Color.Black;
            this.shape15.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape15.Border.LeftColor = System.Drawing.Color.Black;
            this.shape15.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape15.Border.RightColor = System.Drawing.Color.Black;
            this.shape15.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape15.Border.TopColor = System.Drawing.Color.Black;
            this.shape15.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape15.Height = 0.15F;
            this.shape15.Left = 6.82F;
            this.shape15.Name = "shape15";
            this.shape15.RoundingRadius = 9.999999F;
            this.shape15.Top = 0F;
            this.shape15.Width = 0.2F;
            // 
            // shape16
            // 
            this.shape16.Border.BottomColor = System.Drawing.Color.Black;
            this.shape16.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape16.Border.LeftColor = System.Drawing.Color.Black;
            this.shape16.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape16.Border.RightColor = System.Drawing.Color.Black;
            this.shape16.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape16.Border.TopColor = System.Drawing.Color.Black;
            this.shape16.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape16.Height = 0.15F;
            this.shape16.Left = 7.02F;
            this.shape16.Name = "shape16";
            this.shape16.RoundingRadius = 9.999999F;
            this.shape16.Top = 0F;
            this.shape16.Width = 0.28F;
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
            // Features16Channels
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.3F;
            this.Sections.Add(this.reportHeader1);
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.Sections.Add(this.reportFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; f" +
            "ont-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: i" +
            "talic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Features_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue02)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue05)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue50)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue35)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue45)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue55)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue60)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue65)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue70)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdaptationValue75)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        #region Local members

        /// <summary>
        /// Column-title row, 0.15 units tall; its background is replaced in the constructor with
        /// TableColor.
        /// </summary>
        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        /// <summary>
        /// Zero height with no controls, so it prints nothing.
        /// </summary>
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        /// <summary>
        /// Sound class heading; it uses the same translator key in the designer and in Localize.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblSoundClass;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        /// <summary>
        /// Zero height with no controls.
        /// </summary>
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
        /// <summary>
        /// Its designer text is always overwritten by the constructor argument through Localize.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblSpeechPurified;
        /// <summary>
        /// The detail background shapes sit under their labels at the same Left and width as the
        /// matching header shapes, so values line up with their headings.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeSoundClassValue;
        /// <summary>
        /// shape1 to shape16 are the header cell backgrounds. Each has the same Left and Width as
        /// the detail channel shape in its column, so each heading sits over its values.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shape1;
        /// <summary>
        /// label1 to label16 hold the frequency headings from freq_0_2 to freq_7_5, in ascending
        /// Left order. Label k heads channel k-1.
        /// </summary>
        private DataDynamics.ActiveReports.Label label1;
        private DataDynamics.ActiveReports.Label label2;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Shape shape3;
        private DataDynamics.ActiveReports.Label label3;
        private DataDynamics.ActiveReports.Label label4;
        private DataDynamics.ActiveReports.Shape shape4;
        private DataDynamics.ActiveReports.Label label5;
        private DataDynamics.ActiveReports.Label label6;
        private DataDynamics.ActiveReports.Shape shape5;
        private DataDynamics.ActiveReports.Shape shape6;
        private DataDynamics.ActiveReports.Label label7;
        private DataDynamics.ActiveReports.Shape shape7;
        private DataDynamics.ActiveReports.Label label8;
        private DataDynamics.ActiveReports.Shape shape8;
        private DataDynamics.ActiveReports.Label label9;
        private DataDynamics.ActiveReports.Label label10;
        private DataDynamics.ActiveReports.Shape shape9;
        private DataDynamics.ActiveReports.Shape shape10;
        private DataDynamics.ActiveReports.Label label11;
        private DataDynamics.ActiveReports.Shape shape11;
        private DataDynamics.ActiveReports.Label label12;
        private DataDynamics.ActiveReports.Label label13;
        private DataDynamics.ActiveReports.Shape shape12;
        private DataDynamics.ActiveReports.Shape shape13;
        private DataDynamics.ActiveReports.Label label14;
        private DataDynamics.ActiveReports.Shape shape14;
        private DataDynamics.ActiveReports.Label label15;
        private DataDynamics.ActiveReports.Label label16;
        private DataDynamics.ActiveReports.Shape shape15;
        private DataDynamics.ActiveReports.Shape shape16;
        private DataDynamics.ActiveReports.Shape shapeActiveValue;
        private DataDynamics.ActiveReports.Shape shapeVCChangeValue;
        private DataDynamics.ActiveReports.Shape shapeSettingValue;
        private DataDynamics.ActiveReports.Shape shapeSpeechPurifiedValue;
        private DataDynamics.ActiveReports.Label lblSettingValue;
        private DataDynamics.ActiveReports.Label lblActiveValue;
        private DataDynamics.ActiveReports.Label lblVCChangeValue;
        private DataDynamics.ActiveReports.Label lblSpeechPurifiedValue;

        /// <summary>
        /// The sixteen lblGainAdaptationValue labels, 02 to 75, have no DataField and show channels
        /// 0 to 15 in order. Their runtime Name is label21 to label36, not the field name, so
        /// lookups by name must use those.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue02;
        /// <summary>
        /// Cell background for channel 0. Like all channel shapes, its height is reset at
        /// ReportStart to match the row; its runtime Name is shape21.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue02;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue30;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue15;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue10;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue05;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue50;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue05;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue10;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue15;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue20;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue25;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue20;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue25;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue30;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue35;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue35;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue40;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue45;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue40;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue45;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue50;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue55;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue60;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue55;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue60;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue65;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue65;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue70;
        /// <summary>
        /// Last column, channel 15; it ends at 7.05 + 0.22 = 7.27, inside PrintWidth.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue75;
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue70;
        /// <summary>
        /// Its right edge is 7.02 + 0.28 = 7.30, exactly the report PrintWidth, so widening any
        /// column pushes the table past it.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeGainAdaptationValue75;
        #endregion
    }
}
