/*
 * Builds and fills a two-part graph of per-channel compression ratios for one ear side. The
 * constructor sets up the axes of the main graph and of the knee-point strip once, choosing a
 * four- or eight-column layout from the channel count of the current memory, and adds one empty
 * text label per column to the strip. Decorate and UnDecorate, guarded by the AppliedDecoration
 * flag, add and remove the drawn content. RefreshCompressionRatioGraph rebuilds one hoverable bar
 * per channel and writes each channel's threshold number into the matching strip label. The bar
 * handlers show and clear a tooltip, and data property changes trigger a fresh rebuild.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// CompressionRatioDecorator Handles CompressionRatio plotting on the Visibility Plan Compression Ratio graph.
    /// </summary>
    public class CompressionRatioDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Whether or not the decorator has performed its decoration algorithm yet.
        /// </summary>
        private bool AppliedDecoration;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressionRatioDecorator"/> class.
        /// </summary>
        /// <param name="graphingData">The graphing data.</param>
        /// <param name="side">The side.</param>
        /// <param name="graphControl">The graph control.</param>
        public CompressionRatioDecorator(
            IGraphingData graphingData,
            Side side,
            CompressionRatioGraph graphControl)
            : base(graphingData, side, graphControl)
        {
            // Transparent line style for the half-unit gridlines that carry the segment and CR
            // captions, so those gridlines show only their captions and no visible line.
            LineStyle gridLineStyle = new LineStyle();
            gridLineStyle.Color = Color.Transparent;
            // One hidden label shared by every black column divider, so those gridlines draw a
            // line with no text.
            GridLineLabel verticalGridLineLabel = new GridLineLabel();
            verticalGridLineLabel.Visible = false;

            // Two axis pairs, one for the main ratio graph and one for the knee-point strip. Each
            // pair is filled in the switch below and handed to its graph only at the end of the
            // constructor.
            XAxis mainXAxis = new XAxis();
            YAxis mainYAxis = new YAxis();
            XAxis kneePointXAxis = new XAxis();
            YAxis kneePointYAxis = new YAxis();

            // The layout depends on how many channels the current memory has: four or eight
            // columns, each one unit wide. Any other count skips the switch and leaves both graphs
            // with only the two gridlines added after it and no strip labels. The count is read
            // only here, so a later switch to a memory with a different count leaves these axes
            // unchanged.
            switch (GraphingData.Instrument.GetMemory(GraphingData.CurrentMemoryIndex).Channels.Count)
            {
                // Four-channel layout with X running 0 to 4, so the channel with index i occupies
                // the column from i to i+1.
                case 4:
                    // Black dividers at the whole-number column boundaries. The one at 4 lies on
                    // the right edge of the range.
                    mainXAxis.GridLines.Add(
                        new GridLine(1, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(2, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(4, new LineStyle(Color.Black), verticalGridLineLabel, true));

                    // Segment captions sit at the column centres. The gridline at 0.5 carries the
                    // formatted text for segment 1, the one at 1.5 for segment 2, and so on, so
                    // the number shown is the column's left edge plus one. The caption text comes
                    // from a translated format string filled with the segment number in the
                    // current culture.
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            .5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 1),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            1.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 2),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            2.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 3),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            3.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 4),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    // A linear X range of 0 to 4 matches the four one-unit columns. The axis title
                    // is hidden because the segment captions mark the columns.
                    mainXAxis.GridLines.Visible = true;
                    mainXAxis.Logarithmic = false;
                    mainXAxis.Min = 0;
                    mainXAxis.Max = 4;
                    mainXAxis.Reversed = false;
                    mainXAxis.Visible = true;
                    mainXAxis.Label.Visible = false;

                    // Y gridlines at each whole ratio from 0 to 4, labelled with one decimal in
                    // the current culture. For example, 2 becomes "2.0", or "2,0" where the comma
                    // is the decimal mark.
                    mainYAxis.GridLines.Add(
                        new GridLine(0, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 0),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(1, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 1),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(2, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 2),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(3, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 3),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(4, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 4),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));

                    // The Y range is 0 to 4, so bar heights, which are the raw compression ratios,
                    // are scaled against these five labelled levels.
                    mainYAxis.GridLines.Visible = true;
                    mainYAxis.Logarithmic = false;
                    mainYAxis.Min = 0;
                    mainYAxis.Max = 4;
                    mainYAxis.Reversed = false;
                    mainYAxis.Visible = true;
                    // The axis title is hidden; the numeric captions above and the CR caption
                    // added after the switch are the only Y text.
                    mainYAxis.Label.Visible = false;

                    // The knee-point strip repeats the main graph's column dividers on an
                    // identical 0 to 4 X range, so its cells line up under the bars.
                    kneePointXAxis.GridLines.Add(new GridLine(1, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(2, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(4, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Visible = true;
                    kneePointXAxis.Logarithmic = false;
                    kneePointXAxis.Min = 0;
                    kneePointXAxis.Max = 4;
                    kneePointXAxis.Reversed = false;
                    kneePointXAxis.Visible = true;
                    kneePointXAxis.Label.Visible = false;

                    // A single transparent gridline at height 1 carries the translated CR caption
                    // for the strip's one row.
                    kneePointYAxis.GridLines.Add(new GridLine(1, gridLineStyle,
                        new GridLineLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys._CR_), FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText), 0f,
                        new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    kneePointYAxis.GridLines.Visible = true;
                    kneePointYAxis.Logarithmic = false;
                    // A Y range of 0 to 2 puts y = 1 at mid height, where both this caption and
                    // the per-segment text labels below are placed.
                    kneePointYAxis.Min = 0;
                    kneePointYAxis.Max = 2;
                    kneePointYAxis.Reversed = false;
                    kneePointYAxis.Visible = true;
                    kneePointYAxis.Label.Visible = false;

                    // Adds one text label per column at (k + 0.5, 1), centred both ways. The text
                    // starts empty. RefreshCompressionRatioGraph later writes into the label whose
                    // list position equals the channel index, so the order of these adds fixes
                    // which column each channel's number appears in.
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(0.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(1.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(2.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(3.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    break;
                // Eight-channel layout, following the same scheme as the four-channel case with X
                // running 0 to 8.
                case 8:
                    mainXAxis.GridLines.Add(
                        new GridLine(1, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(2, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(4, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(5, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(6, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    mainXAxis.GridLines.Add(
                        new GridLine(7, new LineStyle(Color.Black), verticalGridLineLabel, true));

                    // Captions at 0.5 through 7.5 name segments 1 through 8, one at each column
                    // centre.
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            .5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 1),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            1.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 2),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            2.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 3),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            3.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 4),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            4.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 5),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            5.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 6),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            6.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 7),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    mainXAxis.GridLines.Add(
                        new GridLine(
                            7.5,
                            gridLineStyle,
                            new GridLineLabel(
                                string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentNumberXML_), 8),
                                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                                ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                                0f,
                                new Border(
                                    new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)),
                                SystemColors.ControlLightLight, false, true, true,
                                StringAlignment.Center),
                                true));
                    // The X range is widened to 0 to 8 for eight one-unit columns.
                    mainXAxis.GridLines.Visible = true;
                    mainXAxis.Logarithmic = false;
                    mainXAxis.Min = 0;
                    mainXAxis.Max = 8;
                    mainXAxis.Reversed = false;
                    mainXAxis.Visible = true;
                    mainXAxis.Label.Visible = false;

                    // The Y gridlines and captions are identical to the four-channel case: whole
                    // ratios 0 to 4, shown with one decimal.
                    mainYAxis.GridLines.Add(
                        new GridLine(0, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 0),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(1, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 1),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(2, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 2),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(3, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 3),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    mainYAxis.GridLines.Add(
                        new GridLine(4, new LineStyle(SystemColors.WindowFrame), new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 4),
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel), ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));

                    // The main Y range stays 0 to 4 whatever the channel count.
                    mainYAxis.GridLines.Visible = true;
                    mainYAxis.Logarithmic = false;
                    mainYAxis.Min = 0;
                    mainYAxis.Max = 4;
                    mainYAxis.Reversed = false;
                    mainYAxis.Visible = true;
                    mainYAxis.Label.Visible = false;

                    kneePointXAxis.GridLines.Add(new GridLine(1, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(2, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(4, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(5, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(3, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(6, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    kneePointXAxis.GridLines.Add(new GridLine(7, new LineStyle(Color.Black), verticalGridLineLabel, true));
                    // The strip's X range matches the main graph's 0 to 8, so its cells line up
                    // under the eight bars.
                    kneePointXAxis.GridLines.Visible = true;
                    kneePointXAxis.Logarithmic = false;
                    kneePointXAxis.Min = 0;
                    kneePointXAxis.Max = 8;
                    kneePointXAxis.Reversed = false;
                    kneePointXAxis.Visible = true;
                    kneePointXAxis.Label.Visible = false;

                    // The same translated CR caption at the strip's mid height as in the
                    // four-channel case.
                    kneePointYAxis.GridLines.Add(new GridLine(1, gridLineStyle,
                        new GridLineLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys._CR_), FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText), 0f,
                        new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                        StringAlignment.Center), true));
                    kneePointYAxis.GridLines.Visible = true;
                    kneePointYAxis.Logarithmic = false;
                    kneePointYAxis.Min = 0;
                    kneePointYAxis.Max = 2;
                    kneePointYAxis.Reversed = false;
                    kneePointYAxis.Visible = true;
                    kneePointYAxis.Label.Visible = false;

                    // Eight empty labels at column centres 0.5 to 7.5. Their list positions 0 to 7
                    // are the channel indexes used when the text is filled in.
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(0.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(1.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(2.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(3.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(4.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(5.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(6.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    graphControl.KneePointGraph.Labels.Add(new GraphLabel(
                        string.Empty,
                        FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                        ColorTheme.GetColor(ThemeColor.PrimaryColorDarkText),
                        0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight,
                        false, true, true,
                        new PointF(7.5f, 1), StringAlignment.Center, StringAlignment.Center,
                        AxisType.StartAxis, AxisType.StartAxis));
                    break;
            }

            // Runs for every layout, including counts the switch does not handle. It adds a second
            // gridline at ratio 1 on the main Y axis whose CR caption is drawn in
            // Color.Transparent, so its text does not show in the label colour.
            mainYAxis.GridLines.Add(
                new GridLine(1, gridLineStyle,
                new GridLineLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys._CR_), FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                Color.Transparent, 0f,
                new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                StringAlignment.Center), true));
            // The strip's Y axis likewise gets a second gridline at 1, whose "0.0" caption is
            // drawn in Color.Transparent. That height already holds the CR caption from the switch
            // when the count is four or eight.
            kneePointYAxis.GridLines.Add(
                new GridLine(1, gridLineStyle,
                new GridLineLabel(string.Format(CultureInfo.CurrentCulture, "{0:0.0}", 0),
                FontTheme.GetFont(ThemeFont.GraphLabelXAxisLabel),
                Color.Transparent, 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, DashStyle.Solid, "10,1,1,1", DashCap.Flat)), SystemColors.ControlLightLight, false, true, true,
                StringAlignment.Center), true));

            // Axes are assigned only after they are fully populated. The main graph is reached
            // through the base-class GraphControl property, and the strip through the
            // constructor's typed parameter.
            GraphControl.XAxis = mainXAxis;
            GraphControl.YAxis = mainYAxis;
            GraphControl.Title.Visible = false;

            // The knee-point strip is a separate graph owned by the CompressionRatioGraph, so it
            // takes its own axis pair and title setting.
            graphControl.KneePointGraph.XAxis = kneePointXAxis;
            graphControl.KneePointGraph.YAxis = kneePointYAxis;
            graphControl.KneePointGraph.Title.Visible = false;
        }

        #region Decorator Methods

        /// <summary>
        /// If the graph is not decorated, this will run the decorations. Note that this only decorates the graph once!
        /// </summary>
        protected override void Decorate()
        {
            // The guard makes repeated calls do nothing until UnDecorate clears the flag, so bars
            // and hover handlers are not built twice.
            if (AppliedDecoration)
            {
                return;
            }

            // Builds the bars and label text. If the current memory is not visible, this returns
            // without drawing anything, yet the flag below is still set.
            RefreshCompressionRatioGraph();

            // The base decoration runs only on the first call after construction or after an
            // UnDecorate.
            AppliedDecoration = true;
            base.Decorate();
        }

        /// <summary>
        /// If the graph currently has the decorations applied, this reverts the graph and removes the decorations that were applied.
        /// </summary>
        protected override void UnDecorate()
        {
            // Nothing is removed unless Decorate ran first, which keeps Decorate and UnDecorate
            // paired.
            if (!AppliedDecoration)
            {
                return;
            }

            // Clears any tooltip left over from a hover that had not yet received MouseLeave.
            CompressionRatioGraph graph = (CompressionRatioGraph)GraphControl;
            graph.ToolTip.SetToolTip(graph, null);
            // Handlers are detached from each bar before the list is cleared, so the discarded
            // regions no longer point at this decorator's methods.
            foreach (InteractiveRegion region in GraphControl.Regions)
            {
                region.MouseEnter -= new MouseEventHandler(Region_MouseEnter);
                region.MouseLeave -= new MouseEventHandler(Region_MouseLeave);
            }
            GraphControl.Regions.Clear();

            // Clearing the flag lets the next Decorate rebuild everything.
            AppliedDecoration = false;
            base.UnDecorate();
        }

        #endregion

        /// <summary>
        /// Updates the control with Compression ratio graphing data from the instrument.
        /// </summary>
        private void RefreshCompressionRatioGraph()
        {
            // Stops when the current memory index is not among the instrument's visible memories.
            // The existing bars and strip text are then left as they were.
            if (!GraphingData.Instrument.Memories.ContainsVisibleMemoryIndex(GraphingData.CurrentMemoryIndex))
            {
                return;
            }

            // Same teardown as UnDecorate: clear the tooltip, detach handlers and drop the
            // regions. A rebuild after a data change therefore replaces the old bars rather than
            // adding to them.
            CompressionRatioGraph graph = (CompressionRatioGraph)GraphControl;
            graph.ToolTip.SetToolTip(graph, null);
            foreach (InteractiveRegion region in GraphControl.Regions)
            {
                region.MouseEnter -= Region_MouseEnter;
                region.MouseLeave -= Region_MouseLeave;
            }
            GraphControl.Regions.Clear();

            // Builds one bar for each channel of the current memory, fresh on every call.
            foreach (IChannel channel in GraphingData.Instrument.GetMemory(GraphingData.CurrentMemoryIndex).Channels)
            {
                InteractiveRegion region = new InteractiveRegion();
                // Semi-transparent fill with alpha 128: red for the right side, blue for any other
                // side value.
                region.RegionStyle.Color = Side == Side.Right ? Color.FromArgb(128, 255, 0, 0) : Color.FromArgb(128, 0, 0, 255);
                // The four corners trace a bar. A channel with index i and ratio r gives (i,0),
                // (i,r), (i+1,r), (i+1,0). For i = 2 and r = 1.8, the bar spans x 2 to 3 with
                // height 1.8, in the column captioned segment 3.
                region.Points.Add(new PointF(channel.ChannelIndex, 0));
                region.Points.Add(new PointF(channel.ChannelIndex, (float)channel.CompressionRatio));
                region.Points.Add(new PointF(channel.ChannelIndex + 1, (float)channel.CompressionRatio));
                region.Points.Add(new PointF(channel.ChannelIndex + 1, 0));

                // Hover handlers are attached here and removed at the start of the next refresh or
                // in UnDecorate.
                region.MouseEnter += Region_MouseEnter;
                region.MouseLeave += Region_MouseLeave;

                GraphControl.Regions.Add(region);

                // The label at list position ChannelIndex receives the channel's threshold number,
                // formatted in the current culture. This relies on the strip label list built in
                // the constructor having an entry for every channel index.
                graph.KneePointGraph.Labels[channel.ChannelIndex].Value =
                    string.Format(
                    CultureInfo.CurrentCulture,
                    "{0}",
                    channel.CompressionThresholdPerformanceNumber);
            }
        }

        /// <summary>
        /// Handles the MouseEnter event of the Region control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void Region_MouseEnter(object sender, MouseEventArgs e)
        {
            // sender is the bar whose handler fired. Its third corner is (i+1, r), so the
            // translated tooltip format receives the one-based segment number and the compression
            // ratio as a float. For the bar with i = 2 and r = 1.8, the arguments are 3 and 1.8.
            CompressionRatioGraph graph = (CompressionRatioGraph)GraphControl;
            var region = (InteractiveRegion)sender;
            graph.ToolTip.SetToolTip(graph,
                string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys._SegmentToolTipXML_),
                    region.Points[2].X,
                    region.Points[2].Y));
        }

        /// <summary>
        /// Handles the MouseLeave event of the Region control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void Region_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the tooltip on the graph control itself, the same target that MouseEnter set.
            CompressionRatioGraph graph = (CompressionRatioGraph)GraphControl;
            graph.ToolTip.SetToolTip(graph, null);
        }

        #region IGraphingData Delegates

        /// <summary>
        /// Handles the PropertyChanged event of the IGraphingData.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first. After that, only the two property names below lead to a
            // rebuild; every other name is ignored here.
            base.GraphingData_PropertyChanged(sender, e);

            // Both cases rebuild bars and strip text even while AppliedDecoration is false.
            // Neither changes the axes or the number of strip labels.
            switch (e.PropertyName)
            {
                case "ModelCurves":
                    RefreshCompressionRatioGraph();
                    break;

                // Switching memory rebuilds the bars from the newly current memory's channels. The
                // column count stays as chosen in the constructor.
                case "CurrentMemoryIndex":
                    RefreshCompressionRatioGraph();
                    break;
            }
        }

        #endregion
    }
}
