/*
 * Builds a table section of a data-log report: three fixed columns bound to XML attributes,
 * followed by 24 band columns whose header and value controls are generated in code. The
 * constructor creates a label and a backing shape for each band, for both the header and the value
 * cells, and keys them by frequency. InitializeComponent then places these controls in the
 * sections and wires two handlers. At report start, a fixed height budget is split across the data
 * source's nodes to size the rows. Each group-header format fills the band value labels from the
 * child elements of the next node, using featureNumber as a running index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using DataDynamics.ActiveReports.DataSources;
using DataLogColors = Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Report section that prints one row per node of its XMLDataSource, with a fixed column block
    /// for each of the 24 frequency bands listed in GainAdaptationHz.
    /// </summary>
    public class Features24Channels : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Integer height budget that ReportStart divides by the node count; after scaling by 0.01
        /// it amounts to 0.85 split across all rows.
        /// </summary>
        private const int height = 85;
        /// <summary>
        /// Index of the node that the next groupHeader_Format call reads; it starts at 0 and
        /// advances once per call.
        /// </summary>
        private int featureNumber = 0;
        /// <summary>
        /// Serves as both the width of a band slot and the step between slots, so adjacent slots
        /// touch; 24 slots span 24 * 0.229 = 5.496.
        /// </summary>
        private const float GainAdaptationShapeWidth = 0.229F;
        /// <summary>
        /// Band slots start where the active column ends (1.34 + 0.46 = 1.8), so the last slot ends
        /// at 1.8 + 5.496 = 7.296, inside the 7.3 PrintWidth.
        /// </summary>
        private const float GainAdaptationShapeLeftOffset = 1.8F;
        /// <summary>
        /// Holds 24 entries; a frequency's position here is both its column slot and the index of
        /// the child node read for it in groupHeader_Format.
        /// </summary>
        private static readonly IEnumerable<int> GainAdaptationHz = new List<int>
        {
            150,
            500,
            800,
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
            5600,
            6300,
            6900,
            7500,
            8100,
            8800,
            9400
        };

        /// <summary>
        /// Maps each frequency in GainAdaptationHz to the translation key for its column heading.
        /// </summary>
        private static readonly Dictionary<int, InspireStringEnums.AudiologyStringKeys> GainAdaptationHzLabelStrings = new Dictionary<int, InspireStringEnums.AudiologyStringKeys>
        {
            { 150, InspireStringEnums.AudiologyStringKeys.PRICE_150 },
            { 500, InspireStringEnums.AudiologyStringKeys.PRICE_500 },
            { 800, InspireStringEnums.AudiologyStringKeys.PRICE_800 },
            { 1100, InspireStringEnums.AudiologyStringKeys.PRICE_1100 },
            { 1400, InspireStringEnums.AudiologyStringKeys.PRICE_1400 },
            { 1700, InspireStringEnums.AudiologyStringKeys.PRICE_1700 },
            { 2000, InspireStringEnums.AudiologyStringKeys.PRICE_2000 },
            { 2300, InspireStringEnums.AudiologyStringKeys.PRICE_2300 },
            { 2700, InspireStringEnums.AudiologyStringKeys.PRICE_2700 },
            { 3000, InspireStringEnums.AudiologyStringKeys.PRICE_3000 },
            { 3300, InspireStringEnums.AudiologyStringKeys.PRICE_3300 },
            { 3600, InspireStringEnums.AudiologyStringKeys.PRICE_3600 },
            { 3900, InspireStringEnums.AudiologyStringKeys.PRICE_3900 },
            { 4200, InspireStringEnums.AudiologyStringKeys.PRICE_4200 },
            { 4500, InspireStringEnums.AudiologyStringKeys.PRICE_4500 },
            { 4800, InspireStringEnums.AudiologyStringKeys.PRICE_4800 },
            { 5200, InspireStringEnums.AudiologyStringKeys.PRICE_5200 },
            { 5600, InspireStringEnums.AudiologyStringKeys.PRICE_5600 },
            { 6300, InspireStringEnums.AudiologyStringKeys.PRICE_6300 },
            { 6900, InspireStringEnums.AudiologyStringKeys.PRICE_6900 },
            { 7500, InspireStringEnums.AudiologyStringKeys.PRICE_7500 },
            { 8100, InspireStringEnums.AudiologyStringKeys.PRICE_8100 },
            { 8800, InspireStringEnums.AudiologyStringKeys.PRICE_8800 },
            { 9400, InspireStringEnums.AudiologyStringKeys.PRICE_9400 }
        };
        /// <summary>
        /// Value labels in the detail section, keyed by frequency; their text is rewritten by each
        /// groupHeader_Format call.
        /// </summary>
        private readonly Dictionary<int, Label> gainAdaptationLabels = new Dictionary<int, Label>();
        /// <summary>
        /// Backing shapes for the value labels; ReportStart resizes them along with the labels.
        /// </summary>
        private readonly Dictionary<int, Shape> gainAdaptationShapes = new Dictionary<int, Shape>();
        /// <summary>
        /// Header labels in reportHeader1, whose text is fixed when they are created.
        /// </summary>
        private readonly Dictionary<int, Label> gainAdaptationHzLabels = new Dictionary<int, Label>();
        /// <summary>
        /// Backing shapes for the header labels; these keep the 0.15 height.
        /// </summary>
        private readonly Dictionary<int, Shape> gainAdaptationHzShapes = new Dictionary<int, Shape>();

        public Features24Channels()
        {
            // The position i sets each band's horizontal slot, so the order of GainAdaptationHz is
            // the left-to-right column order. A duplicate frequency would make Dictionary.Add
            // throw ArgumentException.
            for (int i = 0; i < GainAdaptationHz.Count<int>(); ++i)
            {
                // All four controls for a band are built from the same i, so a band's header and
                // value cells line up vertically.
                int Hz = GainAdaptationHz.ElementAt(i);
                this.gainAdaptationLabels.Add(Hz, this.CreateGainAdaptationLabel(i));
                this.gainAdaptationShapes.Add(Hz, this.CreateGainAdaptationShape(i));
                this.gainAdaptationHzLabels.Add(Hz, this.CreateGainAdaptationHzLabel(i));
                this.gainAdaptationHzShapes.Add(Hz, this.CreateGainAdaptationHzShape(i));
            }
            // The band controls must exist before this call, because InitializeComponent adds them
            // to the detail and header sections.
            this.InitializeComponent();
            // This runs after InitializeComponent, so its header texts replace the ones set there.
            // lblSetting ends up with SETTING_185 rather than SETTING_HEADER_186.
            this.Localize(this);
            // The section colours are set after InitializeComponent so they override any colours
            // set there.
            this.reportHeader1.BackColor = DataLogColors.DecorationColors.TableColor;
            this.detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        /// Builds the header backing shape for slot i with the same geometry as
        /// CreateGainAdaptationShape, so header and value cells share their edges.
        /// </summary>
        private Shape CreateGainAdaptationHzShape(int i)
        {
            var shape = new Shape();
            shape.Border.BottomColor = System.Drawing.Color.Black;
            shape.Border.BottomStyle = BorderLineStyle.None;
            shape.Border.LeftColor = System.Drawing.Color.Black;
            shape.Border.LeftStyle = BorderLineStyle.None;
            shape.Border.RightColor = System.Drawing.Color.Black;
            shape.Border.RightStyle = BorderLineStyle.None;
            shape.Border.TopColor = System.Drawing.Color.Black;
            shape.Border.TopStyle = BorderLineStyle.None;
            // Matches the 0.15 height of reportHeader1; ReportStart does not change it.
            shape.Height = 0.15F;
            // Slots are laid out side by side at fixed steps. For example, i = 2 gives 1.8 + 0.229
            // * 2 = 2.258.
            shape.Left = GainAdaptationShapeLeftOffset + (GainAdaptationShapeWidth * i);
            shape.Name = "shape1";
            shape.RoundingRadius = 9.999999F;
            shape.Top = 0F;
            shape.Width = GainAdaptationShapeWidth;
            return shape;
        }

        /// <summary>
        /// Builds the bold header label for slot i; its text comes from the translation key for the
        /// frequency at position i.
        /// </summary>
        private Label CreateGainAdaptationHzLabel(int i)
        {
            var label = new Label();
            label.Border.BottomColor = System.Drawing.Color.Black;
            label.Border.BottomStyle = BorderLineStyle.None;
            label.Border.LeftColor = System.Drawing.Color.Black;
            label.Border.LeftStyle = BorderLineStyle.None;
            label.Border.RightColor = System.Drawing.Color.Black;
            label.Border.RightStyle = BorderLineStyle.None;
            label.Border.TopColor = System.Drawing.Color.Black;
            label.Border.TopStyle = BorderLineStyle.None;
            label.Height = 0.15F;
            label.HyperLink = null;
            // The label keeps the full slot width and starts 0.01 right of its shape. For i = 0 it
            // spans 1.81 to 2.039, while the shape spans 1.8 to 2.029.
            label.Left = 1.81F + (GainAdaptationShapeWidth * i);
            label.Name = "label1";
            label.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            label.Text = "";
            label.Top = 0F;
            label.Width = GainAdaptationShapeWidth;
            int frequency = Features24Channels.GainAdaptationHz.ElementAt(i);
            // A frequency with no entry in GainAdaptationHzLabelStrings keeps an empty header
            // text.
            if (GainAdaptationHzLabelStrings.TryGetValue(frequency,
                out InspireStringEnums.AudiologyStringKeys audiologyStringKey))
            {
                // The text is translated once, at construction; Localize later refreshes only the
                // three fixed headers, not these band headers.
                label.Text = AudiologyTranslator.GetString(audiologyStringKey);
            }

            return label;
        }

        /// <summary>
        /// Builds the value-cell backing shape for slot i; the name includes i, so each of the 24
        /// names differs.
        /// </summary>
        private Shape CreateGainAdaptationShape(int i)
        {
            var shape = new Shape();
            shape.Border.BottomColor = System.Drawing.Color.Black;
            shape.Border.BottomStyle = BorderLineStyle.None;
            shape.Border.LeftColor = System.Drawing.Color.Black;
            shape.Border.LeftStyle = BorderLineStyle.None;
            shape.Border.RightColor = System.Drawing.Color.Black;
            shape.Border.RightStyle = BorderLineStyle.None;
            shape.Border.TopColor = System.Drawing.Color.Black;
            shape.Border.TopStyle = BorderLineStyle.None;
            // This is only a starting height; ReportStart replaces it when the data source has
            // nodes.
            shape.Height = 0.15F;
            shape.Width = GainAdaptationShapeWidth;
            shape.Left = GainAdaptationShapeLeftOffset + (GainAdaptationShapeWidth * i);
            shape.Name = "GainAdaptationShape" + i;
            shape.RoundingRadius = 9.999999F;
            shape.Top = 0F;
            return shape;
        }

        /// <summary>
        /// Builds the centred value label for slot i; it starts empty and is filled by
        /// groupHeader_Format.
        /// </summary>
        private Label CreateGainAdaptationLabel(int i)
        {
            var label = new Label();
            label.Border.BottomColor = System.Drawing.Color.Black;
            label.Border.BottomStyle = BorderLineStyle.None;
            label.Border.LeftColor = System.Drawing.Color.Black;
            label.Border.LeftStyle = BorderLineStyle.None;
            label.Border.RightColor = System.Drawing.Color.Black;
            label.Border.RightStyle = BorderLineStyle.None;
            label.Border.TopColor = System.Drawing.Color.Black;
            label.Border.TopStyle = BorderLineStyle.None;
            label.Height = 0.15F;
            label.HyperLink = null;
            label.Width = 0.209F;
            // The label is offset 0.01 to the right and is 0.02 narrower than its shape, which
            // leaves an inset inside the cell.
            label.Left = 1.81F + (GainAdaptationShapeWidth * i);
            label.Name = "GainAdaptationLabel" + i;
            label.Style = "ddo-char-set: 1; text-align: center; font-weight: normal; font-size: 6.5pt; ";
            label.Text = "";
            label.Top = 0F;
            return label;
        }

        /// <summary>
        /// Ignores target and sets the three fixed header labels on this instance from their
        /// translation keys.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            this.lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.GAIN_ADAPT_147);
            this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SETTING_185);
            this.lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SOUND_CLASS_150);
        }

        /// <summary>
        /// Wired to ReportStart in InitializeComponent, so it runs once before any section is
        /// formatted.
        /// </summary>
        private void Features_ReportStart(object sender, System.EventArgs e)
        {
            // The cast throws InvalidCastException if DataSource is not an XMLDataSource. The node
            // count must be known here so every row can be sized before any section formats.
            var xmlDS = (XMLDataSource)this.DataSource;
            XmlNodeList nodeList = xmlDS.NodeList;
            int nodeCount = nodeList.Count;
            // With no nodes there are no rows to size, so the default heights are kept.
            if (nodeCount == 0)
            {
                return;
            }
            // Integer division runs before scaling, so the row height moves in steps of 0.01. For
            // example, 4 nodes gives 85 / 4 = 21, which becomes 0.21. Above 85 nodes the quotient
            // is 0.
            float channelHeight = (height / nodeCount) * .01F;

            // Collecting labels and shapes in one list lets a single loop give them all the same
            // height.
            var bandValueControls = new List<ARControl>();
            // Only the band value controls are resized. Header labels and shapes keep their height
            // of 0.15.
            bandValueControls.AddRange(this.gainAdaptationLabels.Values);
            bandValueControls.AddRange(this.gainAdaptationShapes.Values);
            foreach (ARControl control in bandValueControls)
            {
                control.Height = channelHeight;
            }

            // A chained assignment gives the detail section and all its fixed-column controls the
            // same computed height.
            this.shapeSettingValue.Height =
            this.shapeSoundClassValue.Height =
            this.shapeActiveValue.Height =
            this.lblActiveValue.Height =
            this.lblSettingValue.Height =
            this.lblSoundClassValue.Height =
            this.detail.Height = channelHeight;
        }

        private void groupHeader_Format(object sender, System.EventArgs e)
        {
            // If DataSource is not an XMLDataSource this gives null and the next line throws,
            // though ReportStart's cast would already have failed.
            var dataSource = this.DataSource as XMLDataSource;
            // featureNumber grows by one each time this handler runs, so the header for the n-th
            // group reads the n-th node. It is instance state and is never reset.
            var feature = dataSource.NodeList[this.featureNumber];
            // The XmlNodeList indexer returns null once featureNumber passes the last node, and
            // the band labels then keep their previous texts.
            if (feature != null)
            {
                for (int j = 0; j < Features24Channels.GainAdaptationHz.Count(); ++j)
                {
                    // The value is a frequency, used as the dictionary key, while j selects the
                    // child node.
                    int channelNumber = Features24Channels.GainAdaptationHz.ElementAt(j);
                    // The dictionary is keyed by frequency, but the value comes from the j-th
                    // child node, so child order in the XML must match the order of
                    // GainAdaptationHz.
                    gainAdaptationLabels[channelNumber].Text = GetChannelValue(feature, j);
                }
            }
            // This runs even when no node was found, so the index keeps counting every format of
            // the group header.
            ++this.featureNumber;
        }

        /// <summary>
        /// Turns the child element at position channelNumber, a position rather than a frequency,
        /// into a whole-number string, or the lowercase "not available" text. For example, "12.49"
        /// gives "12" and "-3.5" gives "-4".
        /// </summary>
        private string GetChannelValue(XmlNode featureNode, int channelNumber)
        {
            // The XmlNodeList indexer returns null for an index past the end, so a node with fewer
            // than 24 children shows the "not available" text in the missing bands.
            XmlNode xmlNode = featureNode.ChildNodes[channelNumber];
            if (xmlNode != null)
            {
                // Invariant culture makes '.' the decimal separator on every machine. Empty or
                // non-numeric text throws FormatException instead of giving the fallback.
                double value = Convert.ToDouble(xmlNode.InnerText, CultureInfo.InvariantCulture);
                // The text "NaN" parses to NaN under invariant culture and is shown as the
                // fallback rather than a number.
                if (!Double.IsNaN(value))
                {
                    // Halves round away from zero, so 2.5 becomes 3 and -2.5 becomes -3. A value
                    // outside the Int32 range makes Convert.ToInt32 throw OverflowException.
                    return Convert.ToInt32(Math.Round(value, MidpointRounding.AwayFromZero))
                        .ToString(CultureInfo.InvariantCulture);
                }
            }
            // Reached when the child node is missing or its value is NaN.
            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.NA_LOWERCASE_487);
        }

        /// <summary>
        /// Adds nothing to the base disposal and only forwards the flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the fixed controls and brackets their setup between BeginInit and EndInit. It
        /// adds the band controls from the four dictionaries to the detail and header sections, and
        /// adds sections in print order: report header, group header, detail, group footer, report
        /// footer. The fixed columns span 0 to 0.9, 0.9 to 1.35 and 1.34 to 1.8.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources =
                new System.Resources.ResourceManager(typeof(Features16Channels));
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
            this.reportFooter1 = new ReportFooter();
            this.groupHeader = new GroupHeader();
            this.groupFooter1 = new GroupFooter();
            foreach (Label label in this.gainAdaptationLabels.Values.Concat(this.gainAdaptationHzLabels.Values))
            {
                ((System.ComponentModel.ISupportInitialize)(label)).BeginInit();
            }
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
            this.detail.Controls.AddRange(new ARControl[] {
            this.lblSettingValue,
            this.lblActiveValue,
            this.lblSoundClassValue,
            this.shapeSoundClassValue,
            this.shapeActiveValue,
            this.shapeSettingValue});
            this.detail.Controls.AddRange(this.gainAdaptationLabels.Values.ToArray());
            this.detail.Controls.AddRange(this.gainAdaptationShapes.Values.ToArray());
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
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
            this.lblSettingValue.Left = .95F;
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
            // reportHeader1
            // 
            this.reportHeader1.Controls.AddRange(new ARControl[] {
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
            this.shapeSoundClass.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.RightStyle = BorderLineStyle.None;
            this.shapeSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSoundClass.Border.TopStyle = BorderLineStyle.None;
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
            this.lblSoundClass.Border.BottomStyle = BorderLineStyle.None;
            this.lblSoundClass.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.LeftStyle = BorderLineStyle.None;
            this.lblSoundClass.Border.RightColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.RightStyle = BorderLineStyle.None;
            this.lblSoundClass.Border.TopColor = System.Drawing.Color.Black;
            this.lblSoundClass.Border.TopStyle = BorderLineStyle.None;
            this.lblSoundClass.Height = 0.13F;
            this.lblSoundClass.HyperLink = null;
            this.lblSoundClass.Left = 0.05F;
            this.lblSoundClass.Name = "lblSoundClass";
            this.lblSoundClass.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSoundClass.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SOUND_CLASS_150);
            this.lblSoundClass.Top = 0.01F;
            this.lblSoundClass.Width = 0.85F;
            // 
            // lblSetting
            // 
            this.lblSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSetting.Border.BottomStyle = BorderLineStyle.None;
            this.lblSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSetting.Border.LeftStyle = BorderLineStyle.None;
            this.lblSetting.Border.RightColor = System.Drawing.Color.Black;
            this.lblSetting.Border.RightStyle = BorderLineStyle.None;
            this.lblSetting.Border.TopColor = System.Drawing.Color.Black;
            this.lblSetting.Border.TopStyle = BorderLineStyle.None;
            this.lblSetting.Height = 0.13F;
            this.lblSetting.HyperLink = null;
            this.lblSetting.Left = 0.92F;
            this.lblSetting.Name = "lblSetting";
            this.lblSetting.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SETTING_HEADER_186);
            this.lblSetting.Top = 0.01F;
            this.lblSetting.Width = 0.43F;
            // 
            // shapeSetting
            // 
            this.shapeSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSetting.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.RightStyle = BorderLineStyle.None;
            this.shapeSetting.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.TopStyle = BorderLineStyle.None;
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
            this.lblActive.Border.BottomStyle = BorderLineStyle.None;
            this.lblActive.Border.LeftColor = System.Drawing.Color.Black;
            this.lblActive.Border.LeftStyle = BorderLineStyle.None;
            this.lblActive.Border.RightColor = System.Drawing.Color.Black;
            this.lblActive.Border.RightStyle = BorderLineStyle.None;
            this.lblActive.Border.TopColor = System.Drawing.Color.Black;
            this.lblActive.Border.TopStyle = BorderLineStyle.None;
            this.lblActive.Height = 0.13F;
            this.lblActive.HyperLink = null;
            this.lblActive.Left = 1.37F;
            this.lblActive.Name = "lblActive";
            this.lblActive.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
            this.lblActive.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.GAIN_ADAPT_147);
            this.lblActive.Top = 0.01F;
            this.lblActive.Width = 0.4F;
            // 
            // shapeActive
            // 
            this.shapeActive.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeActive.Border.BottomStyle = BorderLineStyle.None;
            this.shapeActive.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeActive.Border.LeftStyle = BorderLineStyle.None;
            this.shapeActive.Border.RightColor = System.Drawing.Color.Black;
            this.shapeActive.Border.RightStyle = BorderLineStyle.None;
            this.shapeActive.Border.TopColor = System.Drawing.Color.Black;
            this.shapeActive.Border.TopStyle = BorderLineStyle.None;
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
            this.groupHeader.Format += this.groupHeader_Format;
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // Features24Channels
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
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; " +
                        "font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; " +
                        "font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.Features_ReportStart);
            foreach (Label label in this.gainAdaptationLabels.Values.Concat(this.gainAdaptationHzLabels.Values))
            {
                ((System.ComponentModel.ISupportInitialize)(label)).EndInit();
            }
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActiveValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClassValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSoundClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        /// <summary>
        /// Created in InitializeComponent; the section fields are added to Sections there in print
        /// order.
        /// </summary>
        private DataDynamics.ActiveReports.ReportHeader reportHeader1;
        private DataDynamics.ActiveReports.ReportFooter reportFooter1;
        /// <summary>
        /// The three header labels get their texts twice, first in InitializeComponent and again in
        /// Localize.
        /// </summary>
        private Label lblSoundClass;
        private GroupHeader groupHeader;
        private GroupFooter groupFooter1;
        private Label lblSoundClassValue;
        private Shape shapeSoundClass;
        private Label lblSetting;
        private Shape shapeSetting;
        private Label lblActive;
        private Shape shapeActive;
        /// <summary>
        /// These value shapes and their labels get the computed row height in ReportStart, together
        /// with the detail section.
        /// </summary>
        private Shape shapeSoundClassValue;
        private Shape shapeActiveValue;
        private Shape shapeSettingValue;
        private Label lblSettingValue;
        private Label lblActiveValue;
    }
}
