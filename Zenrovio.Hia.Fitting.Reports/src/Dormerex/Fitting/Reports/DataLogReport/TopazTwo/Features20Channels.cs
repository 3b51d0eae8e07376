/*
 * Builds a printed table from an XML data source in which each node is one logged feature. The
 * name, setting and active cells are bound to node attributes, and the twenty channel cells are
 * filled in code. The constructor first creates the per-frequency cells in four dictionaries keyed
 * by Hz. InitializeComponent then places those cells into the header and detail sections and wires
 * the report events, and Localize sets the header texts. At report start, Features_ReportStart
 * shares a fixed height among the nodes. Each group header's Format event then reads the next node
 * by a running counter and fills its channel texts through GetChannelValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Report table that lists each logged feature's name, setting and active state, plus one
    /// rounded gain-adaptation value for each of twenty frequency channels. Row height is chosen at
    /// report start so that all rows fit together on one page.
    /// </summary>
    public class Features20Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Total detail height budget in hundredths of an inch. Features_ReportStart divides it
        /// among the rows.
        /// </summary>
        const int height = 85;
        /// <summary>
        /// Position of the next feature node to read. It advances once per group header, so each
        /// group must match exactly one node, in node order.
        /// </summary>
        int featureNumber;
        /// <summary>
        /// Column pitch for every channel cell. Example: the last column (i = 19) starts at 1.8 +
        /// 0.2748 * 19 = 7.0212 and ends at 7.296, just inside the 7.3 print width.
        /// </summary>
        const float GainAdaptationShapeWidth = .2748f;
        /// <summary>
        /// Left edge of the first channel column. The active column ends at 1.8 (shapeActive starts
        /// at 1.34 and is 0.46 wide), so the channel cells continue the row with no gap.
        /// </summary>
        const float GainAdaptationShapeLeftOffset = 1.8f;
        /// <summary>
        /// All four maps are keyed by frequency in Hz, and every Hz value appears in all of them. A
        /// duplicate Hz in GainAdaptationHz would make Add throw in the constructor.
        /// </summary>
        readonly Dictionary<int, Label> gainAdaptationLabels;
        /// <summary>
        /// Border cells behind the value labels. Features_ReportStart resizes them together with
        /// the labels so text and borders keep the same height.
        /// </summary>
        readonly Dictionary<int, Shape> gainAdaptationShapes;
        /// <summary>
        /// Frequency headings shown in the report header. Their text is translated once, when
        /// CreateGainAdaptationHzLabel builds them.
        /// </summary>
        readonly Dictionary<int, Label> gainAdaptationHzLabels;
        /// <summary>
        /// Header border cells. Features_ReportStart does not resize them, so the header row keeps
        /// its fixed height.
        /// </summary>
        readonly Dictionary<int, Shape> gainAdaptationHzShapes;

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
        private DataDynamics.ActiveReports.Shape shapeSoundClassValue;
        private DataDynamics.ActiveReports.Shape shapeActiveValue;
        private DataDynamics.ActiveReports.Shape shapeSettingValue;
        private DataDynamics.ActiveReports.Label lblSettingValue;
        private DataDynamics.ActiveReports.Label lblActiveValue;

        /// <summary>
        /// The order of steps matters. The dictionaries are filled, then InitializeComponent
        /// consumes them, then Localize and the colour settings write to controls that
        /// InitializeComponent has just created.
        /// </summary>
        public Features20Channels()
        {
            gainAdaptationLabels = new Dictionary<int, Label>();
            gainAdaptationShapes = new Dictionary<int, Shape>();
            gainAdaptationHzLabels = new Dictionary<int, Label>();
            gainAdaptationHzShapes = new Dictionary<int, Shape>();


            // These controls must exist before InitializeComponent runs, because it adds the
            // dictionary values to the detail and header sections.
            for (var i = 0; i < GainAdaptationHz.Count(); i++)
            {
                // The Hz value is only the dictionary key. The index i sets the column position,
                // so a column's place comes from its position in GainAdaptationHz and not from its
                // frequency.
                var hz = GainAdaptationHz.ElementAt(i);
                gainAdaptationLabels.Add(hz, CreateGainAdaptationLabel(i));
                gainAdaptationShapes.Add(hz, CreateGainAdaptationShape(i));
                gainAdaptationHzLabels.Add(hz, CreateGainAdaptationHzLabel(i));
                gainAdaptationHzShapes.Add(hz, CreateGainAdaptationHzShape(i));
            }
          
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This runs after InitializeComponent because it writes to labels that
            // InitializeComponent creates. The texts set here replace the designer texts.
            Localize(this);
            // reportHeader1 is created inside InitializeComponent, so these colours can only be
            // set after that call.
            reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        /// Border cell behind one frequency heading in the report header, in the same column as the
        /// value cells below it.
        /// </summary>
        private Shape CreateGainAdaptationHzShape(int i)
        {
            var shape = new Shape();
            shape.Border.BottomColor = System.Drawing.Color.Black;
            shape.Border.BottomStyle = BorderLineStyle.Solid;
            shape.Border.LeftColor = System.Drawing.Color.Black;
            shape.Border.LeftStyle = BorderLineStyle.Solid;
            shape.Border.RightColor = System.Drawing.Color.Black;
            shape.Border.RightStyle = BorderLineStyle.Solid;
            shape.Border.TopColor = System.Drawing.Color.Black;
            shape.Border.TopStyle = BorderLineStyle.Solid;
            shape.Height = .15f;
            // Example: i = 0 gives 1.8 and i = 1 gives 1.8 + 0.2748 = 2.0748, which puts each
            // heading cell directly above the value cell with the same index.
            shape.Left = GainAdaptationShapeLeftOffset + (GainAdaptationShapeWidth * i);
            shape.Name = "shape1";
            shape.RoundingRadius = 9.999999f;
            shape.Top = 0f;
            shape.Width = GainAdaptationShapeWidth;
            return shape;
        }

        /// <summary>
        /// Frequency heading for column i. The label is inset 0.01 from the column's left edge.
        /// </summary>
        private Label CreateGainAdaptationHzLabel(int i)
        {
            var label = new Label();

            label.Border.BottomColor = System.Drawing.Color.Black;
            label.Border.BottomStyle = BorderLineStyle.Solid;
            label.Border.LeftColor = System.Drawing.Color.Black;
            label.Border.LeftStyle = BorderLineStyle.Solid;
            label.Border.RightColor = System.Drawing.Color.Black;
            label.Border.RightStyle = BorderLineStyle.Solid;
            label.Border.TopColor = System.Drawing.Color.Black;
            label.Border.TopStyle = BorderLineStyle.Solid;
            label.Height = 0.15f;
            label.HyperLink = null;
            // The heading starts 0.01 right of its border cell, the same inset the value label
            // uses. Unlike the value label, it keeps the full column width.
            label.Left = 1.81f + (GainAdaptationShapeWidth * i);
            label.Name = "label1";
            label.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            label.Text = "";
            label.Top = 0f;
            label.Width = GainAdaptationShapeWidth;

            // Uses the same index-to-Hz mapping as the constructor, so the heading text matches
            // the dictionary key it is stored under.
            var hz = GainAdaptationHz.ElementAt(i);
            AudiologyStringKeys key;
            // If a frequency has no string key, its heading stays empty rather than failing.
            if (GainAdaptationHzLabelStrings.TryGetValue(hz, out key))
            {
                // The text is fixed when the report is constructed. Localize does not touch these
                // headings, so a later call to it leaves them unchanged.
                label.Text = AudiologyTranslator.GetString(key);
            }

            return label;
        }

        /// <summary>
        /// Border cell behind one channel value in the detail row. Its height is reset at report
        /// start.
        /// </summary>
        private Shape CreateGainAdaptationShape(int i)
        {
            var shape = new Shape();
            shape.Border.BottomColor = System.Drawing.Color.Black;
            shape.Border.BottomStyle = BorderLineStyle.Solid;
            shape.Border.LeftColor = System.Drawing.Color.Black;
            shape.Border.LeftStyle = BorderLineStyle.Solid;
            shape.Border.RightColor = System.Drawing.Color.Black;
            shape.Border.RightStyle = BorderLineStyle.Solid;
            shape.Border.TopColor = System.Drawing.Color.Black;
            shape.Border.TopStyle = BorderLineStyle.Solid;
            shape.Height = .15f;
            shape.Width = GainAdaptationShapeWidth;
            shape.Left = GainAdaptationShapeLeftOffset + (GainAdaptationShapeWidth * i);
            // Adding the column index to the name gives each value cell its own name.
            shape.Name = "GainAdaptationShape" + i;
            shape.RoundingRadius = 9.999999f;
            shape.Top = 0f;
            return shape;
        }

        /// <summary>
        /// Value text for column i. It is 0.01 right of the cell and 0.02 narrower (0.2548 vs
        /// 0.2748), which leaves a 0.01 gap on each side inside the border.
        /// </summary>
        private Label CreateGainAdaptationLabel(int i)
        {
            var label = new Label();
            label.Border.BottomColor = System.Drawing.Color.Black;
            label.Border.BottomStyle = BorderLineStyle.Solid;
            label.Border.LeftColor = System.Drawing.Color.Black;
            label.Border.LeftStyle = BorderLineStyle.Solid;
            label.Border.RightColor = System.Drawing.Color.Black;
            label.Border.RightStyle = BorderLineStyle.Solid;
            label.Border.TopColor = System.Drawing.Color.Black;
            label.Border.TopStyle = BorderLineStyle.Solid;
            label.Height = .15f;
            label.HyperLink = null;
            label.Width = .2548f;
            label.Left = 1.81f + (GainAdaptationShapeWidth * i);
            label.Name = "GainAdaptationLabel" + i;
            label.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            label.Text = "";
            label.Top = 0f;
            return label;
        }

        /// <summary>
        /// The target parameter is not read. The method writes this instance's three bold header
        /// labels and replaces the texts InitializeComponent assigned. For the setting column this
        /// swaps the key fitting_feature_setting for common_setting.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.fitting_feature_active);
            lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.common_setting);
            lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.fitting_feature_name);
        }

        /// <summary>
        /// Column order, left to right. Index i here is also the index of the feature node's child
        /// element that holds that channel's value.
        /// </summary>
        static readonly IEnumerable<int> GainAdaptationHz = new List<int>
                                       {
                                           150,
                                           500,
                                           750,
                                           1100,
                                           1400,
                                           1700,
                                           2000,
                                           2300,
                                           2700,
                                           3000,
                                           3300,
                                           3600,
                                           3900,
                                           4200,
                                           4500,
                                           4800,
                                           5200,
                                           6300,
                                           7500,
                                           8800
                                       };

        /// <summary>
        /// Translated heading for each frequency. A frequency missing here gets a blank heading.
        /// </summary>
        static readonly Dictionary<int, AudiologyStringKeys> GainAdaptationHzLabelStrings = new Dictionary<int, AudiologyStringKeys>()
                                                                              {
                                                                                  { 150, AudiologyStringKeys.fitting_feature_150_hzUnitHertz },
                                                                                  { 500, AudiologyStringKeys.fitting_feature_500_hzUnitHertz },
                                                                                  { 750, AudiologyStringKeys.fitting_feature_750_hzUnitHertz },
                                                                                  { 1100, AudiologyStringKeys.fitting_feature_1100_hzUnitHertz },
                                                                                  { 1400, AudiologyStringKeys.fitting_feature_1400_hzUnitHertz },
                                                                                  { 1700, AudiologyStringKeys.fitting_feature_1700_hzUnitHertz },
                                                                                  { 2000, AudiologyStringKeys.fitting_feature_2000_hzUnitHertz },
                                                                                  { 2300, AudiologyStringKeys.fitting_feature_2300_hzUnitHertz },
                                                                                  { 2700, AudiologyStringKeys.fitting_feature_2700_hzUnitHertz },
                                                                                  { 3000, AudiologyStringKeys.fitting_feature_3000_hzUnitHertz },
                                                                                  { 3300, AudiologyStringKeys.fitting_feature_3300_hzUnitHertz },
                                                                                  { 3600, AudiologyStringKeys.fitting_feature_3600_hzUnitHertz },
                                                                                  { 3900, AudiologyStringKeys.fitting_feature_3900_hzUnitHertz },
                                                                                  { 4200, AudiologyStringKeys.fitting_feature_4200_hzUnitHertz },
                                                                                  { 4500, AudiologyStringKeys.fitting_feature_4500_hzUnitHertz },
                                                                                  { 4800, AudiologyStringKeys.fitting_feature_4800_hzUnitHertz },
                                                                                  { 5200, AudiologyStringKeys.fitting_feature_5200_hzUnitHertz },
                                                                                  { 6300, AudiologyStringKeys.fitting_feature_6300_hzUnitHertz },
                                                                                  { 7500, AudiologyStringKeys.fitting_feature_7500_hzUnitHertz },
                                                                                  { 8800, AudiologyStringKeys.fitting_feature_8800_hzUnitHertz },
                                                                              }; 

        /// <summary>
        /// Gives every detail control and the detail section the same row height. The goal is for
        /// the rows to fill a fixed total instead of growing with the row count.
        /// </summary>
        void Features_ReportStart(object sender, EventArgs e)
        {
            // This assumes the data source is an XMLDataSource. Any other source type makes the
            // cast throw.
            var node = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)(this.DataSource)).NodeList;
            // With zero nodes there are no rows to size, so the designer heights are kept.
            var count = node.Count;
            // The early return also keeps the integer division below from dividing by zero, which
            // would throw.
            if (count == 0)
            {
                return;
            }
            
            // Maintain a constant height for the details to fit all features on the page.
            float del = (height / count) * .01f;

            // Only the value cells are resized. The header row keeps its designer height of 0.15.
            shapeActiveValue.Height = shapeSettingValue.Height = shapeSoundClassValue.Height = del;
            
            // Labels and shapes both derive from ARControl, so gathering them into one list lets a
            // single loop size every channel cell. The heading controls are left out on purpose.
            var gainAdaptationElements = new List<ARControl>();
            gainAdaptationElements.AddRange(gainAdaptationLabels.Values);
            gainAdaptationElements.AddRange(gainAdaptationShapes.Values);
            foreach (var element in gainAdaptationElements)
            {
                element.Height = del;
            }

            // The name, setting and active labels get the same height as their border cells, so
            // every cell in a row lines up with the detail height set next.
            lblActiveValue.Height = lblSettingValue.Height = lblSoundClassValue.Height = del;

            // The section must be as tall as its controls. Example: 20 nodes give 85 / 20 = 4 in
            // integer division, so the row height is 0.04.
            detail.Height = del;
        }

        /// <summary>
        /// Fills the channel values for the current feature before its detail row prints. Past the
        /// end of the node list, the indexer returns null and the labels keep their previous text.
        /// </summary>
        void groupHeader_Format(object sender, EventArgs e)
        {
            // The cast has the same requirement as in Features_ReportStart: a source that is not
            // an XMLDataSource throws here.
            var node = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)(this.DataSource)).NodeList;
            // featureNumber counts group headers, not detail rows. This node therefore lines up
            // with the bound detail row only while each group holds exactly one node.
            XmlNode itemNode = node[featureNumber];
            if (itemNode != null)
            {
                // Each pass writes the label for the i-th frequency with the value from the i-th
                // child, so the column order and the child order must agree.
                for (int i = 0; i < GainAdaptationHz.Count(); i++)
                {
                    var hz = GainAdaptationHz.ElementAt(i);
                    gainAdaptationLabels[hz].Text = GetChannelValue(itemNode, i);
                }
            }
            // The counter advances even when no node was found, so it keeps counting every group
            // header that is formatted.
            featureNumber++;
        }

        string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // An index past the last child gives null here instead of throwing, which the check
            // below turns into the not-available text.
            XmlNode node = featureNode.ChildNodes[channelNumber];
            if (node != null)
            {
                // Invariant culture is used so that a '.' decimal separator in the log parses the
                // same under every UI culture.
                double numbervalue = Convert.ToDouble(node.InnerText, CultureInfo.InvariantCulture);
                // Midpoint values round away from zero. For example, 2.5 prints as 3 and -2.5
                // prints as -3.
                return !double.IsNaN(numbervalue)
                    ? Convert.ToInt32(Math.Round(numbervalue, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.common_notAvailable);
            }

            // A feature with fewer than twenty children shows not-available text in its remaining
            // columns. Example: with 16 children, columns 16 to 19 (5200, 6300, 7500 and 8800 Hz)
            // show it.
            return AudiologyTranslator.GetString(AudiologyStringKeys.common_notAvailable);
        }

        /// <summary>
        /// Adds nothing to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region ActiveReports Designer generated code

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Features16Channels));
            this.lblSettingValue = new DataDynamics.ActiveReports.Label();
            this.lblActiveValue = new DataDynamics.ActiveReports.Label();
            this.lblSoundClassValue = new DataDynamics.ActiveReports.Label();
            this.shapeSoundClassValue = new DataDynamics.ActiveReports.Shape();
            this.shapeActiveValue = new DataDynamics.ActiveReports.Shape();
            this.shapeSettingValue = new DataDynamics.ActiveReports.Shape();
            this.reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
            this.shapeSoundClass = new DataDynamics.ActiveReports.Shape();
            this.lblSoundClass = new DataDynamics.ActiveReports.Label();
            this.lblSetting = new DataDynamics.ActiveReports.Label();
            this.shapeSetting = new DataDynamics.ActiveReports.Shape();
            this.lblActive = new DataDynamics.ActiveReports.Label();
            this.shapeActive = new DataDynamics.ActiveReports.Shape();
            this.reportFooter1 = new DataDynamics.ActiveReports.ReportFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            foreach (var element in this.gainAdaptationLabels.Values.Concat(this.gainAdaptationHzLabels.Values)) ((System.ComponentModel.ISupportInitialize)(element)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;

            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] { this.lblSettingValue, this.lblActiveValue, this.lblSoundClassValue, this.shapeSoundClassValue, this.shapeActiveValue, this.shapeSettingValue });
            this.detail.Controls.AddRange(this.gainAdaptationLabels.Values.ToArray());
            this.detail.Controls.AddRange(this.gainAdaptationShapes.Values.ToArray());
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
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
            // reportHeader1
            // 
            this.reportHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[]
                                                     {
                                                         this.shapeSoundClass,
                                                         this.lblSoundClass,
                                                         this.lblSetting,
                                                         this.shapeSetting,
                                                         this.lblActive,
                                                         this.shapeActive
                                                     });
            this.reportHeader1.Controls.AddRange(this.gainAdaptationHzLabels.Values.ToArray());
            this.reportHeader1.Controls.AddRange(this.gainAdaptationHzShapes.Values.ToArray());
            this.reportHeader1.Height = 0.15F;
            this.reportHeader1.Name = "reportHeader1";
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
            this.lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.fitting_feature_name);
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
            this.lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.fitting_feature_setting);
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
            this.lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.fitting_feature_active);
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
            // Features20Channels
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
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-s" +
                        "ize: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: itali" +
                        "c; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Features_ReportStart);
            foreach (var element in this.gainAdaptationLabels.Values.Concat(this.gainAdaptationHzLabels.Values)) ((System.ComponentModel.ISupportInitialize)(element)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
