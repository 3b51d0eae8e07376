/*
 * Prints a table with one row per XML feature node: fixed columns for sound class, setting,
 * active, volume-control change and a column whose heading the caller supplies, followed by ten
 * gain-adaptation band columns. The constructor builds four controls per band, keyed by frequency,
 * before InitializeComponent places them in the report header and detail sections. At report
 * start, row heights shrink to fit the node count. Each group header's Format event then fills the
 * ten band cells from the child nodes of the next XML node and advances a counter shared across
 * calls. The fixed value cells bind to XML attributes through DataField.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using DataDynamics.ActiveReports.Document;
    using System.Xml;

    /// <summary>
    /// Summary description for Features.
    /// </summary>
    public class Features10Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Heading text for the lblSpeechPurified column, passed to the constructor and written by
        /// Localize.
        /// </summary>
        private readonly string voiceIqLabel;

        /// <summary>
        /// This order sets the left-to-right column order and the child-node index read for each
        /// band. The first entry is column 0 and child node 0. Every entry also needs a key in
        /// GainAdaptationHzLabelStrings, or its heading stays blank.
        /// </summary>
        private static readonly IEnumerable<int> GainAdaptationHz = new List<int>
        {
            150,
            500,
            750,
            1100,
            1700,
            2000,
            2700,
            3900,
            4800,
            6300,
        };

        /// <summary>
        /// Supplies the heading text key for each band. CreateGainAdaptationHzLabel reads it with
        /// TryGetValue, so a frequency missing here gives an empty heading rather than an
        /// exception.
        /// </summary>
        private static readonly Dictionary<int, InspireStringEnums.AudiologyStringKeys> GainAdaptationHzLabelStrings = new Dictionary<int, InspireStringEnums.AudiologyStringKeys>
        {
            { 150,  InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate150 },
            { 500,  InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate500 },
            { 750,  InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate750 },
            { 1100, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate1100 },
            { 1700, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate1700 },
            { 2000, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate2000 },
            { 2700, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate2700 },
            { 3900, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate3900 },
            { 4800, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate4800 },
            { 6300, InspireStringEnums.AudiologyStringKeys.TopazReportFittingDate6300 },
        };

        /// <summary>
        /// Height budget in hundredths that Features_ReportStart divides among the rows. The value
        /// 85 becomes 0.85 for all rows together.
        /// </summary>
        private const int height = 85;
        /// <summary>
        /// Index of the XML node that the next groupHeader_Format call reads. It starts at 0 and is
        /// only ever incremented.
        /// </summary>
        private int featureNumber;
        /// <summary>
        /// The ten columns start at 3.45 and are 0.3846 wide. The last one, i = 9, starts at 6.9114
        /// and ends at 7.296, just inside the 7.3 PrintWidth. A wider column or an eleventh band
        /// would run past the print width.
        /// </summary>
        private const float GainAdaptationShapeWidth = 0.3846f;
        /// <summary>
        /// Left edge of band column 0. The shapes start exactly here, and the labels start 0.01
        /// further right.
        /// </summary>
        private const float GainAdaptationShapeLeftOffset = 3.45f;

        /// <summary>
        /// Value cells in the detail section, keyed by frequency. Their text is rewritten for every
        /// group, and their height is set at report start.
        /// </summary>
        private readonly Dictionary<int, Label> gainAdaptationLabels;
        /// <summary>
        /// Border boxes in the detail section, drawn behind the value cells.
        /// </summary>
        private readonly Dictionary<int, Shape> gainAdaptationShapes;
        /// <summary>
        /// Heading cells in the report header. Their text is set once, when they are created.
        /// </summary>
        private readonly Dictionary<int, Label> gainAdaptationHzLabels;
        /// <summary>
        /// Border boxes in the report header, drawn behind the heading cells.
        /// </summary>
        private readonly Dictionary<int, Shape> gainAdaptationHzShapes;

        public Features10Channels(string voiceIqLabel)
        {
            this.voiceIqLabel = voiceIqLabel;

            gainAdaptationLabels = new Dictionary<int, Label>();
            gainAdaptationShapes = new Dictionary<int, Shape>();
            gainAdaptationHzLabels = new Dictionary<int, Label>();
            gainAdaptationHzShapes = new Dictionary<int, Shape>();

            // Each band gets its four controls before InitializeComponent runs, because
            // InitializeComponent adds these dictionary values to the header and detail sections
            // and begins and ends their initialization. Index i sets the column position, so the
            // column order follows GainAdaptationHz.
            for (var i = 0; i < GainAdaptationHz.Count(); i++)
            {
                var hz = GainAdaptationHz.ElementAt(i);
                gainAdaptationLabels.Add(hz, CreateGainAdaptationLabel(i));
                gainAdaptationShapes.Add(hz, CreateGainAdaptationShape(i));
                gainAdaptationHzLabels.Add(hz, CreateGainAdaptationHzLabel(i));
                gainAdaptationHzShapes.Add(hz, CreateGainAdaptationHzShape(i));
            }

            // Localize has to run after InitializeComponent, because it writes to labels that
            // InitializeComponent creates.
            this.InitializeComponent();
            this.Localize(this);

            // reportHeader1 is first assigned inside InitializeComponent, so the section colors
            // can only be set after that call.
            this.reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            this.detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        /// Header box for band i, with the same Left and Width as the value box, so each heading
        /// lines up with its values. For i = 2, Left = 3.45 + 0.3846 * 2 = 4.2192. Every band's box
        /// gets the Name "shape1".
        /// </summary>
        private Shape CreateGainAdaptationHzShape(int i)
        {
            var result = new Shape
            {
                Border =
                {
                    BottomColor = System.Drawing.Color.Black,
                    BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid,
                    LeftColor = System.Drawing.Color.Black,
                    LeftStyle =
                        DataDynamics.ActiveReports.BorderLineStyle
                            .Solid,
                    RightColor = System.Drawing.Color.Black,
                    RightStyle =
                        DataDynamics.ActiveReports.BorderLineStyle
                            .Solid,
                    TopColor = System.Drawing.Color.Black,
                    TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid,
                },
                Height = 0.15f,
                Left = GainAdaptationShapeLeftOffset + GainAdaptationShapeWidth * i,
                Name = "shape1",
                RoundingRadius = 9.999999f,
                Top = 0F,
                Width = GainAdaptationShapeWidth
            };

            return result;
        }

        /// <summary>
        /// Bold heading label for band i, placed 0.01 right of its box. For i = 2 the frequency is
        /// 750, Left is 3.46 + 0.7692 = 4.2292, and the text comes from the
        /// TopazReportFittingDate750 key.
        /// </summary>
        private Label CreateGainAdaptationHzLabel(int i)
        {
            var result = new Label
            {
                Border =
                {
                    BottomColor = System.Drawing.Color.Black,
                    BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid,
                    LeftColor = System.Drawing.Color.Black,
                    LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid,
                    RightColor = System.Drawing.Color.Black,
                    RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid,
                    TopColor = System.Drawing.Color.Black,
                    TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid
                },
                Height = 0.15f,
                HyperLink = null,
                Left = 3.46f + GainAdaptationShapeWidth * i,
                Name = "label1",
                Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ",
                Text = "",
                Top = 0F,
                Width = GainAdaptationShapeWidth
            };
            var hz = GainAdaptationHz.ElementAt(i);
            // A band with no string key keeps an empty heading instead of failing.
            if (GainAdaptationHzLabelStrings.TryGetValue(hz, out var stringKey))
            {
                result.Text = AudiologyTranslator.GetString(stringKey);
            }
            return result;
        }

        /// <summary>
        /// Value-cell box for band i. Its name carries the index, so band 3 gets
        /// "GainAdaptationShape3".
        /// </summary>
        private Shape CreateGainAdaptationShape(int i)
        {
            var result = new Shape
            {
                Border =
                {
                    BottomColor = System.Drawing.Color.Black,
                    BottomStyle = BorderLineStyle.Solid,
                    LeftColor = System.Drawing.Color.Black,
                    LeftStyle =
                        BorderLineStyle
                            .Solid,
                    RightColor = System.Drawing.Color.Black,
                    RightStyle =
                        BorderLineStyle
                            .Solid,
                    TopColor = System.Drawing.Color.Black,
                    TopStyle = BorderLineStyle.Solid,
                },
                Height = 0.15f,
                Width = GainAdaptationShapeWidth,
                Left = GainAdaptationShapeLeftOffset + GainAdaptationShapeWidth * i,
                Name = "GainAdaptationShape" + i,
                RoundingRadius = 9.999999f,
                Top = 0F,
            };

            return result;
        }

        /// <summary>
        /// Value label for band i. It is 0.3646 wide, 0.02 narrower than the column. With its 0.01
        /// offset it leaves a 0.01 margin on each side: for i = 0 it spans 3.46 to 3.8246 inside a
        /// box from 3.45 to 3.8346. The text starts empty and is filled by groupHeader_Format.
        /// </summary>
        private Label CreateGainAdaptationLabel(int i)
        {
            var result = new Label
            {
                Border =
                {
                    BottomColor = System.Drawing.Color.Black,
                    BottomStyle = BorderLineStyle.Solid,
                    LeftColor = System.Drawing.Color.Black,
                    LeftStyle = BorderLineStyle.Solid,
                    RightColor = System.Drawing.Color.Black,
                    RightStyle = BorderLineStyle.Solid,
                    TopColor = System.Drawing.Color.Black,
                    TopStyle = BorderLineStyle.Solid
                },
                Height = 0.15f,
                HyperLink = null,
                Width = 0.3646f,
                Left = 3.46f + GainAdaptationShapeWidth * i,
                Name = "GainAdaptationLabel" + i,
                Style =
                    "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ",
                Text = "",
                Top = 0F
            };

            return result;
        }

        /// <summary>
        /// The VoiceIQ heading uses the text passed to the constructor, not a translated string.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            this.lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingReportActive);
            // InitializeComponent set lblSetting from the TopazReportFittingDateSetting key. This
            // line replaces that text with the FittingReportSetting string. The other three
            // headings get the same keys they already had.
            this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingReportSetting);
            this.lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingReportSoundClass);
            this.lblVCChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TopazReportFittingDateVCChange);
            this.lblSpeechPurified.Text = voiceIqLabel;
        }

        /// <summary>
        /// Row height is shared out so that all rows together fill a fixed block. Both operands of
        /// height/nodesCount are ints, so the division truncates before the 0.01 scale. For
        /// example, 85/4 = 21 gives 0.21 per row, and 85/10 = 8 gives 0.08.
        /// </summary>
        private void Features_ReportStart(object sender, EventArgs e)
        {
            // DataSource must be an XMLDataSource, or the cast throws InvalidCastException. The
            // node count drives the row height.
            XmlNodeList featureTypeNodes = ((XMLDataSource)DataSource).NodeList;
            int nodesCount = featureTypeNodes.Count;
            // Returning here avoids an integer division by zero. All cells then keep the 0.15
            // height set in InitializeComponent.
            if (nodesCount == 0)
            {
                return;
            }

            // The result shrinks as the count grows. Any count above 85 truncates to 0, for
            // example 86 nodes gives 0 * 0.01 = 0.
            float rectHeight = height/nodesCount*0.01f;

            shapeSoundClassValue.Height =
                shapeActiveValue.Height =
                    shapeSettingValue.Height =
                        shapeVCChange.Height =
                            shapeVCChangeValue.Height =
                                shapeSpeechPurifiedValue.Height = rectHeight;

            // Only the per-band value cells are resized. The Hz heading cells sit in the report
            // header and keep 0.15.
            var itemsToResize = new List<ARControl>();
            // The value labels and value shapes are both ARControl, so a single loop can set their
            // height.
            itemsToResize.AddRange(gainAdaptationLabels.Values);
            itemsToResize.AddRange(gainAdaptationShapes.Values);

            foreach (var itemToResize in itemsToResize)
            {
                itemToResize.Height = rectHeight;
            }

            lblActiveValue.Height =
                lblSettingValue.Height =
                    lblSoundClassValue.Height =
                        lblVCChangeValue.Height =
                            lblSpeechPurifiedValue.Height = rectHeight;

            // The detail section is set to the same height so that no gap is left below the
            // shrunken cells.
            detail.Height = rectHeight;
        }

        /// <summary>
        /// featureNumber counts group headers across the whole run. It is never reset, so header n
        /// reads node n of the data source. This matches only while each group covers one node in
        /// document order.
        /// </summary>
        private void groupHeader_Format(object sender, EventArgs e)
        {
            // The node list is read again on each call. featureNumber selects one node from it.
            XmlNodeList featureTypeNodes = ((XMLDataSource)DataSource).NodeList;
            // XmlNodeList returns null for an index past the end, so an extra group leaves the
            // previous band texts in place.
            XmlNode gainAdaptationNode = featureTypeNodes[featureNumber];

            if (gainAdaptationNode != null)
            {
                // Index i selects both the column (through the frequency key) and the child node
                // that holds the value.
                for (var i = 0; i < GainAdaptationHz.Count(); i++)
                {
                    var hz = GainAdaptationHz.ElementAt(i);
                    gainAdaptationLabels[hz].Text = GetChannelValue(gainAdaptationNode, i);
                }
            }
            // The counter advances even when the node was null. Later groups therefore never
            // return to an earlier node.
            featureNumber++;
        }

        /// <summary>
        /// The band value is the child node at the band's index. A missing child or NaN shows the
        /// translated "not available" abbreviation.
        /// </summary>
        private string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // ChildNodes returns null for an index past the last child. A node with only six
            // children shows the not-available text in bands 7 to 10.
            var channelNumberNode = featureNode.ChildNodes[channelNumber];
            if (channelNumberNode != null)
            {
                // Invariant culture makes "2.5" parse the same way under any user locale.
                var numberValue = Convert.ToDouble(channelNumberNode.InnerText, CultureInfo.InvariantCulture);
                if (!double.IsNaN(numberValue))
                {
                    // Midpoints round away from zero, so 2.5 gives 3, -2.5 gives -3, and 2.4 gives
                    // 2.
                    return Convert.ToInt32(Math.Round(numberValue, MidpointRounding.AwayFromZero))
                        .ToString(CultureInfo.InvariantCulture);
                }
            }

            // Reached when the child node is missing or holds NaN.
            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.NotAvailableAbbreviation);
        }

        /// <summary>
        /// Only passes the call to the base class. The band controls are released through the
        /// sections they were added to.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReports Designer generated code

        /// <summary>
        /// In the fields below, names ending in Value are detail-row cells bound to XML attributes.
        /// The others are header cells.
        /// </summary>
        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        private Label lblSoundClass;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
        private Label lblSoundClassValue;
        private Shape shapeSoundClass;
        private Label lblSetting;
        private Shape shapeSetting;
        private Label lblActive;
        private Shape shapeActive;
        private Shape shapeSoundClassValue;
        private Shape shapeActiveValue;
        private Shape shapeSettingValue;
        private Label lblSettingValue;
        private Label lblActiveValue;
        private Label lblVCChange;
        private Shape shapeVCChange;
        private Label lblVCChangeValue;
        private Shape shapeVCChangeValue;
        private Shape shapeSpeechPurified;
        private Label lblSpeechPurified;
        private Label lblSpeechPurifiedValue;
        private Shape shapeSpeechPurifiedValue;

        /// <summary>
        /// Builds the fixed controls and adds all four band dictionaries to their sections, so the
        /// constructor must fill the dictionaries first. The label controls, including the band
        /// labels, go through BeginInit and EndInit. The sections are added as report header, group
        /// header, detail, group footer and report footer. It also hooks up ReportStart and the
        /// group header's Format handler. The detail section starts at 0.15 high and is resized at
        /// report start.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Features16Channels));
            this.lblSettingValue = new Label();
            this.lblActiveValue = new Label();
            this.lblSoundClassValue = new Label();
            this.shapeSoundClassValue = new Shape();
            this.shapeActiveValue = new Shape();
            this.shapeSettingValue = new Shape();
            this.reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            this.shapeSoundClass = new Shape();
            this.lblSoundClass = new Label();
            this.lblSetting = new Label();
            this.shapeSetting = new Shape();
            this.lblActive = new Label();
            this.shapeActive = new Shape();
            this.reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.lblVCChange = new Label();
            this.shapeVCChange = new Shape();
            this.lblVCChangeValue = new Label();
            this.shapeVCChangeValue = new Shape();
            this.lblSpeechPurified = new Label();
            this.shapeSpeechPurified = new Shape();
            this.lblSpeechPurifiedValue = new Label();
            this.shapeSpeechPurifiedValue = new Shape();
            foreach(var gainAdaptationLabel in gainAdaptationLabels.Values)
            {
                ((System.ComponentModel.ISupportInitialize)(gainAdaptationLabel)).BeginInit();
            }
            foreach(var gainAdaptationHzLabel in gainAdaptationHzLabels.Values)
            {
                ((System.ComponentModel.ISupportInitialize)(gainAdaptationHzLabel)).BeginInit();
            }
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new ARControl[] {
            this.lblSettingValue,
            this.lblActiveValue,
            this.lblSoundClassValue,
            this.shapeSoundClassValue,
            this.shapeActiveValue,
            this.shapeSettingValue,
            this.lblVCChangeValue,
            this.shapeVCChange,
            this.shapeVCChangeValue,
            this.lblSpeechPurifiedValue,
            this.shapeSpeechPurifiedValue});
            this.detail.Controls.AddRange(gainAdaptationLabels.Values.ToArray());
            this.detail.Controls.AddRange(gainAdaptationShapes.Values.ToArray());
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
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
            this.lblVCChangeValue.Width = 0.65F;
            // 
            // reportHeader1
            // 
            this.reportHeader1.Controls.AddRange(new ARControl[] {
            this.shapeSoundClass,
            this.lblSoundClass,
            this.lblSetting,
            this.shapeSetting,
            this.lblActive,
            this.shapeActive,
            this.shapeVCChange,
            this.lblVCChange,
            this.lblSpeechPurified,
            this.shapeSpeechPurified});
            this.reportHeader1.Controls.AddRange(gainAdaptationHzLabels.Values.ToArray());
            this.reportHeader1.Controls.AddRange(gainAdaptationHzShapes.Values.ToArray());
            this.reportHeader1.Height = 0.15F;
            this.reportHeader1.Name = "reportHeader1";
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
            this.lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingReportSoundClass);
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
            this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TopazReportFittingDateSetting);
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
            this.lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingReportActive);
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
            this.lblVCChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TopazReportFittingDateVCChange);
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
            // Features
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
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; " +
            "font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Features_ReportStart);
            foreach(var gainAdaptationLabel in gainAdaptationLabels.Values)
            {
                ((System.ComponentModel.ISupportInitialize)(gainAdaptationLabel)).EndInit();
            }
            foreach(var gainAdaptationHzLabel in gainAdaptationHzLabels.Values)
            {
                ((System.ComponentModel.ISupportInitialize)(gainAdaptationHzLabel)).EndInit();
            }
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVCChangeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurified)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSpeechPurifiedValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }


        #endregion

    }
}
