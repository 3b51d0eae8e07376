/*
 * Lays out a printable feature table whose rows come from an XMLDataSource node list. The report
 * header shows column titles, and each detail row shows five values bound to node attributes plus
 * twelve channel values read from the node's child elements. The constructor builds the controls
 * in InitializeComponent, localizes the header texts and colours the header and detail sections.
 * When the report runs, Features_ReportStart shares a fixed total height among the rows.
 * groupHeader_Format, raised on each break of @featureType, copies the channel values of the node
 * at featureNumber into the detail labels through GetChannelValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;
using System.Xml;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Summary description for Features12Channels.
    /// </summary>
    public class Features12Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Bold 6.5 pt text, used for the header titles and also for the twelve channel value
        /// labels in the detail row.
        /// </summary>
        private const string HeaderStyle = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
        /// <summary>
        /// Centred 6.5 pt text for the bound value labels of the detail row, except the sound class
        /// label, which aligns left with its own style.
        /// </summary>
        private const string CenteredValueStyle = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";

        /// <summary>
        /// Read by Localize as the speech column title; it is readonly, so it cannot change after
        /// the constructor.
        /// </summary>
        private readonly string voiceIqLabel;
        /// <summary>
        /// Total height of all detail rows in hundredths of an inch. It is shared out evenly among
        /// the rows in ReportStart.
        /// </summary>
        private const int height = 68;
        /// <summary>
        /// Index of the node that the next group header reads its channel values from. It rises by
        /// one on every group header format.
        /// </summary>
        private int featureNumber;

        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private ReportFooter reportFooter1;
        private Label lblSoundClass;
        private GroupHeader groupHeader;
        private GroupFooter groupFooter1;
        private Label lblSoundClassValue;
        private Shape shapeSoundClass;
        private Label lblSetting;
        private Shape shapeSetting;
        private Label lblActive;
        private Shape shapeActive;
        private Label lblVCChange;
        private Shape shapeVCChange;
        private Shape shapeSpeechPurified;
        private Label lblSpeechPurified;
        private Shape shapeSoundClassValue;
        private Shape shapeActiveValue;
        private Shape shapeVCChangeValue;
        private Shape shapeSettingValue;
        private Shape shapeSpeechPurifiedValue;
        private Label lblSettingValue;
        private Label lblActiveValue;
        private Label lblVCChangeValue;
        private Label lblSpeechPurifiedValue;
        private Shape shapeHeader;
        private Line line1;
        private Line line5;
        private Line line2;
        private Line line11;
        private Line line3;
        private Line line4;
        private Line line6;
        private Line line7;
        private Line line8;
        private Line line9;
        private Line line10;
        private Label lblHeader1;
        private Label lblHeader2;
        private Label lblHeader3;
        private Label lblHeader4;
        private Label lblHeader5;
        private Label lblHeader6;
        private Label lblHeader7;
        private Label lblHeader8;
        private Label lblHeader9;
        private Label lblHeader10;
        private Label lblHeader11;
        private Label lblHeader12;
        private Label lblGainAdaptationValue9;
        private Line line12;
        private Line line16;
        private Line line13;
        private Line line22;
        private Line line14;
        private Line line1515;
        private Line line17;
        private Line line18;
        private Line line19;
        private Line line20;
        private Line line21;
        private Label lblGainAdaptationValue1;
        private Label lblGainAdaptationValue2;
        private Label lblGainAdaptationValue3;
        private Label lblGainAdaptationValue4;
        private Label lblGainAdaptationValue6;
        private Label lblGainAdaptationValue7;
        private Label lblGainAdaptationValue8;
        private Shape shape2;
        private Label lblGainAdaptationValue10;
        private Label lblGainAdaptationValue11;
        private Label lblGainAdaptationValue12;
        private Label lblGainAdaptationValue5;

        /// <summary>
        /// The voiceIqLabel is stored before InitializeComponent, because Localize reads it.
        /// </summary>
        public Features12Channels(string voiceIqLabel)
        {
            this.voiceIqLabel = voiceIqLabel;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This must run after InitializeComponent so the labels exist. It overwrites the texts
            // set there: the setting header uses a different key here, and the speech label only
            // gets its text at this point.
            Localize(this);
            // Only the report header and the detail section get colours here; the group sections
            // and the footer have zero height, so they show nothing.
            reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        ///   Sets the language specific text of the header labels.
        /// </summary>
        /// <param name="target"></param>
        public void Localize(ActiveReport target)
        {
            lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Feature_ActiveProperty) ;
            lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Feature_SettingProperty);
            lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Feature_SoundClassProperty);
            // This caller-supplied text is shown as given, without translation.
            lblSpeechPurified.Text = voiceIqLabel;
            // The twelve channel header labels are not set here, so they keep the texts read in
            // InitializeComponent.
            lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlChangeProperty);
        }
        #region Event handlers

        /// <summary>
        /// ReportStart runs before any section is formatted, so the sizes set here apply to every
        /// detail row. They replace the 0.15 inch defaults from SetupShape, SetupLine and
        /// SetupLabel.
        /// </summary>
        private void Features_ReportStart(object sender, EventArgs e)
        {
            // DataSource must be an XMLDataSource before the report runs; any other type throws
            // InvalidCastException here, and a null source fails on NodeList.
            var nodeList = ((XMLDataSource)DataSource).NodeList;
            int itemCount = nodeList.Count;
            // Returning early also avoids a division by zero in the height calculation below.
            if (itemCount == 0)
            {
                return;
            }

            // Integer division happens before the scale. With 5 rows, 68 / 5 = 13, which gives
            // 0.13 inch per row. With 3 rows, 68 / 3 = 22, which gives 0.22 inch. An empty node
            // list keeps the designer heights, and more than 68 rows gives a height of zero.
            float sectionHeight = height / itemCount * 0.01f;
            // Every control in the detail row gets the same height as the section, so shapes,
            // lines and labels stay aligned as the row shrinks or grows.
            shapeActiveValue.Height = shapeSettingValue.Height = shapeSoundClassValue.Height =
            shapeSpeechPurifiedValue.Height = shapeVCChangeValue.Height = sectionHeight;

            lblActiveValue.Height = lblSettingValue.Height = lblSoundClassValue.Height =
            lblSpeechPurifiedValue.Height = lblVCChangeValue.Height = sectionHeight;
           
            line12.Height = line13.Height = line14.Height = line1515.Height = line16.Height
                = line17.Height = line18.Height = line19.Height = line20.Height = line21.Height = line22.Height = sectionHeight;


            lblGainAdaptationValue1.Height = lblGainAdaptationValue2.Height = lblGainAdaptationValue3.Height
                = lblGainAdaptationValue4.Height = lblGainAdaptationValue5.Height = lblGainAdaptationValue6.Height
                = lblGainAdaptationValue7.Height = lblGainAdaptationValue8.Height = lblGainAdaptationValue9.Height
                = lblGainAdaptationValue10.Height = lblGainAdaptationValue11.Height = lblGainAdaptationValue12.Height = sectionHeight;

            shape2.Height = sectionHeight;
            
            // The section is sized last, to the same value as its controls, so no blank band is
            // left under each row.
            detail.Height = sectionHeight;

        }
        /// <summary>
        /// The group header has zero height and prints nothing itself; its Format event serves only
        /// to load channel values into the detail labels that follow it.
        /// </summary>
        private void groupHeader_Format(object sender, EventArgs e)
        {
            var nodeList =  ((XMLDataSource) DataSource).NodeList;
            // This assumes the group headers are formatted in node order, one per node. The groups
            // break on @featureType, so adjacent nodes with the same type would share a header and
            // move the index out of step. Past the end of the list, XmlNodeList returns null
            // instead of throwing, and the old label texts stay.
            XmlNode featureNode = nodeList[featureNumber];
            if (featureNode != null)
            {
                // Label n takes child n minus 1, so the columns follow the child order of the
                // node, not any element names.
                lblGainAdaptationValue1.Text = GetChannelValue(featureNode, 0);
                lblGainAdaptationValue2.Text = GetChannelValue(featureNode, 1);
                lblGainAdaptationValue3.Text = GetChannelValue(featureNode, 2);
                lblGainAdaptationValue4.Text = GetChannelValue(featureNode, 3);
                lblGainAdaptationValue5.Text = GetChannelValue(featureNode, 4);
                lblGainAdaptationValue6.Text = GetChannelValue(featureNode, 5);
                lblGainAdaptationValue7.Text = GetChannelValue(featureNode, 6);
                lblGainAdaptationValue8.Text = GetChannelValue(featureNode, 7);
                lblGainAdaptationValue9.Text = GetChannelValue(featureNode, 8);
                lblGainAdaptationValue10.Text = GetChannelValue(featureNode, 9);
                lblGainAdaptationValue11.Text = GetChannelValue(featureNode, 10);
                lblGainAdaptationValue12.Text = GetChannelValue(featureNode, 11);
            }
            // This runs even when the node was null, so the index keeps counting group headers.
            featureNumber++;
        }

        /// <summary>
        /// Turns one child's text into a whole number string. For example, "3.5" parses to 3.5,
        /// rounds to 4 and returns "4"; "-0.4" rounds to -0, which converts to 0 and returns "0".
        /// </summary>
        private string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // The channel is chosen by child position, not by name. A node with fewer than twelve
            // children gives null here for the missing channels.
            XmlNode channelValueNode = featureNode.ChildNodes[channelNumber];
            if (channelValueNode != null)
            {
                // Non-numeric text throws a FormatException. Only the invariant culture form is
                // accepted, so "1,5" is not read as 1.5.
                double channelValue = Convert.ToDouble(channelValueNode.InnerText, CultureInfo.InvariantCulture);
                // The invariant culture parses the text "NaN" to NaN, so such a value reaches this
                // check instead of throwing.
                if (!Double.IsNaN(channelValue))
                {
                    // Midpoint values round away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
                    // Values beyond the Int32 range throw an OverflowException.
                    return Convert.ToInt32(Math.Round(channelValue, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
                }
            }
            // A missing channel or a NaN value is shown with the translated unknown text instead
            // of a number.
            return AudiologyTranslator.GetString(AudiologyStringKeys.Unknown_ErrorCode);
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base disposal; the controls are handed to the sections in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Report layout

        /// <summary>
        /// Creates every control, wraps the setup of the labels and of the report in BeginInit and
        /// EndInit, and places the controls at fixed positions in inches. The detail row holds the
        /// bound value labels, the twelve channel labels and their dividing lines, and the report
        /// header mirrors it with titles. Sections are added in the order report header, group
        /// header, detail, group footer, report footer. The print width of about 7.3 inches fits
        /// the rightmost column, which ends at 7.02 plus 0.23, that is 7.25. The ReportStart and
        /// group header Format handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            lblGainAdaptationValue12 = new Label();
            lblGainAdaptationValue11 = new Label();
            lblGainAdaptationValue10 = new Label();
            lblGainAdaptationValue9 = new Label();
            lblGainAdaptationValue8 = new Label();
            lblGainAdaptationValue7 = new Label();
            lblGainAdaptationValue6 = new Label();
            lblGainAdaptationValue5 = new Label();
            lblGainAdaptationValue4 = new Label();
            lblGainAdaptationValue3 = new Label();
            lblGainAdaptationValue2 = new Label();
            lblGainAdaptationValue1 = new Label();
            shape2 = new Shape();
            lblVCChangeValue = new Label();
            lblSpeechPurifiedValue = new Label();
            lblSettingValue = new Label();
            lblActiveValue = new Label();
            lblSoundClassValue = new Label();
            shapeSoundClassValue = new Shape();
            shapeActiveValue = new Shape();
            shapeVCChangeValue = new Shape();
            shapeSettingValue = new Shape();
            shapeSpeechPurifiedValue = new Shape();
            line12 = new Line();
            line16 = new Line();
            line13 = new Line();
            line22 = new Line();
            line14 = new Line();
            line1515 = new Line();
            line17 = new Line();
            line18 = new Line();
            line19 = new Line();
            line20 = new Line();
            line21 = new Line();
            reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            shapeHeader = new Shape();
            shapeSoundClass = new Shape();
            lblSoundClass = new Label();
            lblSetting = new Label();
            shapeSetting = new Shape();
            lblActive = new Label();
            shapeActive = new Shape();
            lblVCChange = new Label();
            shapeVCChange = new Shape();
            shapeSpeechPurified = new Shape();
            lblSpeechPurified = new Label();
            line1 = new Line();
            line5 = new Line();
            line2 = new Line();
            line11 = new Line();
            line3 = new Line();
            line4 = new Line();
            line6 = new Line();
            line7 = new Line();
            line8 = new Line();
            line9 = new Line();
            line10 = new Line();
            lblHeader1 = new Label();
            lblHeader2 = new Label();
            lblHeader3 = new Label();
            lblHeader4 = new Label();
            lblHeader5 = new Label();
            lblHeader6 = new Label();
            lblHeader7 = new Label();
            lblHeader8 = new Label();
            lblHeader9 = new Label();
            lblHeader10 = new Label();
            lblHeader11 = new Label();
            lblHeader12 = new Label();
            reportFooter1 = new ReportFooter();
            groupHeader = new GroupHeader();
            groupFooter1 = new GroupFooter();

            Label[] initializedLabels =
            {
                lblGainAdaptationValue12, lblGainAdaptationValue11, lblGainAdaptationValue10, lblGainAdaptationValue9,
                lblGainAdaptationValue8, lblGainAdaptationValue7, lblGainAdaptationValue6, lblGainAdaptationValue5,
                lblGainAdaptationValue4, lblGainAdaptationValue3, lblGainAdaptationValue2, lblGainAdaptationValue1,
                lblVCChangeValue, lblSpeechPurifiedValue, lblSettingValue, lblActiveValue, lblSoundClassValue,
                lblSoundClass, lblSetting, lblActive, lblVCChange, lblSpeechPurified,
                lblHeader1, lblHeader2, lblHeader3, lblHeader4, lblHeader5, lblHeader6,
                lblHeader7, lblHeader8, lblHeader9, lblHeader10, lblHeader11, lblHeader12
            };
            foreach (Label label in initializedLabels)
            {
                ((ISupportInitialize)label).BeginInit();
            }
            ((ISupportInitialize)this).BeginInit();

            // detail
            detail.ColumnSpacing = 0f;
            detail.Controls.AddRange(new ARControl[]
            {
                lblGainAdaptationValue12, lblGainAdaptationValue11, lblGainAdaptationValue10, lblGainAdaptationValue9,
                lblGainAdaptationValue8, lblGainAdaptationValue7, lblGainAdaptationValue6, lblGainAdaptationValue5,
                lblGainAdaptationValue4, lblGainAdaptationValue3, lblGainAdaptationValue2, lblGainAdaptationValue1,
                shape2, lblVCChangeValue, lblSpeechPurifiedValue, lblSettingValue, lblActiveValue, lblSoundClassValue,
                shapeSoundClassValue, shapeActiveValue, shapeVCChangeValue, shapeSettingValue, shapeSpeechPurifiedValue,
                line12, line16, line13, line22, line14, line1515, line17, line18, line19, line20, line21
            });
            detail.Height = 0.15f;
            detail.Name = "detail";

            SetupLabel(lblGainAdaptationValue12, "lblGainAdaptationValue12", null, 7.02f, 0f, 0.23f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue11, "lblGainAdaptationValue11", null, 6.72f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue10, "lblGainAdaptationValue10", null, 6.35f, 0f, 0.26f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue9, "lblGainAdaptationValue9", null, 6.03f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue8, "lblGainAdaptationValue8", null, 5.72f, 0f, 0.22f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue7, "lblGainAdaptationValue7", null, 5.35f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue6, "lblGainAdaptationValue6", null, 5.03f, 0f, 0.22f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue5, "lblGainAdaptationValue5", null, 4.72f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue4, "lblGainAdaptationValue4", null, 4.35f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue3, "lblGainAdaptationValue3", null, 4.03f, 0f, 0.25f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue2, "lblGainAdaptationValue2", null, 3.76f, 0f, 0.22f, 0.15f, HeaderStyle, "");
            SetupLabel(lblGainAdaptationValue1, "lblGainAdaptationValue1", null, 3.48f, 0f, 0.2f, 0.15f, HeaderStyle, "");
            SetupShape(shape2, "shape2", 3.45f, 3.84f);
            SetupLabel(lblVCChangeValue, "lblVCChangeValue", "@volumeControlChange", 1.85f, 0f, 0.6f, 0.15f, CenteredValueStyle, "");
            SetupLabel(lblSpeechPurifiedValue, "lblSpeechPurifiedValue", "@speechPurified", 2.55f, 0f, 0.85f, 0.15f, CenteredValueStyle, "");
            SetupLabel(lblSettingValue, "lblSettingValue", "@setting", 0.95f, 0f, 0.35f, 0.15f, CenteredValueStyle, "");
            SetupLabel(lblActiveValue, "lblActiveValue", "@activeValue", 1.375f, 0f, 0.4f, 0.15f, CenteredValueStyle, "");
            SetupLabel(lblSoundClassValue, "lblSoundClassValue", "@featureName", 0.05f, 0f, 0.85f, 0.15f, "text-align: left; font-size: 6.5pt; ", "");
            SetupShape(shapeSoundClassValue, "shapeSoundClassValue", 0f, 0.9f);
            SetupShape(shapeActiveValue, "shapeActiveValue", 1.34f, 0.46f);
            SetupShape(shapeVCChangeValue, "shapeVCChangeValue", 1.8f, 0.7f);
            SetupShape(shapeSettingValue, "shapeSettingValue", 0.9f, 0.45f);
            SetupShape(shapeSpeechPurifiedValue, "shapeSpeechPurifiedValue", 2.5f, 0.95f);
            SetupLine(line12, "line12", 3.72f);
            SetupLine(line16, "line16", 5f);
            SetupLine(line13, "line13", 4f);
            SetupLine(line22, "line22", 7f);
            SetupLine(line14, "line14", 4.32f);
            SetupLine(line1515, "line1515", 4.68f);
            SetupLine(line17, "line17", 5.32f);
            SetupLine(line18, "line18", 5.68f);
            SetupLine(line19, "line19", 6f);
            SetupLine(line20, "line20", 6.32f);
            SetupLine(line21, "line21", 6.68f);

            // reportHeader1
            reportHeader1.Controls.AddRange(new ARControl[]
            {
                lblHeader1, lblHeader2, lblHeader3, lblHeader4, lblHeader5, lblHeader6, lblHeader7, lblHeader8,
                lblHeader9, lblHeader10, lblHeader12, lblHeader11, shapeHeader, shapeSoundClass, lblSoundClass,
                lblSetting, shapeSetting, lblActive, shapeActive, lblVCChange, shapeVCChange, shapeSpeechPurified,
                lblSpeechPurified, line1, line5, line2, line11, line3, line4, line6, line7, line8, line9, line10
            });
            reportHeader1.Height = 0.15f;
            reportHeader1.Name = "reportHeader1";

            SetupShape(shapeHeader, "shapeHeader", 3.45f, 3.84f);
            SetupShape(shapeSoundClass, "shapeSoundClass", 0f, 0.9f);
            SetupLabel(lblSoundClass, "lblSoundClass", null, 0.05f, 0.01f, 0.85f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.Feature_SoundClassProperty));
            SetupLabel(lblSetting, "lblSetting", null, 0.92f, 0.01f, 0.43f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.Setting_Label));
            SetupShape(shapeSetting, "shapeSetting", 0.9f, 0.45f);
            SetupLabel(lblActive, "lblActive", null, 1.37f, 0.01f, 0.4f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.Feature_ActiveProperty));
            SetupShape(shapeActive, "shapeActive", 1.34f, 0.46f);
            SetupLabel(lblVCChange, "lblVCChange", null, 1.82f, 0.01f, 0.65f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlChangeProperty));
            SetupShape(shapeVCChange, "shapeVCChange", 1.8f, 0.7f);
            SetupShape(shapeSpeechPurified, "shapeSpeechPurified", 2.5f, 0.95f);
            SetupLabel(lblSpeechPurified, "lblSpeechPurified", null, 2.52f, 0.01f, 0.9f, 0.13f, HeaderStyle, "");
            SetupLine(line1, "line1", 3.72f);
            SetupLine(line5, "line5", 5f);
            SetupLine(line2, "line2", 4f);
            SetupLine(line11, "line11", 7f);
            SetupLine(line3, "line3", 4.32f);
            SetupLine(line4, "line4", 4.68f);
            SetupLine(line6, "line6", 5.32f);
            SetupLine(line7, "line7", 5.68f);
            SetupLine(line8, "line8", 6f);
            SetupLine(line9, "line9", 6.32f);
            SetupLine(line10, "line10", 6.68f);
            SetupLabel(lblHeader1, "lblHeader1", null, 3.48f, 0.01f, 0.2f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber1));
            SetupLabel(lblHeader2, "lblHeader2", null, 3.75f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber2));
            SetupLabel(lblHeader3, "lblHeader3", null, 4.063f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber3));
            SetupLabel(lblHeader4, "lblHeader4", null, 4.375f, 0.01f, 0.25f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber4));
            SetupLabel(lblHeader5, "lblHeader5", null, 4.72f, 0.01f, 0.25f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber5));
            SetupLabel(lblHeader6, "lblHeader6", null, 5.03f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber6));
            SetupLabel(lblHeader7, "lblHeader7", null, 5.375f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber7));
            SetupLabel(lblHeader8, "lblHeader8", null, 5.72f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber8));
            SetupLabel(lblHeader9, "lblHeader9", null, 6.03f, 0.01f, 0.22f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber9));
            SetupLabel(lblHeader10, "lblHeader10", null, 6.36f, 0.01f, 0.26f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber10));
            SetupLabel(lblHeader11, "lblHeader11", null, 6.72f, 0.01f, 0.25f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber11));
            SetupLabel(lblHeader12, "lblHeader12", null, 7.02f, 0.01f, 0.23f, 0.13f, HeaderStyle,
                AudiologyTranslator.GetString(AudiologyStringKeys.ChannelNumber12));

            // reportFooter1
            reportFooter1.Height = 0f;
            reportFooter1.Name = "reportFooter1";

            // groupHeader
            groupHeader.DataField = "@featureType";
            groupHeader.Height = 0f;
            groupHeader.Name = "groupHeader";
            groupHeader.Format += new EventHandler(groupHeader_Format);

            // groupFooter1
            groupFooter1.Height = 0f;
            groupFooter1.Name = "groupFooter1";

            // Features12Channels
            MasterReport = false;
            PageSettings.PaperHeight = 11f;
            PageSettings.PaperWidth = 8.5f;
            PrintWidth = 7.300001f;
            Sections.Add(reportHeader1);
            Sections.Add(groupHeader);
            Sections.Add(detail);
            Sections.Add(groupFooter1);
            Sections.Add(reportFooter1);
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ReportStart += new EventHandler(Features_ReportStart);

            foreach (Label label in initializedLabels)
            {
                ((ISupportInitialize)label).EndInit();
            }
            ((ISupportInitialize)this).EndInit();
        }

        /// <summary>
        /// Every border side is set to None, so the visible grid comes only from the shapes and
        /// lines.
        /// </summary>
        private static void SetupBorder(ARControl control)
        {
            // Colours are set to black even though no side is drawn, so switching a style back on
            // later shows a black border.
            control.Border.BottomColor = Color.Black;
            control.Border.BottomStyle = BorderLineStyle.None;
            control.Border.LeftColor = Color.Black;
            control.Border.LeftStyle = BorderLineStyle.None;
            control.Border.RightColor = Color.Black;
            control.Border.RightStyle = BorderLineStyle.None;
            control.Border.TopColor = Color.Black;
            control.Border.TopStyle = BorderLineStyle.None;
        }

        private static void SetupLabel(Label label, string name, string dataField, float left, float top, float width, float labelHeight, string style, string text)
        {
            // Borders are reset before any other property, so the label's own settings below are
            // never touched by it.
            SetupBorder(label);
            // A null dataField leaves the label unbound, so its text is static or set in code.
            if (dataField != null)
            {
                label.DataField = dataField;
            }
            // Header labels pass 0.13 inch at top 0.01 and detail labels pass 0.15 at top 0;
            // ReportStart later replaces the height of the detail ones.
            label.Height = labelHeight;
            label.HyperLink = null;
            label.Left = left;
            label.Name = name;
            label.Style = style;
            // Bound labels are given an empty text here; header labels get a translated title that
            // Localize may overwrite.
            label.Text = text;
            label.Top = top;
            label.Width = width;
        }

        private static void SetupShape(Shape shape, string name, float left, float width)
        {
            SetupBorder(shape);
            // Shapes start as one 0.15 inch row at top 0. ReportStart resizes only the detail
            // shapes, so the header shapes keep this height, equal to the 0.15 inch header
            // section.
            shape.Height = 0.15f;
            shape.Left = left;
            shape.Name = name;
            shape.RoundingRadius = 9.999999f;
            shape.Top = 0f;
            shape.Width = width;
        }

        private static void SetupLine(Line line, string name, float left)
        {
            SetupBorder(line);
            // Like the shapes, lines start one 0.15 inch row tall; only the detail lines are
            // resized in ReportStart.
            line.Height = 0.15f;
            line.Left = left;
            line.LineWeight = 1f;
            line.Name = name;
            line.Top = 0f;
            line.Width = 0f;
            // X1 equals X2, so the line is vertical at the given left position and spans the row
            // height.
            line.X1 = left;
            line.X2 = left;
            line.Y1 = 0f;
            line.Y2 = 0.15f;
        }

        #endregion

    }
}
