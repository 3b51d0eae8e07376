/*
 * Lays out one table of features from an XML data source: a header row with column titles and
 * channel numbers 1 to 8, then one detail row per node. The constructor stores the caller's column
 * title, builds the controls, localizes the header texts and applies the table colors, in that
 * order. At report start the node count scales every detail control into a fixed total height.
 * Each time the group header formats, the node at featureNumber supplies the eight channel texts
 * through GetChannelValue, and then the counter moves on. The other detail columns are filled by
 * the engine from the node attributes named in each label's DataField.
 */
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml;
using Zenrovio.Hia.Audiology;
 
 
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Silences the inheritance-depth analyzer warning that deriving from AutoSizingActiveReport
    /// would raise.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    public class Features8Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Index of the next node in the data source. It is never reset, so one instance renders
        /// the data only once.
        /// </summary>
        private int featureNumber;

        /// <summary>
        /// Header text for the speech purified column. The caller supplies it, and it is not looked
        /// up through AudiologyTranslator like the other titles.
        /// </summary>
        private readonly string voiceIqLabel;

        /// <summary>
        /// Total row budget in hundredths of an inch: 68 means 0.68 inch is shared by all rows.
        /// </summary>
        private const int height = 68;

        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        /// <summary>
        /// Header row controls. Each label sits on a rounded shape of the same Left and Width so
        /// that the text appears inside a cell.
        /// </summary>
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
        private DataDynamics.ActiveReports.Line line7;
        private DataDynamics.ActiveReports.Label lblHeader1;
        private DataDynamics.ActiveReports.Label lblHeader2;
        private DataDynamics.ActiveReports.Label lblHeader3;
        private DataDynamics.ActiveReports.Label lblHeader4;
        private DataDynamics.ActiveReports.Label lblHeader5;
        private DataDynamics.ActiveReports.Label lblHeader6;
        private DataDynamics.ActiveReports.Label lblHeader7;
        private DataDynamics.ActiveReports.Label lblHeader8;
        /// <summary>
        /// Vertical dividers in the detail row. They use the same X positions as line1 to line7 in
        /// the header (3.85 to 6.8 in steps of about 0.5), so the channel column rules run unbroken
        /// from header to body.
        /// </summary>
        private DataDynamics.ActiveReports.Line line12;
        private DataDynamics.ActiveReports.Line line16;
        private DataDynamics.ActiveReports.Line line13;
        private DataDynamics.ActiveReports.Line line14;
        private DataDynamics.ActiveReports.Line line1515;
        private DataDynamics.ActiveReports.Line line17;
        private DataDynamics.ActiveReports.Line line18;
        /// <summary>
        /// No DataField is set on these labels, so their text comes only from groupHeader_Format.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue1;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue2;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue3;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue4;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue6;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue7;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue8;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Label lblGainAdaptationValue5;

        public Features8Channels(string voiceIqLabel)
        {
            // This must be assigned before Localize runs, because Localize copies it into the
            // header label.
            this.voiceIqLabel = voiceIqLabel;

            // Localize writes to labels that are created here, so calling it first would hit null
            // fields.
            InitializeComponent();

            // Set localizations
            Localize(this);
            // These colors are set after InitializeComponent and override whatever the designer
            // code left on the sections.
            reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        /// Replaces the header texts set in InitializeComponent with the short labels.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_ActiveShortLabel);
            lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_SettingShortLabel);
            lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_SoundClassLabel);
            // The argument passed to Localize is not used. All texts are written to this
            // instance's own labels.
            lblSpeechPurified.Text = voiceIqLabel;
            lblVCChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_VCChangeShortLabel);
        }

        /// <summary>
        /// Runs once before any section formats, so the heights set here apply to every detail row
        /// of the run.
        /// </summary>
        private void Features_ReportStart(object sender, EventArgs e)
        {
            // Every node in the list becomes one detail row, so the node count sets how tall each
            // row can be.
            XmlNodeList featuresNode = ((XMLDataSource)DataSource).NodeList;
            // Integer division runs first and then the result is scaled, so rows snap to whole
            // hundredths of an inch. For 5 nodes, 68 / 5 = 13, giving 0.13. For 3 nodes it gives
            // 0.22, which is taller than the 0.15 designer height. With no nodes the designer
            // heights are kept, and with more than 68 nodes every row gets height 0.
            int eventFeaturesCount = featuresNode.Count;
            // This return also prevents the integer division below from throwing
            // DivideByZeroException when the list is empty.
            if (eventFeaturesCount == 0)
            {
                return;
            }

            // set the factor of height for each available object of the featureSection
            // set the height of the section as a sum of heights of all available objects into it
            float heightFactor = height / eventFeaturesCount * 0.01f;

            // Every detail control and the detail section itself must share this height. A control
            // added to the detail section but left out of this chain stays at 0.15 and no longer
            // lines up with the rows.
            shapeActiveValue.Height =

            shapeSettingValue.Height =

            shapeSoundClassValue.Height =

            shapeSpeechPurifiedValue.Height =

            shapeVCChangeValue.Height =

            lblActiveValue.Height =

            lblSettingValue.Height =

            lblSoundClassValue.Height =

            lblSpeechPurifiedValue.Height =

            lblVCChangeValue.Height =

            line12.Height =

            line16.Height =

            line13.Height =

            line14.Height =

            line1515.Height =

            line17.Height =

            line18.Height =

            lblGainAdaptationValue1.Height =

            lblGainAdaptationValue2.Height =

            lblGainAdaptationValue3.Height =

            lblGainAdaptationValue4.Height =

            lblGainAdaptationValue5.Height =

            lblGainAdaptationValue6.Height =

            lblGainAdaptationValue7.Height =

            lblGainAdaptationValue8.Height =

            shape2.Height =

            detail.Height =

            heightFactor;
        }

        private void groupHeader_Format(object sender, EventArgs e)
        {
            // Any data source other than XMLDataSource makes this cast throw InvalidCastException.
            XmlNodeList featuresNode = ((XMLDataSource)DataSource).NodeList;

            // The XmlNodeList indexer returns null past the end. In that case the gain labels keep
            // their previous text.
            XmlNode featureNode = featuresNode[featureNumber];
            if (featureNode != null)
            {
                // Child positions 0 to 7 feed the columns titled 1 to 8, from left to right (Left
                // 3.52 up to 6.9).
                lblGainAdaptationValue1.Text = GetChannelValue(featureNode, 0);
                lblGainAdaptationValue2.Text = GetChannelValue(featureNode, 1);
                lblGainAdaptationValue3.Text = GetChannelValue(featureNode, 2);
                lblGainAdaptationValue4.Text = GetChannelValue(featureNode, 3);
                lblGainAdaptationValue5.Text = GetChannelValue(featureNode, 4);
                lblGainAdaptationValue6.Text = GetChannelValue(featureNode, 5);
                lblGainAdaptationValue7.Text = GetChannelValue(featureNode, 6);
                lblGainAdaptationValue8.Text = GetChannelValue(featureNode, 7);
            }

            // The counter advances even when no node was found, so it keeps stepping past the end
            // on later groups.
            featureNumber++;
        }

        /// <summary>
        /// Channels are taken by child position 0 to 7, so the order of child nodes decides the
        /// column. Text that is not a number throws; "NaN" parses under the invariant culture and
        /// is shown as not available.
        /// </summary>
        private string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // ChildNodes counts every kind of child node, including text and comment nodes. Any
            // such node shifts which element lands in each column. A node with fewer than eight
            // children shows the N/A text in the remaining columns.
            XmlNode channel = featureNode.ChildNodes[channelNumber];
            if (channel != null)
            {
                // Invariant culture means "12.5" parses as 12.5 whatever the machine locale is,
                // while "12,5" throws FormatException. An empty element also throws.
                double channelValue = Convert.ToDouble(channel.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                // For example, 12.5 gives "13" and -0.4 gives "0". Values beyond the Int32 range
                // make Convert.ToInt32 throw OverflowException.
                if (!Double.IsNaN(channelValue))
                {
                    // Rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3.
                    return Convert.ToInt32(Math.Round(channelValue, MidpointRounding.AwayFromZero)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // Reached when the child position is missing or the value is NaN.
            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_NaLabel);
        }

        /// <summary>
        /// Adds nothing beyond the base class, which does all the disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, then places each one in inches and binds the detail labels to
        /// their node attributes. It adds the five sections in print order and wires the
        /// ReportStart and group header Format handlers. The BeginInit and EndInit calls bracket
        /// the property settings, so each label and the report itself apply them as a batch.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Features8Channels));
            lblGainAdaptationValue4 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue5 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue6 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue7 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue8 = new DataDynamics.ActiveReports.Label();
            shape2 = new DataDynamics.ActiveReports.Shape();
            lblGainAdaptationValue3 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue2 = new DataDynamics.ActiveReports.Label();
            lblGainAdaptationValue1 = new DataDynamics.ActiveReports.Label();
            lblVCChangeValue = new DataDynamics.ActiveReports.Label();
            lblSpeechPurifiedValue = new DataDynamics.ActiveReports.Label();
            lblSettingValue = new DataDynamics.ActiveReports.Label();
            lblActiveValue = new DataDynamics.ActiveReports.Label();
            lblSoundClassValue = new DataDynamics.ActiveReports.Label();
            shapeSoundClassValue = new DataDynamics.ActiveReports.Shape();
            shapeActiveValue = new DataDynamics.ActiveReports.Shape();
            shapeVCChangeValue = new DataDynamics.ActiveReports.Shape();
            shapeSettingValue = new DataDynamics.ActiveReports.Shape();
            shapeSpeechPurifiedValue = new DataDynamics.ActiveReports.Shape();
            line12 = new DataDynamics.ActiveReports.Line();
            line16 = new DataDynamics.ActiveReports.Line();
            line13 = new DataDynamics.ActiveReports.Line();
            line14 = new DataDynamics.ActiveReports.Line();
            line1515 = new DataDynamics.ActiveReports.Line();
            line17 = new DataDynamics.ActiveReports.Line();
            line18 = new DataDynamics.ActiveReports.Line();
            reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            lblHeader3 = new DataDynamics.ActiveReports.Label();
            lblHeader4 = new DataDynamics.ActiveReports.Label();
            lblHeader5 = new DataDynamics.ActiveReports.Label();
            lblHeader6 = new DataDynamics.ActiveReports.Label();
            lblHeader7 = new DataDynamics.ActiveReports.Label();
            lblHeader8 = new DataDynamics.ActiveReports.Label();
            shapeHeader = new DataDynamics.ActiveReports.Shape();
            shapeSoundClass = new DataDynamics.ActiveReports.Shape();
            lblSoundClass = new DataDynamics.ActiveReports.Label();
            lblSetting = new DataDynamics.ActiveReports.Label();
            shapeSetting = new DataDynamics.ActiveReports.Shape();
            lblActive = new DataDynamics.ActiveReports.Label();
            shapeActive = new DataDynamics.ActiveReports.Shape();
            lblVCChange = new DataDynamics.ActiveReports.Label();
            shapeVCChange = new DataDynamics.ActiveReports.Shape();
            shapeSpeechPurified = new DataDynamics.ActiveReports.Shape();
            lblSpeechPurified = new DataDynamics.ActiveReports.Label();
            line1 = new DataDynamics.ActiveReports.Line();
            line5 = new DataDynamics.ActiveReports.Line();
            line2 = new DataDynamics.ActiveReports.Line();
            line3 = new DataDynamics.ActiveReports.Line();
            line4 = new DataDynamics.ActiveReports.Line();
            line6 = new DataDynamics.ActiveReports.Line();
            line7 = new DataDynamics.ActiveReports.Line();
            lblHeader1 = new DataDynamics.ActiveReports.Label();
            lblHeader2 = new DataDynamics.ActiveReports.Label();
            reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((ISupportInitialize)lblGainAdaptationValue4).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue5).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue6).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue7).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue8).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue3).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue2).BeginInit();
            ((ISupportInitialize)lblGainAdaptationValue1).BeginInit();
            ((ISupportInitialize)lblVCChangeValue).BeginInit();
            ((ISupportInitialize)lblSpeechPurifiedValue).BeginInit();
            ((ISupportInitialize)lblSettingValue).BeginInit();
            ((ISupportInitialize)lblActiveValue).BeginInit();
            ((ISupportInitialize)lblSoundClassValue).BeginInit();
            ((ISupportInitialize)lblHeader3).BeginInit();
            ((ISupportInitialize)lblHeader4).BeginInit();
            ((ISupportInitialize)lblHeader5).BeginInit();
            ((ISupportInitialize)lblHeader6).BeginInit();
            ((ISupportInitialize)lblHeader7).BeginInit();
            ((ISupportInitialize)lblHeader8).BeginInit();
            ((ISupportInitialize)lblSoundClass).BeginInit();
            ((ISupportInitialize)lblSetting).BeginInit();
            ((ISupportInitialize)lblActive).BeginInit();
            ((ISupportInitialize)lblVCChange).BeginInit();
            ((ISupportInitialize)lblSpeechPurified).BeginInit();
            ((ISupportInitialize)lblHeader1).BeginInit();
            ((ISupportInitialize)lblHeader2).BeginInit();
            ((ISupportInitialize)this).BeginInit();
            // 
            // detail
            // 
            detail.ColumnSpacing = 0F;
            detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            lblGainAdaptationValue4,
            lblGainAdaptationValue5,
            lblGainAdaptationValue6,
            lblGainAdaptationValue7,
            lblGainAdaptationValue8,
            shape2,
            lblGainAdaptationValue3,
            lblGainAdaptationValue2,
            lblGainAdaptationValue1,
            lblVCChangeValue,
            lblSpeechPurifiedValue,
            lblSettingValue,
            lblActiveValue,
            lblSoundClassValue,
            shapeSoundClassValue,
            shapeActiveValue,
            shapeVCChangeValue,
            shapeSettingValue,
            shapeSpeechPurifiedValue,
            line12,
            line16,
            line13,
            line14,
            line1515,
            line17,
            line18});
            detail.Height = 0.1458333F;
            detail.Name = "detail";
            // 
            // lblGainAdaptationValue4
            // 
            lblGainAdaptationValue4.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue4.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue4.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue4.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue4.Height = 0.15F;
            lblGainAdaptationValue4.HyperLink = null;
            lblGainAdaptationValue4.Left = 4.9F;
            lblGainAdaptationValue4.Name = "lblGainAdaptationValue4";
            lblGainAdaptationValue4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue4.Text = "";
            lblGainAdaptationValue4.Top = 0F;
            lblGainAdaptationValue4.Width = 0.3F;
            // 
            // lblGainAdaptationValue5
            // 
            lblGainAdaptationValue5.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue5.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue5.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue5.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue5.Height = 0.15F;
            lblGainAdaptationValue5.HyperLink = null;
            lblGainAdaptationValue5.Left = 5.4F;
            lblGainAdaptationValue5.Name = "lblGainAdaptationValue5";
            lblGainAdaptationValue5.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue5.Text = "";
            lblGainAdaptationValue5.Top = 0F;
            lblGainAdaptationValue5.Width = 0.3F;
            // 
            // lblGainAdaptationValue6
            // 
            lblGainAdaptationValue6.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue6.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue6.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue6.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue6.Height = 0.15F;
            lblGainAdaptationValue6.HyperLink = null;
            lblGainAdaptationValue6.Left = 5.9F;
            lblGainAdaptationValue6.Name = "lblGainAdaptationValue6";
            lblGainAdaptationValue6.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue6.Text = "";
            lblGainAdaptationValue6.Top = 0F;
            lblGainAdaptationValue6.Width = 0.3F;
            // 
            // lblGainAdaptationValue7
            // 
            lblGainAdaptationValue7.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue7.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue7.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue7.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue7.Height = 0.15F;
            lblGainAdaptationValue7.HyperLink = null;
            lblGainAdaptationValue7.Left = 6.4F;
            lblGainAdaptationValue7.Name = "lblGainAdaptationValue7";
            lblGainAdaptationValue7.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue7.Text = "";
            lblGainAdaptationValue7.Top = 0F;
            lblGainAdaptationValue7.Width = 0.3F;
            // 
            // lblGainAdaptationValue8
            // 
            lblGainAdaptationValue8.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue8.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue8.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue8.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue8.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue8.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue8.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue8.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue8.Height = 0.15F;
            lblGainAdaptationValue8.HyperLink = null;
            lblGainAdaptationValue8.Left = 6.9F;
            lblGainAdaptationValue8.Name = "lblGainAdaptationValue8";
            lblGainAdaptationValue8.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue8.Text = "";
            lblGainAdaptationValue8.Top = 0F;
            lblGainAdaptationValue8.Width = 0.3F;
            // 
            // shape2
            // 
            shape2.Border.BottomColor = System.Drawing.Color.Black;
            shape2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shape2.Border.LeftColor = System.Drawing.Color.Black;
            shape2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shape2.Border.RightColor = System.Drawing.Color.Black;
            shape2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shape2.Border.TopColor = System.Drawing.Color.Black;
            shape2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shape2.Height = 0.15F;
            shape2.Left = 3.45F;
            shape2.Name = "shape2";
            shape2.RoundingRadius = 9.999999F;
            shape2.Top = 0F;
            shape2.Width = 3.83F;
            // 
            // lblGainAdaptationValue3
            // 
            lblGainAdaptationValue3.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue3.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue3.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue3.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue3.Height = 0.15F;
            lblGainAdaptationValue3.HyperLink = null;
            lblGainAdaptationValue3.Left = 4.4F;
            lblGainAdaptationValue3.Name = "lblGainAdaptationValue3";
            lblGainAdaptationValue3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue3.Text = "";
            lblGainAdaptationValue3.Top = 0F;
            lblGainAdaptationValue3.Width = 0.3F;
            // 
            // lblGainAdaptationValue2
            // 
            lblGainAdaptationValue2.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue2.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue2.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue2.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue2.Height = 0.15F;
            lblGainAdaptationValue2.HyperLink = null;
            lblGainAdaptationValue2.Left = 3.95F;
            lblGainAdaptationValue2.Name = "lblGainAdaptationValue2";
            lblGainAdaptationValue2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue2.Text = "";
            lblGainAdaptationValue2.Top = 0F;
            lblGainAdaptationValue2.Width = 0.3F;
            // 
            // lblGainAdaptationValue1
            // 
            lblGainAdaptationValue1.Border.BottomColor = System.Drawing.Color.Black;
            lblGainAdaptationValue1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue1.Border.LeftColor = System.Drawing.Color.Black;
            lblGainAdaptationValue1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue1.Border.RightColor = System.Drawing.Color.Black;
            lblGainAdaptationValue1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue1.Border.TopColor = System.Drawing.Color.Black;
            lblGainAdaptationValue1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblGainAdaptationValue1.Height = 0.15F;
            lblGainAdaptationValue1.HyperLink = null;
            lblGainAdaptationValue1.Left = 3.52F;
            lblGainAdaptationValue1.Name = "lblGainAdaptationValue1";
            lblGainAdaptationValue1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblGainAdaptationValue1.Text = "";
            lblGainAdaptationValue1.Top = 0F;
            lblGainAdaptationValue1.Width = 0.25F;
            // 
            // lblVCChangeValue
            // 
            lblVCChangeValue.Border.BottomColor = System.Drawing.Color.Black;
            lblVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            lblVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            lblVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            lblVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChangeValue.DataField = "@volumeControlChange";
            lblVCChangeValue.Height = 0.15F;
            lblVCChangeValue.HyperLink = null;
            lblVCChangeValue.Left = 1.85F;
            lblVCChangeValue.Name = "lblVCChangeValue";
            lblVCChangeValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            lblVCChangeValue.Text = "";
            lblVCChangeValue.Top = 0F;
            lblVCChangeValue.Width = 0.6F;
            // 
            // lblSpeechPurifiedValue
            // 
            lblSpeechPurifiedValue.Border.BottomColor = System.Drawing.Color.Black;
            lblSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            lblSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            lblSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            lblSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurifiedValue.DataField = "@speechPurified";
            lblSpeechPurifiedValue.Height = 0.15F;
            lblSpeechPurifiedValue.HyperLink = null;
            lblSpeechPurifiedValue.Left = 2.55F;
            lblSpeechPurifiedValue.Name = "lblSpeechPurifiedValue";
            lblSpeechPurifiedValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            lblSpeechPurifiedValue.Text = "";
            lblSpeechPurifiedValue.Top = 0F;
            lblSpeechPurifiedValue.Width = 0.85F;
            // 
            // lblSettingValue
            // 
            lblSettingValue.Border.BottomColor = System.Drawing.Color.Black;
            lblSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            lblSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSettingValue.Border.RightColor = System.Drawing.Color.Black;
            lblSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSettingValue.Border.TopColor = System.Drawing.Color.Black;
            lblSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSettingValue.DataField = "@setting";
            lblSettingValue.Height = 0.15F;
            lblSettingValue.HyperLink = null;
            lblSettingValue.Left = 0.95F;
            lblSettingValue.Name = "lblSettingValue";
            lblSettingValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            lblSettingValue.Text = "";
            lblSettingValue.Top = 0F;
            lblSettingValue.Width = 0.35F;
            // 
            // lblActiveValue
            // 
            lblActiveValue.Border.BottomColor = System.Drawing.Color.Black;
            lblActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            lblActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActiveValue.Border.RightColor = System.Drawing.Color.Black;
            lblActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActiveValue.Border.TopColor = System.Drawing.Color.Black;
            lblActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActiveValue.DataField = "@activeValue";
            lblActiveValue.Height = 0.15F;
            lblActiveValue.HyperLink = null;
            lblActiveValue.Left = 1.375F;
            lblActiveValue.Name = "lblActiveValue";
            lblActiveValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
            lblActiveValue.Text = "";
            lblActiveValue.Top = 0F;
            lblActiveValue.Width = 0.4F;
            // 
            // lblSoundClassValue
            // 
            lblSoundClassValue.Border.BottomColor = System.Drawing.Color.Black;
            lblSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            lblSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            lblSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            lblSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClassValue.DataField = "@featureName";
            lblSoundClassValue.Height = 0.15F;
            lblSoundClassValue.HyperLink = null;
            lblSoundClassValue.Left = 0.05F;
            lblSoundClassValue.Name = "lblSoundClassValue";
            lblSoundClassValue.Style = "text-align: left; font-size: 6.5pt; ";
            lblSoundClassValue.Text = "";
            lblSoundClassValue.Top = 0F;
            lblSoundClassValue.Width = 0.85F;
            // 
            // shapeSoundClassValue
            // 
            shapeSoundClassValue.Border.BottomColor = System.Drawing.Color.Black;
            shapeSoundClassValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClassValue.Border.LeftColor = System.Drawing.Color.Black;
            shapeSoundClassValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClassValue.Border.RightColor = System.Drawing.Color.Black;
            shapeSoundClassValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClassValue.Border.TopColor = System.Drawing.Color.Black;
            shapeSoundClassValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClassValue.Height = 0.15F;
            shapeSoundClassValue.Left = 0F;
            shapeSoundClassValue.Name = "shapeSoundClassValue";
            shapeSoundClassValue.RoundingRadius = 9.999999F;
            shapeSoundClassValue.Top = 0F;
            shapeSoundClassValue.Width = 0.9F;
            // 
            // shapeActiveValue
            // 
            shapeActiveValue.Border.BottomColor = System.Drawing.Color.Black;
            shapeActiveValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActiveValue.Border.LeftColor = System.Drawing.Color.Black;
            shapeActiveValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActiveValue.Border.RightColor = System.Drawing.Color.Black;
            shapeActiveValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActiveValue.Border.TopColor = System.Drawing.Color.Black;
            shapeActiveValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActiveValue.Height = 0.15F;
            shapeActiveValue.Left = 1.34F;
            shapeActiveValue.Name = "shapeActiveValue";
            shapeActiveValue.RoundingRadius = 9.999999F;
            shapeActiveValue.Top = 0F;
            shapeActiveValue.Width = 0.46F;
            // 
            // shapeVCChangeValue
            // 
            shapeVCChangeValue.Border.BottomColor = System.Drawing.Color.Black;
            shapeVCChangeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChangeValue.Border.LeftColor = System.Drawing.Color.Black;
            shapeVCChangeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChangeValue.Border.RightColor = System.Drawing.Color.Black;
            shapeVCChangeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChangeValue.Border.TopColor = System.Drawing.Color.Black;
            shapeVCChangeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChangeValue.Height = 0.15F;
            shapeVCChangeValue.Left = 1.8F;
            shapeVCChangeValue.Name = "shapeVCChangeValue";
            shapeVCChangeValue.RoundingRadius = 9.999999F;
            shapeVCChangeValue.Top = 0F;
            shapeVCChangeValue.Width = 0.7F;
            // 
            // shapeSettingValue
            // 
            shapeSettingValue.Border.BottomColor = System.Drawing.Color.Black;
            shapeSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            shapeSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSettingValue.Border.RightColor = System.Drawing.Color.Black;
            shapeSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSettingValue.Border.TopColor = System.Drawing.Color.Black;
            shapeSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSettingValue.Height = 0.15F;
            shapeSettingValue.Left = 0.9F;
            shapeSettingValue.Name = "shapeSettingValue";
            shapeSettingValue.RoundingRadius = 9.999999F;
            shapeSettingValue.Top = 0F;
            shapeSettingValue.Width = 0.45F;
            // 
            // shapeSpeechPurifiedValue
            // 
            shapeSpeechPurifiedValue.Border.BottomColor = System.Drawing.Color.Black;
            shapeSpeechPurifiedValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurifiedValue.Border.LeftColor = System.Drawing.Color.Black;
            shapeSpeechPurifiedValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurifiedValue.Border.RightColor = System.Drawing.Color.Black;
            shapeSpeechPurifiedValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurifiedValue.Border.TopColor = System.Drawing.Color.Black;
            shapeSpeechPurifiedValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurifiedValue.Height = 0.15F;
            shapeSpeechPurifiedValue.Left = 2.5F;
            shapeSpeechPurifiedValue.Name = "shapeSpeechPurifiedValue";
            shapeSpeechPurifiedValue.RoundingRadius = 9.999999F;
            shapeSpeechPurifiedValue.Top = 0F;
            shapeSpeechPurifiedValue.Width = 0.95F;
            // 
            // line12
            // 
            line12.Border.BottomColor = System.Drawing.Color.Black;
            line12.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line12.Border.LeftColor = System.Drawing.Color.Black;
            line12.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line12.Border.RightColor = System.Drawing.Color.Black;
            line12.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line12.Border.TopColor = System.Drawing.Color.Black;
            line12.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line12.Height = 0.15F;
            line12.Left = 3.85F;
            line12.LineWeight = 1F;
            line12.Name = "line12";
            line12.Top = 0F;
            line12.Width = 0F;
            line12.X1 = 3.85F;
            line12.X2 = 3.85F;
            line12.Y1 = 0F;
            line12.Y2 = 0.15F;
            // 
            // line16
            // 
            line16.Border.BottomColor = System.Drawing.Color.Black;
            line16.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line16.Border.LeftColor = System.Drawing.Color.Black;
            line16.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line16.Border.RightColor = System.Drawing.Color.Black;
            line16.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line16.Border.TopColor = System.Drawing.Color.Black;
            line16.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line16.Height = 0.15F;
            line16.Left = 5.8F;
            line16.LineWeight = 1F;
            line16.Name = "line16";
            line16.Top = 0F;
            line16.Width = 0F;
            line16.X1 = 5.8F;
            line16.X2 = 5.8F;
            line16.Y1 = 0F;
            line16.Y2 = 0.15F;
            // 
            // line13
            // 
            line13.Border.BottomColor = System.Drawing.Color.Black;
            line13.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line13.Border.LeftColor = System.Drawing.Color.Black;
            line13.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line13.Border.RightColor = System.Drawing.Color.Black;
            line13.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line13.Border.TopColor = System.Drawing.Color.Black;
            line13.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line13.Height = 0.15F;
            line13.Left = 4.3F;
            line13.LineWeight = 1F;
            line13.Name = "line13";
            line13.Top = 0F;
            line13.Width = 0F;
            line13.X1 = 4.3F;
            line13.X2 = 4.3F;
            line13.Y1 = 0F;
            line13.Y2 = 0.15F;
            // 
            // line14
            // 
            line14.Border.BottomColor = System.Drawing.Color.Black;
            line14.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line14.Border.LeftColor = System.Drawing.Color.Black;
            line14.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line14.Border.RightColor = System.Drawing.Color.Black;
            line14.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line14.Border.TopColor = System.Drawing.Color.Black;
            line14.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line14.Height = 0.15F;
            line14.Left = 4.8F;
            line14.LineWeight = 1F;
            line14.Name = "line14";
            line14.Top = 0F;
            line14.Width = 0F;
            line14.X1 = 4.8F;
            line14.X2 = 4.8F;
            line14.Y1 = 0F;
            line14.Y2 = 0.15F;
            // 
            // line1515
            // 
            line1515.Border.BottomColor = System.Drawing.Color.Black;
            line1515.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1515.Border.LeftColor = System.Drawing.Color.Black;
            line1515.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1515.Border.RightColor = System.Drawing.Color.Black;
            line1515.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1515.Border.TopColor = System.Drawing.Color.Black;
            line1515.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1515.Height = 0.15F;
            line1515.Left = 5.3F;
            line1515.LineWeight = 1F;
            line1515.Name = "line1515";
            line1515.Top = 0F;
            line1515.Width = 0F;
            line1515.X1 = 5.3F;
            line1515.X2 = 5.3F;
            line1515.Y1 = 0F;
            line1515.Y2 = 0.15F;
            // 
            // line17
            // 
            line17.Border.BottomColor = System.Drawing.Color.Black;
            line17.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line17.Border.LeftColor = System.Drawing.Color.Black;
            line17.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line17.Border.RightColor = System.Drawing.Color.Black;
            line17.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line17.Border.TopColor = System.Drawing.Color.Black;
            line17.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line17.Height = 0.15F;
            line17.Left = 6.3F;
            line17.LineWeight = 1F;
            line17.Name = "line17";
            line17.Top = 0F;
            line17.Width = 0F;
            line17.X1 = 6.3F;
            line17.X2 = 6.3F;
            line17.Y1 = 0F;
            line17.Y2 = 0.15F;
            // 
            // line18
            // 
            line18.Border.BottomColor = System.Drawing.Color.Black;
            line18.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line18.Border.LeftColor = System.Drawing.Color.Black;
            line18.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line18.Border.RightColor = System.Drawing.Color.Black;
            line18.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line18.Border.TopColor = System.Drawing.Color.Black;
            line18.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line18.Height = 0.15F;
            line18.Left = 6.8F;
            line18.LineWeight = 1F;
            line18.Name = "line18";
            line18.Top = 0F;
            line18.Width = 0F;
            line18.X1 = 6.8F;
            line18.X2 = 6.8F;
            line18.Y1 = 0F;
            line18.Y2 = 0.15F;
            // 
            // reportHeader1
            // 
            reportHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            lblHeader3,
            lblHeader4,
            lblHeader5,
            lblHeader6,
            lblHeader7,
            lblHeader8,
            shapeHeader,
            shapeSoundClass,
            lblSoundClass,
            lblSetting,
            shapeSetting,
            lblActive,
            shapeActive,
            lblVCChange,
            shapeVCChange,
            shapeSpeechPurified,
            lblSpeechPurified,
            line1,
            line5,
            line2,
            line3,
            line4,
            line6,
            line7,
            lblHeader1,
            lblHeader2});
            reportHeader1.Height = 0.15F;
            reportHeader1.Name = "reportHeader1";
            // 
            // lblHeader3
            // 
            lblHeader3.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader3.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader3.Border.RightColor = System.Drawing.Color.Black;
            lblHeader3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader3.Border.TopColor = System.Drawing.Color.Black;
            lblHeader3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader3.Height = 0.13F;
            lblHeader3.HyperLink = null;
            lblHeader3.Left = 4.4F;
            lblHeader3.Name = "lblHeader3";
            lblHeader3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader3.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Three);
            lblHeader3.Top = 0.01F;
            lblHeader3.Width = 0.3F;
            // 
            // lblHeader4
            // 
            lblHeader4.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader4.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader4.Border.RightColor = System.Drawing.Color.Black;
            lblHeader4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader4.Border.TopColor = System.Drawing.Color.Black;
            lblHeader4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader4.Height = 0.13F;
            lblHeader4.HyperLink = null;
            lblHeader4.Left = 4.9F;
            lblHeader4.Name = "lblHeader4";
            lblHeader4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader4.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Four);
            lblHeader4.Top = 0.01F;
            lblHeader4.Width = 0.3F;
            // 
            // lblHeader5
            // 
            lblHeader5.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader5.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader5.Border.RightColor = System.Drawing.Color.Black;
            lblHeader5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader5.Border.TopColor = System.Drawing.Color.Black;
            lblHeader5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader5.Height = 0.13F;
            lblHeader5.HyperLink = null;
            lblHeader5.Left = 5.4F;
            lblHeader5.Name = "lblHeader5";
            lblHeader5.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader5.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Five);
            lblHeader5.Top = 0.01F;
            lblHeader5.Width = 0.3F;
            // 
            // lblHeader6
            // 
            lblHeader6.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader6.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader6.Border.RightColor = System.Drawing.Color.Black;
            lblHeader6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader6.Border.TopColor = System.Drawing.Color.Black;
            lblHeader6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader6.Height = 0.13F;
            lblHeader6.HyperLink = null;
            lblHeader6.Left = 5.9F;
            lblHeader6.Name = "lblHeader6";
            lblHeader6.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader6.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Six);
            lblHeader6.Top = 0.01F;
            lblHeader6.Width = 0.3F;
            // 
            // lblHeader7
            // 
            lblHeader7.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader7.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader7.Border.RightColor = System.Drawing.Color.Black;
            lblHeader7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader7.Border.TopColor = System.Drawing.Color.Black;
            lblHeader7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader7.Height = 0.13F;
            lblHeader7.HyperLink = null;
            lblHeader7.Left = 6.4F;
            lblHeader7.Name = "lblHeader7";
            lblHeader7.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader7.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Seven);
            lblHeader7.Top = 0.01F;
            lblHeader7.Width = 0.3F;
            // 
            // lblHeader8
            // 
            lblHeader8.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader8.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader8.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader8.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader8.Border.RightColor = System.Drawing.Color.Black;
            lblHeader8.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader8.Border.TopColor = System.Drawing.Color.Black;
            lblHeader8.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader8.Height = 0.13F;
            lblHeader8.HyperLink = null;
            lblHeader8.Left = 6.9F;
            lblHeader8.Name = "lblHeader8";
            lblHeader8.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader8.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Common_Eight);
            lblHeader8.Top = 0.01F;
            lblHeader8.Width = 0.3F;
            // 
            // shapeHeader
            // 
            shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeHeader.Height = 0.15F;
            shapeHeader.Left = 3.45F;
            shapeHeader.Name = "shapeHeader";
            shapeHeader.RoundingRadius = 9.999999F;
            shapeHeader.Top = 0F;
            shapeHeader.Width = 3.84F;
            // 
            // shapeSoundClass
            // 
            shapeSoundClass.Border.BottomColor = System.Drawing.Color.Black;
            shapeSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            shapeSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClass.Border.RightColor = System.Drawing.Color.Black;
            shapeSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClass.Border.TopColor = System.Drawing.Color.Black;
            shapeSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSoundClass.Height = 0.15F;
            shapeSoundClass.Left = 0F;
            shapeSoundClass.Name = "shapeSoundClass";
            shapeSoundClass.RoundingRadius = 9.999999F;
            shapeSoundClass.Top = 0F;
            shapeSoundClass.Width = 0.9F;
            // 
            // lblSoundClass
            // 
            lblSoundClass.Border.BottomColor = System.Drawing.Color.Black;
            lblSoundClass.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            lblSoundClass.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClass.Border.RightColor = System.Drawing.Color.Black;
            lblSoundClass.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClass.Border.TopColor = System.Drawing.Color.Black;
            lblSoundClass.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSoundClass.Height = 0.13F;
            lblSoundClass.HyperLink = null;
            lblSoundClass.Left = 0.05F;
            lblSoundClass.Name = "lblSoundClass";
            lblSoundClass.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_SoundClassHeaderLabel);
            lblSoundClass.Top = 0.01F;
            lblSoundClass.Width = 0.85F;
            // 
            // lblSetting
            // 
            lblSetting.Border.BottomColor = System.Drawing.Color.Black;
            lblSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSetting.Border.LeftColor = System.Drawing.Color.Black;
            lblSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSetting.Border.RightColor = System.Drawing.Color.Black;
            lblSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSetting.Border.TopColor = System.Drawing.Color.Black;
            lblSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSetting.Height = 0.13F;
            lblSetting.HyperLink = null;
            lblSetting.Left = 0.92F;
            lblSetting.Name = "lblSetting";
            lblSetting.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_SettingHeaderLabel);
            lblSetting.Top = 0.01F;
            lblSetting.Width = 0.43F;
            // 
            // shapeSetting
            // 
            shapeSetting.Border.BottomColor = System.Drawing.Color.Black;
            shapeSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSetting.Border.LeftColor = System.Drawing.Color.Black;
            shapeSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSetting.Border.RightColor = System.Drawing.Color.Black;
            shapeSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSetting.Border.TopColor = System.Drawing.Color.Black;
            shapeSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSetting.Height = 0.15F;
            shapeSetting.Left = 0.9F;
            shapeSetting.Name = "shapeSetting";
            shapeSetting.RoundingRadius = 9.999999F;
            shapeSetting.Top = 0F;
            shapeSetting.Width = 0.45F;
            // 
            // lblActive
            // 
            lblActive.Border.BottomColor = System.Drawing.Color.Black;
            lblActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActive.Border.LeftColor = System.Drawing.Color.Black;
            lblActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActive.Border.RightColor = System.Drawing.Color.Black;
            lblActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActive.Border.TopColor = System.Drawing.Color.Black;
            lblActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblActive.Height = 0.13F;
            lblActive.HyperLink = null;
            lblActive.Left = 1.37F;
            lblActive.Name = "lblActive";
            lblActive.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_ActiveHeaderLabel);
            lblActive.Top = 0.01F;
            lblActive.Width = 0.4F;
            // 
            // shapeActive
            // 
            shapeActive.Border.BottomColor = System.Drawing.Color.Black;
            shapeActive.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActive.Border.LeftColor = System.Drawing.Color.Black;
            shapeActive.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActive.Border.RightColor = System.Drawing.Color.Black;
            shapeActive.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActive.Border.TopColor = System.Drawing.Color.Black;
            shapeActive.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeActive.Height = 0.15F;
            shapeActive.Left = 1.34F;
            shapeActive.Name = "shapeActive";
            shapeActive.RoundingRadius = 9.999999F;
            shapeActive.Top = 0F;
            shapeActive.Width = 0.46F;
            // 
            // lblVCChange
            // 
            lblVCChange.Border.BottomColor = System.Drawing.Color.Black;
            lblVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChange.Border.LeftColor = System.Drawing.Color.Black;
            lblVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChange.Border.RightColor = System.Drawing.Color.Black;
            lblVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChange.Border.TopColor = System.Drawing.Color.Black;
            lblVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblVCChange.Height = 0.13F;
            lblVCChange.HyperLink = null;
            lblVCChange.Left = 1.82F;
            lblVCChange.Name = "lblVCChange";
            lblVCChange.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblVCChange.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_VCChangeShortLabel);
            lblVCChange.Top = 0.01F;
            lblVCChange.Width = 0.65F;
            // 
            // shapeVCChange
            // 
            shapeVCChange.Border.BottomColor = System.Drawing.Color.Black;
            shapeVCChange.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChange.Border.LeftColor = System.Drawing.Color.Black;
            shapeVCChange.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChange.Border.RightColor = System.Drawing.Color.Black;
            shapeVCChange.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChange.Border.TopColor = System.Drawing.Color.Black;
            shapeVCChange.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeVCChange.Height = 0.15F;
            shapeVCChange.Left = 1.8F;
            shapeVCChange.Name = "shapeVCChange";
            shapeVCChange.RoundingRadius = 9.999999F;
            shapeVCChange.Top = 0F;
            shapeVCChange.Width = 0.7F;
            // 
            // shapeSpeechPurified
            // 
            shapeSpeechPurified.Border.BottomColor = System.Drawing.Color.Black;
            shapeSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            shapeSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            shapeSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            shapeSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSpeechPurified.Height = 0.15F;
            shapeSpeechPurified.Left = 2.5F;
            shapeSpeechPurified.Name = "shapeSpeechPurified";
            shapeSpeechPurified.RoundingRadius = 9.999999F;
            shapeSpeechPurified.Top = 0F;
            shapeSpeechPurified.Width = 0.95F;
            // 
            // lblSpeechPurified
            // 
            lblSpeechPurified.Border.BottomColor = System.Drawing.Color.Black;
            lblSpeechPurified.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurified.Border.LeftColor = System.Drawing.Color.Black;
            lblSpeechPurified.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurified.Border.RightColor = System.Drawing.Color.Black;
            lblSpeechPurified.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurified.Border.TopColor = System.Drawing.Color.Black;
            lblSpeechPurified.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblSpeechPurified.Height = 0.13F;
            lblSpeechPurified.HyperLink = null;
            lblSpeechPurified.Left = 2.52F;
            lblSpeechPurified.Name = "lblSpeechPurified";
            lblSpeechPurified.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblSpeechPurified.Text = "";
            lblSpeechPurified.Top = 0.01F;
            lblSpeechPurified.Width = 0.9F;
            // 
            // line1
            // 
            line1.Border.BottomColor = System.Drawing.Color.Black;
            line1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1.Border.LeftColor = System.Drawing.Color.Black;
            line1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1.Border.RightColor = System.Drawing.Color.Black;
            line1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1.Border.TopColor = System.Drawing.Color.Black;
            line1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line1.Height = 0.15F;
            line1.Left = 3.85F;
            line1.LineWeight = 1F;
            line1.Name = "line1";
            line1.Top = 0F;
            line1.Width = 0F;
            line1.X1 = 3.85F;
            line1.X2 = 3.85F;
            line1.Y1 = 0F;
            line1.Y2 = 0.15F;
            // 
            // line5
            // 
            line5.Border.BottomColor = System.Drawing.Color.Black;
            line5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line5.Border.LeftColor = System.Drawing.Color.Black;
            line5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line5.Border.RightColor = System.Drawing.Color.Black;
            line5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line5.Border.TopColor = System.Drawing.Color.Black;
            line5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line5.Height = 0.15F;
            line5.Left = 5.8F;
            line5.LineWeight = 1F;
            line5.Name = "line5";
            line5.Top = 0F;
            line5.Width = 0F;
            line5.X1 = 5.8F;
            line5.X2 = 5.8F;
            line5.Y1 = 0F;
            line5.Y2 = 0.15F;
            // 
            // line2
            // 
            line2.Border.BottomColor = System.Drawing.Color.Black;
            line2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line2.Border.LeftColor = System.Drawing.Color.Black;
            line2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line2.Border.RightColor = System.Drawing.Color.Black;
            line2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line2.Border.TopColor = System.Drawing.Color.Black;
            line2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line2.Height = 0.15F;
            line2.Left = 4.3F;
            line2.LineWeight = 1F;
            line2.Name = "line2";
            line2.Top = 0F;
            line2.Width = 0F;
            line2.X1 = 4.3F;
            line2.X2 = 4.3F;
            line2.Y1 = 0F;
            line2.Y2 = 0.15F;
            // 
            // line3
            // 
            line3.Border.BottomColor = System.Drawing.Color.Black;
            line3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line3.Border.LeftColor = System.Drawing.Color.Black;
            line3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line3.Border.RightColor = System.Drawing.Color.Black;
            line3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line3.Border.TopColor = System.Drawing.Color.Black;
            line3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line3.Height = 0.15F;
            line3.Left = 4.8F;
            line3.LineWeight = 1F;
            line3.Name = "line3";
            line3.Top = 0F;
            line3.Width = 0F;
            line3.X1 = 4.8F;
            line3.X2 = 4.8F;
            line3.Y1 = 0F;
            line3.Y2 = 0.15F;
            // 
            // line4
            // 
            line4.Border.BottomColor = System.Drawing.Color.Black;
            line4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line4.Border.LeftColor = System.Drawing.Color.Black;
            line4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line4.Border.RightColor = System.Drawing.Color.Black;
            line4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line4.Border.TopColor = System.Drawing.Color.Black;
            line4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line4.Height = 0.15F;
            line4.Left = 5.3F;
            line4.LineWeight = 1F;
            line4.Name = "line4";
            line4.Top = 0F;
            line4.Width = 0F;
            line4.X1 = 5.3F;
            line4.X2 = 5.3F;
            line4.Y1 = 0F;
            line4.Y2 = 0.15F;
            // 
            // line6
            // 
            line6.Border.BottomColor = System.Drawing.Color.Black;
            line6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line6.Border.LeftColor = System.Drawing.Color.Black;
            line6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line6.Border.RightColor = System.Drawing.Color.Black;
            line6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line6.Border.TopColor = System.Drawing.Color.Black;
            line6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line6.Height = 0.15F;
            line6.Left = 6.3F;
            line6.LineWeight = 1F;
            line6.Name = "line6";
            line6.Top = 0F;
            line6.Width = 0F;
            line6.X1 = 6.3F;
            line6.X2 = 6.3F;
            line6.Y1 = 0F;
            line6.Y2 = 0.15F;
            // 
            // line7
            // 
            line7.Border.BottomColor = System.Drawing.Color.Black;
            line7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line7.Border.LeftColor = System.Drawing.Color.Black;
            line7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line7.Border.RightColor = System.Drawing.Color.Black;
            line7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line7.Border.TopColor = System.Drawing.Color.Black;
            line7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            line7.Height = 0.15F;
            line7.Left = 6.8F;
            line7.LineWeight = 1F;
            line7.Name = "line7";
            line7.Top = 0F;
            line7.Width = 0F;
            line7.X1 = 6.8F;
            line7.X2 = 6.8F;
            line7.Y1 = 0F;
            line7.Y2 = 0.15F;
            // 
            // lblHeader1
            // 
            lblHeader1.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader1.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader1.Border.RightColor = System.Drawing.Color.Black;
            lblHeader1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader1.Border.TopColor = System.Drawing.Color.Black;
            lblHeader1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader1.Height = 0.13F;
            lblHeader1.HyperLink = null;
            lblHeader1.Left = 3.52F;
            lblHeader1.Name = "lblHeader1";
            lblHeader1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader1.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_Channel1HeaderLabel);
            lblHeader1.Top = 0.01F;
            lblHeader1.Width = 0.25F;
            // 
            // lblHeader2
            // 
            lblHeader2.Border.BottomColor = System.Drawing.Color.Black;
            lblHeader2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader2.Border.LeftColor = System.Drawing.Color.Black;
            lblHeader2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader2.Border.RightColor = System.Drawing.Color.Black;
            lblHeader2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader2.Border.TopColor = System.Drawing.Color.Black;
            lblHeader2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeader2.Height = 0.13F;
            lblHeader2.HyperLink = null;
            lblHeader2.Left = 3.95F;
            lblHeader2.Name = "lblHeader2";
            lblHeader2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            lblHeader2.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DataLogReport_Channel2HeaderLabel);
            lblHeader2.Top = 0.01F;
            lblHeader2.Width = 0.3F;
            // 
            // reportFooter1
            // 
            reportFooter1.Height = 0F;
            reportFooter1.Name = "reportFooter1";
            // 
            // groupHeader
            // 
            groupHeader.DataField = "@featureType";
            groupHeader.Height = 0F;
            groupHeader.Name = "groupHeader";
            groupHeader.Format += new System.EventHandler(groupHeader_Format);
            // 
            // groupFooter1
            // 
            groupFooter1.Height = 0F;
            groupFooter1.Name = "groupFooter1";
            // 
            // Features8Channels
            // 
            MasterReport = false;
            PageSettings.PaperHeight = 11F;
            PageSettings.PaperWidth = 8.5F;
            PrintWidth = 7.300001F;
            Sections.Add(reportHeader1);
            Sections.Add(groupHeader);
            Sections.Add(detail);
            Sections.Add(groupFooter1);
            Sections.Add(reportFooter1);
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ReportStart += new System.EventHandler(Features_ReportStart);
            ((ISupportInitialize)lblGainAdaptationValue4).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue5).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue6).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue7).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue8).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue3).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue2).EndInit();
            ((ISupportInitialize)lblGainAdaptationValue1).EndInit();
            ((ISupportInitialize)lblVCChangeValue).EndInit();
            ((ISupportInitialize)lblSpeechPurifiedValue).EndInit();
            ((ISupportInitialize)lblSettingValue).EndInit();
            ((ISupportInitialize)lblActiveValue).EndInit();
            ((ISupportInitialize)lblSoundClassValue).EndInit();
            ((ISupportInitialize)lblHeader3).EndInit();
            ((ISupportInitialize)lblHeader4).EndInit();
            ((ISupportInitialize)lblHeader5).EndInit();
            ((ISupportInitialize)lblHeader6).EndInit();
            ((ISupportInitialize)lblHeader7).EndInit();
            ((ISupportInitialize)lblHeader8).EndInit();
            ((ISupportInitialize)lblSoundClass).EndInit();
            ((ISupportInitialize)lblSetting).EndInit();
            ((ISupportInitialize)lblActive).EndInit();
            ((ISupportInitialize)lblVCChange).EndInit();
            ((ISupportInitialize)lblSpeechPurified).EndInit();
            ((ISupportInitialize)lblHeader1).EndInit();
            ((ISupportInitialize)lblHeader2).EndInit();
            ((ISupportInitialize)this).EndInit();
        }
    }
}
