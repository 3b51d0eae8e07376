/*
 * Real-ear report graph built on the shared two-sided base. By the time this constructor body
 * runs, the base has created both controls, run InitializeGraphs and wrapped each control in a
 * GraphDecoratorBase. The constructor then fixes the bitmap size from screen DPI. It adds a
 * RealEarCurvesDecorator to a side only when ShouldShowRECDFor accepts that side's instrument,
 * then calls Decorate. Each graph is set to a 60-unit y range from -30 to 30, matching the 60-unit
 * grid span given to the shared vertical scrolling decorator.
 */
using System;
using System.Windows.Forms;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Main;
using Font = System.Drawing.Font;
using FontFamily = System.Drawing.FontFamily;
using System.Drawing;
using System.Globalization;
namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    internal class VerificationReportRealEarGraphDecorator : VerificationReportBaseGraphDecorator
    {

        public VerificationReportRealEarGraphDecorator(InspireFittingController controller, ReportGraphingData leftGraphingData, ReportGraphingData rightGraphingData)
            : base(controller, leftGraphingData, rightGraphingData)
        {
            // A Graphics for the null window handle gives the screen DPI: at 96 DPI the bitmap is
            // 4.5 × 96 = 432 by 2 × 96 = 192 pixels.
            using (Graphics graphicsObject = Graphics.FromHwnd(IntPtr.Zero))
            {
                BitmapSize = new Size((int)(graphicsObject.DpiX * 4.5), (int)(graphicsObject.DpiY * 2));
            }

            // Each side is checked separately; a side that fails keeps its GraphDecoratorBase but
            // gets no real-ear curves.
            if (ShouldShowRECDFor(State.LeftContext.FittingInstrument))
            {
                _LeftGraphDecoratorBase.AddDecorator(new RealEarCurvesDecorator(LeftGraphingData, Hia.Audiology.Side.Left, _LeftGraph));
            }

            if (ShouldShowRECDFor(State.RightContext.FittingInstrument))
            {
                _RightGraphDecoratorBase.AddDecorator(new RealEarCurvesDecorator(RightGraphingData, Hia.Audiology.Side.Right, _RightGraph));
            }

            // Runs after the curve decorators are added, so they take part in the first
            // decoration.
            Decorate();
        }


        /// <summary>
        /// Runs inside the base constructor, so the scrolling decorator field is still null on this
        /// call and one scrolling decorator is created for both graphs. The right graph is
        /// initialized before the left.
        /// </summary>
        protected override void InitializeGraphs()
        {
            Logger.LogDebugEntry("VerificationReportRealEarGraphDecorator - Begin Right Graph Initialization");
            InitializeGraph(Side.Right, _RightGraph);

            Logger.LogDebugEntry("VerificationReportRealEarGraphDecorator - Begin Left Graph Initialization");
            InitializeGraph(Side.Left, _LeftGraph);

            if (_VerticalGraphScrollingDecorator == null)
            {
                _VerticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(Controller, _LeftGraph, _RightGraph, false);
                // Ceiling 50, floor -50 and span 60 go with the -30 to 30 range set in
                // InitializeGraph.
                _VerticalGraphScrollingDecorator.YAxisCeiling = 50;
                _VerticalGraphScrollingDecorator.YAxisFloor = -50;
                _VerticalGraphScrollingDecorator.YGridSpan = 60;
                _VerticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;
                AddDecorator(_VerticalGraphScrollingDecorator);


            }

            Logger.LogDebugEntry("VerificationReportRealEarGraphDecorator - Begin Control Creation");
            Logger.LogDebugEntry("VerificationReportRealEarGraphDecorator - End Control Creation");
        }

        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            base.InitializeGraph(side, graphControl);

            graphControl.BackColor = System.Drawing.Color.White;
            graphControl.Title.Visible = false;

            // Thickens the zero line by 2. The cast truncates, so any grid value strictly between
            // -1 and 1 also counts as zero.
            for (int z = 0; z < graphControl.YAxis.GridLines.Count; z++)
            {
                if ((int)(graphControl.YAxis.GridLines[z].Value) == 0)
                {
                    graphControl.YAxis.GridLines[z].LineStyle.Width = graphControl.YAxis.GridLines[z].LineStyle.Width + 2;
                }
            }

            SetXAxisGridLinesForGain(graphControl.XAxis);
            // The translated label is a format string; the line break fills its placeholder.
            graphControl.YAxis.Label.Value = String.Format(CultureInfo.CurrentCulture,
                GlobalResources.UITranslator.GetString(InspireStringKeys.GraphYAxisLabel_SoundPressureLevel_SPL_OR_dBSPL), System.Environment.NewLine);

            // The x-axis label is replaced only when that side has an instrument; otherwise the
            // base label stays.
            if (State.FittingDataManager.GetInstrument(side).Instrument != null)
            {
                graphControl.XAxis.Label.Value = GlobalResources.UITranslator.GetString(InspireStringKeys.VerificationReportGraphXAxisLabel_FrequencyHz);
            }
            graphControl.YAxis.Min = -30;
            // Max is derived from Min: -30 + 60 = 30, a span equal to the scrolling decorator's
            // YGridSpan.
            graphControl.YAxis.Max = graphControl.YAxis.Min + 60;
            graphControl.AspectRatio = .603673;
        }
    }
}
