/*
 * Builds two offscreen audiogram graphs, one per ear, and turns each into a bitmap for a
 * verification report. The constructor stores each side's ReportGraphingData, creates a
 * GraphControl per side, and sets up the axes. The frequency axis is logarithmic from 100 to 10000
 * and the level axis is reversed from -10 to 130. It then wraps each control in an
 * AudiogramGraphDecorator and calls Decorate, which passes that side's Audiogram to its decorator.
 * GetBitmap restyles the legend, sizes the control to a fixed size in inches at the control's DPI
 * and draws it into a new bitmap. Dispose undecorates first and disposes the two controls last.
 */
using System;
using System.Text;

using UserTranslator = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.AudiogramView;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Graphing.GraphControl;
using Side = Zenrovio.Hia.Audiology.Side;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using System.Drawing.Printing;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using Margins = Zenrovio.Graphing.GraphControl.Margins;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    internal class VerificationReportAudiogramGraphDecorator : FittingDecoratorBase
    {
        /// <summary>
        /// Both controls are created in the constructor, owned by this instance and disposed in
        /// Dispose.
        /// </summary>
        private readonly GraphControl _LeftGraphControl;
        private readonly GraphControl _RightGraphControl;
        private readonly AudiogramGraphDecorator _LeftAudiogramGraphDecorator;
        private readonly AudiogramGraphDecorator _RightAudiogramGraphDecorator;
        /// <summary>
        /// Bitmap size in inches, multiplied by the DPI in GetBitmap: at 96 DPI this gives 3 × 96 =
        /// 288 by 1.86 × 96 = 178.56, truncated to 178 pixels.
        /// </summary>
        private const float WIDTH = 3;
        private const float HEIGHT = 1.86f;

        /// <summary>
        /// Decorate reads Audiogram from these without a null check, so both must be non-null when
        /// it runs, which already happens inside the constructor.
        /// </summary>
        private ReportGraphingData _leftGraphingData;
        private ReportGraphingData _rightGraphingData;

        public VerificationReportAudiogramGraphDecorator(InspireFittingController controller, ReportGraphingData leftGraphingData, ReportGraphingData rightGraphingData) : base(controller)
        {
            _leftGraphingData = leftGraphingData;
            _rightGraphingData = rightGraphingData;

            _LeftGraphControl = new GraphControl();
            _RightGraphControl = new GraphControl();

            // Axes, grid lines and title are set up here, before the audiogram decorators are
            // attached to the controls.
            InitializeGraph(_LeftGraphControl);
            InitializeGraph(_RightGraphControl);

            _RightAudiogramGraphDecorator = new AudiogramGraphDecorator(_RightGraphControl, Side.Right);
            _LeftAudiogramGraphDecorator = new AudiogramGraphDecorator(_LeftGraphControl, Side.Left);

            // Called last so both decorators exist and both sides' audiograms are applied as soon
            // as construction finishes.
            Decorate();
        }
        protected ReportGraphingData LeftGraphingData
        {
            get { return _leftGraphingData; }
        }

        protected ReportGraphingData RightGraphingData
        {
            get { return _rightGraphingData; }
        }

        /// <summary>
        /// Any side value other than Left yields the right-side data.
        /// </summary>
        protected ReportGraphingData GetReportGraphingDataForSide(Side side)
        {
            return side == Side.Left ? LeftGraphingData : RightGraphingData;
        }

        /// <summary>
        /// The base decoration runs first, then the left and right audiograms, each taken fresh
        /// from the stored graphing data.
        /// </summary>
        public override void Decorate()
        {
            base.Decorate();

            if (_LeftAudiogramGraphDecorator != null)
            {
                _LeftAudiogramGraphDecorator.Decorate(LeftGraphingData.Audiogram);
            }

            if (_RightAudiogramGraphDecorator != null)
            {
                _RightAudiogramGraphDecorator.Decorate(RightGraphingData.Audiogram);
            }
        }
        public override void UnDecorate()
        {
            base.UnDecorate();

            if (_LeftAudiogramGraphDecorator != null)
            {
                _LeftAudiogramGraphDecorator.UnDecorate();
            }

            if (_RightAudiogramGraphDecorator != null)
            {
                _RightAudiogramGraphDecorator.UnDecorate();
            }
        }
        /// <summary>
        /// Decorators are detached while the graph controls are still alive; the controls are
        /// disposed only after the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            UnDecorate();

            base.Dispose();

            if (_LeftGraphControl != null)
            {
                _LeftGraphControl.Dispose();
            }

            if (_RightGraphControl != null)
            {
                _RightGraphControl.Dispose();
            }
        }

        /// <summary>
        /// Returns a new image that the caller owns and must dispose; an invalid side throws in
        /// GetGraphControl rather than returning null, so the null branch only covers a missing
        /// control.
        /// </summary>
        public System.Drawing.Image GetBitmap(Side side)
        {
            GraphControl graph = GetGraphControl(side);

            if (graph == null)
            {
                return null;
            }

            UpdateLegend(graph);

            // This Graphics is used only to read the control's DPI and is disposed right after the
            // size is computed.
            Graphics g = graph.CreateGraphics();
            Size size = new Size
            (
                (int)(g.DpiX * WIDTH),
                (int)(g.DpiY * HEIGHT)
            );

            g.Dispose();

            System.Drawing.Image image = new Bitmap
            (
                size.Width,
                size.Height
            );

            // The control is resized to the bitmap size before drawing so that its Bounds, used as
            // the target rectangle, covers the whole new bitmap.
            graph.Size = size;

            graph.DrawToBitmap(image as Bitmap, graph.Bounds);

            return image;

        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed outside DEBUG
        /// builds. It writes a timestamped PNG to the temp folder, where hh is a 12-hour clock and
        /// %f adds tenths of a second.
        /// </summary>
        [Conditional("DEBUG")]
        private static void SaveImageForDebugging(string name, System.Drawing.Image image)
        {
            string imageFileName = String.Format(CultureInfo.InvariantCulture,
                                        "image.{0}.{1}.png", name,
                                        DateTime.Now.ToString("yyyy-MM-dd.hh-mm-ss-%f", CultureInfo.InvariantCulture));

            // A copy of the image is saved and disposed right away; the caller's image is left
            // untouched.
            using (var bitmap = new Bitmap(image))
            {
                bitmap.Save(Path.Combine(Path.GetTempPath(), imageFileName));
            }
        }

        /// <summary>
        /// Styles the legend for the small report image: a 6-point font in the current family,
        /// tight margins, and a visible, centered position at the bottom. Each call allocates a new
        /// Font.
        /// </summary>
        private void UpdateLegend(GraphControl graph)
        {
            graph.Legend.Font = new Font(graph.Legend.Font.FontFamily, 6);
            graph.Legend.Margins = new Margins(2, 2, 2, 2);
            graph.Legend.GraphicWidth = 10;
            graph.Legend.MaxTextWidth = 75;
            graph.Legend.HorizontalPadding = 2;
            graph.Legend.VerticalPadding = 4;
            graph.Legend.Position = LegendPosition.Bottom;
            graph.Legend.Alignment = LegendAlignment.Center;
            graph.Legend.Visible = true;
        }

        public System.Drawing.Image GetBitmapLegend(Side side)
        {
            return null;
        }

        private void UpdateLegendFont(GraphControl graph)
        {
            graph.Legend.Font = new Font(graph.Legend.Font.FontFamily, 6);
            graph.Legend.HorizontalPadding = 2;
            graph.Legend.Margins = new Margins(2, 2, 2, 2);
        }


        /// <summary>
        /// Any Side value other than Right or Left throws.
        /// </summary>
        private GraphControl GetGraphControl(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightGraphControl;
                case Side.Left:
                    return _LeftGraphControl;
                default:
                    throw new Exception("invalid side");
            }
        }

        /// <summary>
        /// Builds a static, non-interactive audiogram layout. The title is filled from the
        /// translated resources but hidden at the end of this method.
        /// </summary>
        private void InitializeGraph(GraphControl graphControl)
        {
            Title title = new Title()
            {
                Value = GlobalResources.UITranslator.GetString(InspireStringKeys.GraphTitle_Audiogram),
                Font = GlobalResources.FontTheme.GetFont(GlobalResources.ThemeFont.Graphs_Audiogram_Title),
                AntiAliased = true,
                Color = GlobalResources.ColorTheme.GetColor(GlobalResources.ThemeColor.Graphs_Label_Text),
                Margin = 5
            };
            graphControl.Title = title;

            // set this here so we don't have to hardcode them in the InitializeAxisGridLines method
            graphControl.GridLineLabelMargins = new Margins(3, 0, 3, 4);
            graphControl.AxisLabelMargins = new Margins(-5, 0, 0, 0);
            graphControl.GraphLegendMargins = new Margins(5, 5, 5, 5);

            #region x-axis
            // The frequency axis is logarithmic from 100 to 10000, so octave grid lines are spaced
            // evenly.
            XAxis xAxis = new XAxis()
            {
                Min = 100,
                Max = 10000,
                Logarithmic = true,
            };

            // Three parallel arrays, where index i describes one grid line. The in-between
            // frequencies 750, 1500, 3000 and 6000 get an empty label and a light gray line. 10000
            // also has an empty label but stays black.
            int[] xFreqs = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 10000 };
            string[] xLabels = new[] { "125", "250", "500", "", "1K", "", "2K", "", "4K", "", "8K", "" };
            Color[] xColors = new[] { Color.Black, Color.Black, Color.Black, Color.LightGray, Color.Black, Color.LightGray, Color.Black, Color.LightGray, Color.Black, Color.LightGray, Color.Black, Color.Black };

            // The count 12 must not exceed any of the three array lengths, or
            // InitializeAxisGridLines throws IndexOutOfRangeException.
            InitializeAxisGridLines(xAxis, 12, xFreqs, xLabels, xColors);

            AxisLabel xAxisLabel = new AxisLabel()
            {
                Value = GlobalResources.UITranslator.GetString(InspireStringKeys.GraphXAxisLabel_Audio_FrequencyHz),
                Font = GlobalResources.FontTheme.GetFont(GlobalResources.ThemeFont.Graphs_GridLine_Label), // smallest
                Color = GlobalResources.ColorTheme.GetColor(GlobalResources.ThemeColor.Graphs_Label_Text),
                AntiAliased = true
            };
            xAxis.Label = xAxisLabel;

            graphControl.XAxis = xAxis;
            #endregion

            #region y-axis
            // Reversed flips the usual direction of the level axis, which spans -10 to 130.
            YAxis yAxis = new YAxis()
            {
                Min = -10,
                Max = 130,
                Reversed = true,
            };

            // Fifteen lines in 10-unit steps with every other one labelled (-10, 10, 30 … 130);
            // all use the same color.
            int[] yLevels = new[] { -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130 };
            string[] yLabels = new[] { "-10", "", "10", "", "30", "", "50", "", "70", "", "90", "", "110", "", "130" };
            Color[] yColors = new[] { Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black, Color.Black };

            InitializeAxisGridLines(yAxis, 15, yLevels, yLabels, yColors);

            AxisLabel yAxisLabel = new AxisLabel()
            {
                Value = GlobalResources.UITranslator.GetString(InspireStringKeys.GraphYAxisLabel_BoneConduction_LevelDbHL),
                Font = GlobalResources.FontTheme.GetFont(GlobalResources.ThemeFont.Graphs_GridLine_Label), // smallest
                Color = GlobalResources.ColorTheme.GetColor(GlobalResources.ThemeColor.Graphs_Label_Text),
                AntiAliased = true
            };
            yAxis.Label = yAxisLabel;

            graphControl.YAxis = yAxis;
            #endregion

            // The control fills its parent and keeps its aspect ratio; GetBitmap later sets an
            // explicit size before drawing.
            graphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            graphControl.LockAspectRatio = true;
            graphControl.BackColor = Color.White;
            graphControl.Title.Visible = false;


        }

        /// <summary>
        /// Reads entries 0 to numberOfGridLines - 1 from all three arrays, so each array needs at
        /// least that many entries. Each grid line gets its own LineStyle and label, and only
        /// y-axis labels are aligned Near.
        /// </summary>
        private void InitializeAxisGridLines(Axis axis, int numberOfGridLines, int[] gridLineValues, string[] gridLineLabels, Color[] gridLineColors)
        {
            for (int i = 0; i < numberOfGridLines; i++)
            {
                LineStyle lineStyle = new LineStyle()
                {
                    Color = gridLineColors[i]
                };

                GridLineLabel gridLineLabel = new GridLineLabel()
                {
                    Value = gridLineLabels[i],
                    Font = GlobalResources.FontTheme.GetFont(GlobalResources.ThemeFont.Graphs_GridLine_Label),
                    Color = GlobalResources.ColorTheme.GetColor(GlobalResources.ThemeColor.Graphs_Label_Text),
                    AntiAliased = true,
                };

                if (axis is YAxis)
                {
                    gridLineLabel.Alignment = System.Drawing.StringAlignment.Near;
                }

                GridLine gridLine = new GridLine()
                {
                    Value = gridLineValues[i],
                    LineStyle = lineStyle,
                    Label = gridLineLabel
                };
                axis.GridLines.Add(gridLine);
            }
        }
    }
}
