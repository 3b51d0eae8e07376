/*
 * Builds printable bitmaps of each ear's verification graph and of a matching legend. It adds a
 * view-only real-time capture decorator to each valid side on top of the base fitting-report
 * decoration. The constructor registers those decorators, sets the Y-axis label, and then calls
 * Decorate, which turns on real-time view reporting for both sides. GetBitmap shows only the
 * standard and captured curves and renders the live graph. GetLegendBitmap passes the same two
 * curve lists to a nested owner-drawn LegendPanel, which paints a titled section for each list.
 * The standard-curve helpers return null when the matching display-manager flag is off, and some
 * of them rewrite a curve's LegendText as they collect it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Controls;
using Zenrovio.Inspire.Main.RealTimeCapture;
using PointF = System.Drawing.PointF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Adds the capture layer and print rendering to the base report decorator; the per-side
    /// graphs, decorator chains and graphing data come from the base class.
    /// </summary>
    class VerificationReportSoundViewGraphDecorator : FittingReportGraphDecorator
    {
        /// <summary>
        /// Stays null when the left side fails IsValidSide; GetViewOnlyRealTimeCaptureDecorator
        /// then returns null, and GetCapturedCurves returns null for that side.
        /// </summary>
        readonly ViewOnlyRealTimeCaptureDecorator _LeftViewOnlyRealTimeCaptureDecorator;
        readonly ViewOnlyRealTimeCaptureDecorator _RightViewOnlyRealTimeCaptureDecorator;

        public VerificationReportSoundViewGraphDecorator(InspireFittingController controller, VerificationReportGraphingData leftGraphingData, VerificationReportGraphingData rightGraphingData)
            : base(controller, leftGraphingData, rightGraphingData)
        {
            //  Add ViewOnlyRealTimeCaptureDecorator for each side.
            if (IsValidSide(Hia.Audiology.Side.Left))
            {
                // The decorator is built over the left graphing data and graph, and it is added to
                // the chain before the Decorate call at the end of the constructor.
                _LeftViewOnlyRealTimeCaptureDecorator = new ViewOnlyRealTimeCaptureDecorator(LeftGraphingData, Hia.Audiology.Side.Left, _LeftGraph);
                _LeftGraphDecoratorBase.AddDecorator(_LeftViewOnlyRealTimeCaptureDecorator);

                // When the left data uses advanced measured real-ear, the axis gets the advanced
                // real-ear string; otherwise it gets the standard real-ear Y-axis label.
                _LeftGraph.YAxis.Label.Value = LeftGraphingData.IsUsingAdvancedMeasuredRealEar ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendPrintAdvancedRealEar) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealEarGraphYAxisLabel);
            }

            if (IsValidSide(Hia.Audiology.Side.Right))
            {
                // Mirrors the left branch for the right side, so each valid side gets its own
                // capture decorator bound to its own graph.
                _RightViewOnlyRealTimeCaptureDecorator = new ViewOnlyRealTimeCaptureDecorator(RightGraphingData, Hia.Audiology.Side.Right, _RightGraph);
                _RightGraphDecoratorBase.AddDecorator(_RightViewOnlyRealTimeCaptureDecorator);

                _RightGraph.YAxis.Label.Value = RightGraphingData.IsUsingAdvancedMeasuredRealEar ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendPrintAdvancedRealEar) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealEarGraphYAxisLabel);
            }

            // Runs last so that both capture decorators are already registered; the call
            // dispatches to this class's override, which sets the reporting flag on both mediators
            // before the base decoration.
            Decorate();
        }

        /// <summary>
        /// Returns null for an invalid side. Otherwise it renders the live graph control itself,
        /// and the curve visibility and size changes made here stay on that graph after the call.
        /// </summary>
        public Image GetBitmap(Hia.Audiology.Side side)
        {
            if (!IsValidSide(side))
                return null;

            GraphControl graph = GetGraph(side);
            IList<Curve> standardCurves = GetStandardCurvesForLegendOnly(side);
            IList<Curve> capturedCurves = GetCapturedCurves(side);

            // A curve ends up visible when it appears in either list, and every other curve on the
            // graph is hidden, so only these curves reach the image.
            foreach (Curve curve in graph.Curves)
            {
                //  Only standard curves and captured curves should be printed.
                curve.Visible = false;
                if (standardCurves.Contains(curve))
                    curve.Visible = true;
                if (capturedCurves.Contains(curve))
                    curve.Visible = true;
            }


            using (Graphics graphics = graph.CreateGraphics())
            {
                // Converts 4.5 inches to pixels at the screen DPI; at 96 DPI this gives 96 × 4.5 =
                // 432, so the image is 432 × 432 pixels (the int cast truncates any fraction).
                Size size = new Size((int)(graphics.DpiX * 4.5f), (int)(graphics.DpiY * 4.5f));
                Bitmap image = new Bitmap(size.Width, size.Height);
                graph.Size = size;
                // The graph is resized first so that graph.Bounds matches the bitmap; the new
                // Bitmap is handed to the caller without being disposed here.
                graph.DrawToBitmap(image, graph.Bounds);
                return image;
            }
        }

        /// <summary>
        /// Checks only for a null graph, not IsValidSide. The legend area is 3 inches square at
        /// screen DPI, for example 288 × 288 pixels at 96 DPI.
        /// </summary>
        public override Image GetLegendBitmap(Hia.Audiology.Side side)
        {
            GraphControl graph = GetGraph(side);
            if (graph == null)
                return null;

            Size size;

            using (Graphics graphics = graph.CreateGraphics())
                size = new Size((int)(graphics.DpiX * 3.0f), (int)(graphics.DpiY * 3.0f));

            // The panel is never shown on screen; DrawToBitmap makes it paint, which runs OnPaint
            // and then DrawLegend.
            LegendPanel legendPanel = new LegendPanel();
            legendPanel.Size = size;
            // Calling this also rewrites the LegendText of the collected standard curves on the
            // live graph.
            legendPanel.StandardCurves = GetStandardCurvesForLegendOnly(side);
            // The CapturedCurves setter enumerates this list to drop duplicates, so it needs a
            // non-null list.
            legendPanel.CapturedCurves = GetCapturedCurves(side);
            // Set last, and it must be set before drawing, because the legend drawing reads font
            // smoothing, padding and graphic width from GraphControl.Legend.
            legendPanel.GraphControl = graph;

            Bitmap image = new Bitmap(legendPanel.Width, legendPanel.Height);
            legendPanel.DrawToBitmap(image, legendPanel.Bounds);
            return image;
        }


        public override void Decorate()
        {
            // Sets the flag on both sides' mediators whatever IsValidSide says, then lets the base
            // class decorate.
            LeftGraphingData.RealTimePresentationMediator.IsRealTimeViewReporting = true;
            RightGraphingData.RealTimePresentationMediator.IsRealTimeViewReporting = true;
            
            base.Decorate();
        }

        public override void UnDecorate()
        {
            // Reverses Decorate: clears both reporting flags, then undecorates the base.
            LeftGraphingData.RealTimePresentationMediator.IsRealTimeViewReporting = false;
            RightGraphingData.RealTimePresentationMediator.IsRealTimeViewReporting = false;
            
            base.UnDecorate();
        }


        /// <summary>
        /// Each of these curve getters returns null when its display-manager flag is off, and
        /// otherwise returns the curve held by the matching base decorator for that side.
        /// </summary>
        private Curve GetAudiometricThresholdCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowAudiometricThreasholdCurves)
                return null;

            return GetThresholdDecorator(side).AudiogramCurve;
        }

        /// <summary>
        /// The soft, average and loud helpers come in pairs that share one flag: the adjustment
        /// curve comes from the response-curve decorator and the target curve comes from the
        /// target-curve decorator.
        /// </summary>
        public Curve GetSoftTargetAdjustmentCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowSoftTargetsAndResponseCurves)
                return null;

            return GetResponseCurveDecorator(side).SoftAdjustmentCurve;
        }

        private Curve GetSoftTargetCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowSoftTargetsAndResponseCurves)
                return null;

            return GetTargetCurveDecorator(side).SoftTargetCurve;
        }

        public Curve GetAverageTargetAdjustmentCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowAverageTargetsAndResponseCurves)
                return null;

            return GetResponseCurveDecorator(side).BandAdjustmentCurve;
        }

        private Curve GetAverageTargetCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowAverageTargetsAndResponseCurves)
                return null;

            return GetTargetCurveDecorator(side).AverageTargetCurve;
        }

        public Curve GetLoudTargetAdjustmentCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowLoudTargetsAndResponseCurves)
                return null;

            return GetResponseCurveDecorator(side).LoudAdjustmentCurve;
        }

        private Curve GetLoudTargetCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowLoudTargetsAndResponseCurves)
                return null;

            return GetTargetCurveDecorator(side).LoudTargetCurve;
        }

        /// <summary>
        /// Gated by ShowMaxOutputCurves; the curve comes from the response-curve decorator.
        /// </summary>
        public Curve GetMaxOutputCurve(Hia.Audiology.Side side)
        {
            if (!GetReportGraphingDataForSide(side).RealTimePresentationMediator.RealTimeDisplayManager.ShowMaxOutputCurves)
                return null;

            return GetResponseCurveDecorator(side).MaxOutputCurve;
        }

        /// <summary>
        /// Unlike the other getters, this one has no display flag and always asks the target-curve
        /// decorator.
        /// </summary>
        private Curve GetMaxPredictedUCLCurve(Hia.Audiology.Side side)
        {
            return GetTargetCurveDecorator(side).MaxTargetCurve;
        }

        private Curve GetMeasuredUCLCurve(Hia.Audiology.Side side)
        {
            // Finds the curve by comparing LegendText with the translated measured-UCL string and
            // returns the first match, or null if none matches.
            foreach (Curve curve in GetGraph(side).Curves)
            {
                if (String.Equals(curve.LegendText, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendMeasuredUcl)))
                    return curve;
            }
            return null;
        }

        private Curve GetDirectionalActiveCurve(Hia.Audiology.Side side)
        {
            // Searches only when GetDirectionalActive reports true for the side; otherwise it
            // returns null without scanning.
            if (GetDirectionalActive(side))
            {
                foreach (Curve curve in GetGraph(side).Curves)
                {
                    if (String.Equals(curve.LegendText, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalMicrophoneActiveCurveSummary)))
                        return curve;
                }
            }
            return null;
        }

        /// <summary>
        /// The order of this list sets the row order in the legend. Each curve found here gets its
        /// LegendText replaced with the legend wording, and that change persists on the graph.
        /// </summary>
        private IList<Curve> GetStandardCurvesForLegendOnly(Hia.Audiology.Side side)
        {
            List<Curve> curves = new List<Curve>();

            Curve curve = GetAudiometricThresholdCurve(side);
            if (curve != null)
            {
                curve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendAudiometricThresholdCurves);
                curves.Add(curve);
            }

            curve = GetSoftTargetAdjustmentCurve(side);
            if (curve != null)
            {
                curve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendSoftTargetAdjCurve);
                curves.Add(curve);
            }

            curve = GetAverageTargetAdjustmentCurve(side);
            if (curve != null)
            {
                curve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendAverageTargetAdjCurve);
                curves.Add(curve);
            }

            curve = GetLoudTargetAdjustmentCurve(side);
            if (curve != null)
            {
                curve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendLoudTargetAdjCurve);
                curves.Add(curve);
            }

            curve = GetMaxOutputCurve(side);
            if (curve != null)
            {
                curve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LegendMaximumOutputCurve);
                curves.Add(curve);
            }

            // if there are Measured UCL Value points, use them.  otherwise, try to use Max Predicted UCL Curve.
            curve = GetMeasuredUCLCurve(side);
            // Measured UCL wins when it has at least one symbol. For example, a measured curve
            // with zero symbols falls through to the predicted maximum UCL, which is kept only if
            // it has symbols. The legend itself still draws only curves with more than one symbol.
            if (curve != null && curve.Symbols.Count > 0)
            {
                curves.Add(curve);
            }
            else
            {
                curve = GetMaxPredictedUCLCurve(side);
                if (curve != null && curve.Symbols.Count > 0)
                {
                    curves.Add(curve);
                }
            }

            // Added with its existing text, because it was found by matching that text.
            curve = GetDirectionalActiveCurve(side);
            if (curve != null)
            {
                curves.Add(curve);
            }

            return curves;
        }

        /// <summary>
        /// Flattens the curves of every capture graphics entry into one list, keeping their order.
        /// It returns null when the side has no capture decorator.
        /// </summary>
        public IList<Curve> GetCapturedCurves(Hia.Audiology.Side side)
        {
            ViewOnlyRealTimeCaptureDecorator viewOnlyRealTimeCaptureDecorator = GetViewOnlyRealTimeCaptureDecorator(side);
            if (viewOnlyRealTimeCaptureDecorator == null)
                return null;

            List<Curve> curves = new List<Curve>();
            foreach (RealTimeCaptureGraphics realTimeCaptureGraphics in viewOnlyRealTimeCaptureDecorator.RealTimeCaptureGraphicsList)
            {
                foreach (Curve curve in realTimeCaptureGraphics.Curves)
                {
                    curves.Add(curve);
                }
            }

            return curves;
        }

        private ViewOnlyRealTimeCaptureDecorator GetViewOnlyRealTimeCaptureDecorator(Hia.Audiology.Side side)
        {
            // Any Side value other than Left or Right falls through to null.
            switch (side)
            {
                case Hia.Audiology.Side.Right:
                    return _RightViewOnlyRealTimeCaptureDecorator;
                case Hia.Audiology.Side.Left:
                    return _LeftViewOnlyRealTimeCaptureDecorator;
            }

            return null;
        }


        /// <summary>
        /// Owner-drawn panel that paints the standard-curve section and the captured-curve section
        /// of the legend, one row per curve, stacked downward.
        /// </summary>
        class LegendPanel : Panel
        {
            GraphControl graphControl;
            IList<Curve> standardCurves;
            IList<Curve> capturedCurves;
            /// <summary>
            /// Text brush shared by the titles and row text; the panel's Dispose releases it.
            /// </summary>
            Brush brush = new SolidBrush(SystemColors.ControlText);

            /// <summary>
            /// Per-row drawer: it takes y by ref and advances it, so successive rows stack below
            /// each other.
            /// </summary>
            private delegate void DrawLegendDelegate(Graphics g, Curve curve, float x, ref float y, SizeF size);

            public LegendPanel()
                : base()
            {
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                this.BackColor = System.Drawing.Color.White;
            }

            public GraphControl GraphControl
            {
                get { return graphControl; }
                // Only this setter invalidates; the two curve-list setters do not trigger a
                // repaint.
                set { graphControl = value; Invalidate(); }
            }

            public IList<Curve> StandardCurves
            {
                get { return standardCurves; }
                set { standardCurves = value; }
            }

            public IList<Curve> CapturedCurves
            {
                get { return capturedCurves; }
                set
                {
                    // Keeps the first curve for each key and preserves input order, so one capture
                    // shared by several instruments appears once.
                    Dictionary<string, Curve> curveDictionary = new Dictionary<string, Curve>();
                    List<Curve> capturedCurves = new List<Curve>();

                    foreach (Curve curve in value)
                    { //remove duplicate curve (e.g. 1 single primitive used in multiple instruments.)
                        // The key is LegendText followed by the R, G and B digits; for example,
                        // "Speech" in color (255, 0, 0) gives "Speech25500". Alpha is ignored, and
                        // a null LegendText concatenates as empty.
                        string key = curve.LegendText + colorToRgbString(curve.CurveStyle.Color);
                        if (!curveDictionary.ContainsKey(key))
                        {
                            curveDictionary[key] = curve;
                            capturedCurves.Add(curve);
                        }
                    }

                    this.capturedCurves = capturedCurves;
                }
            }

            static string colorToRgbString(Color color)
            {
                return color.R.ToString(CultureInfo.InvariantCulture) + color.G.ToString(CultureInfo.InvariantCulture) + color.B.ToString(CultureInfo.InvariantCulture);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                DrawLegend(e.Graphics);
            }


            #region Drawing Legends

            private void DrawLegend(Graphics g)
            {
                //  Note:  x will remain constant. y will change per legend item.
                float x = (float)Bounds.Left + 5;
                float y = (float)Bounds.Top + 5;

                if (StandardCurves != null && StandardCurves.Count > 0)
                {
                    DrawStandardCurvesLegend(g, x, ref y);
                    // Adds a 5-pixel gap between the sections only when the standard section was
                    // drawn.
                    y += 5f;
                }

                if (CapturedCurves != null && CapturedCurves.Count > 0)
                {
                    DrawCapturedCurvesLegend(g, x, ref y);
                }
            }

            private void DrawStandardCurvesLegend(Graphics g, float x, ref float y)
            {
                DrawLegendTitle(g, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VerificationReportGraphLegendTitle), x, ref y);
                DrawCurvesLegend(g, StandardCurves, x, ref y, new DrawLegendDelegate(DrawLegendForStandardCurve));
            }

            private void DrawCapturedCurvesLegend(Graphics g, float x, ref float y)
            {
                DrawLegendTitle(g, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeCaptureGraphLegendTitle), x, ref y);
                DrawCurvesLegend(g, CapturedCurves, x, ref y, new DrawLegendDelegate(DrawLegendForCapturedCurve));
            }

            private void DrawLegendTitle(Graphics g, string title, float x, ref float y)
            {
                // Text smoothing follows the graph legend's AntiAliased setting, and the hint is
                // assigned only when it differs.
                TextRenderingHint hint = GraphControl.Legend.AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixel;
                if (g.TextRenderingHint != hint)
                    g.TextRenderingHint = hint;

                SizeF legendTextSize = g.MeasureString(title, this.Font);
                // The title box runs from x to the panel's right edge and is one text line tall.
                RectangleF textBounds = new RectangleF(x, y, this.Width - x, legendTextSize.Height);
                g.DrawString(title, this.Font, brush, textBounds);

                // Moves y past the title plus the graph legend's vertical padding, ready for the
                // first row.
                y += legendTextSize.Height + GraphControl.Legend.VerticalPadding;
            }

            /// <summary>
            /// equivalent to Graph.Legend.DrawCurvesLegend() but without Curve.CurveStyle.VisibilityRule
            /// </summary>
            private void DrawCurvesLegend(Graphics g, IList<Curve> curves, float x, ref float y, DrawLegendDelegate drawLegend)
            {
                // Every row uses the widest and tallest text among the drawable curves, so rows
                // have a uniform height. SizeF.Empty means no curve qualified, and then nothing is
                // drawn.
                SizeF legendContainerSize = CalculateMaxSize(g, curves);
                if (legendContainerSize == SizeF.Empty) return;

                foreach (Curve curve in curves)
                {
                    // Uses the same filter as CalculateMaxSize: a visible curve with more than one
                    // symbol. A single-point curve is skipped even when it is visible.
                    if (curve.Visible && curve.Symbols.Count > 1) // this loop will count the MinSizeForCurveVisibility with curve.Visible, because some curves maybe created curve with 1-point, and hideIfOnlyOnePoint is true 
                    {
                        drawLegend(g, curve, x, ref y, legendContainerSize);
                    }
                }
            }

            private SizeF CalculateMaxSize(Graphics g, IList<Curve> curves)
            {
                SizeF maxSize = SizeF.Empty;

                if (curves != null)
                {
                    foreach (Curve curve in curves)
                    {
                        // A curve that fails this filter does not affect the row size.
                        if (curve.Visible && curve.Symbols.Count > 1)
                        {
                            SizeF size = g.MeasureString(curve.LegendText, this.Font);

                            if (size.Width > maxSize.Width)
                                maxSize.Width = size.Width;

                            if (size.Height > maxSize.Height)
                                maxSize.Height = size.Height;
                        }
                    }
                }

                return maxSize;
            }

            private void DrawLegendForStandardCurve(Graphics g, Curve curve, float x, ref float y, SizeF size)
            {
                // Line
                curve.CurveStyle.Draw(g, new PointF[2] { new PointF(x, y + (size.Height / 2)), new PointF(x + GraphControl.Legend.GraphicWidth, y + (size.Height / 2)) });

                // Symbol
                if (curve.Symbols.Visible)
                {
                    // Draws only the first visible symbol, centered on the sample line, so each
                    // row shows a single marker.
                    foreach (Symbol symbol in curve.Symbols)
                    {
                        if (symbol.Visible)
                        {
                            symbol.SymbolStyle.Draw(g, new PointF(x + (GraphControl.Legend.GraphicWidth / 2), y + (size.Height / 2)));
                            break;
                        }
                    }
                }

                // Legend Text
                DrawLegendText(g, curve.LegendText, x + GraphControl.Legend.GraphicWidth + GraphControl.Legend.HorizontalPadding, ref y, size);
            }

            private void DrawLegendForCapturedCurve(Graphics g, Curve curve, float x, ref float y, SizeF size)
            {
                //draw rectangle
                RectangleF rectangle = new RectangleF(x, y, size.Height, size.Height);
                // This local brush hides the panel's text brush and is disposed after the fill.
                using (Brush brush = new SolidBrush (curve.CurveStyle.Color)) {
                    g.FillRectangle(brush, rectangle);
                }
                DrawLegendText(g, curve.LegendText, x + size.Height + GraphControl.Legend.HorizontalPadding, ref y, size);
            }

            private void DrawLegendText(Graphics g, string legendText, float x, ref float y, SizeF size)
            {
                TextRenderingHint hint = GraphControl.Legend.AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixel;
                if (g.TextRenderingHint != hint)
                    g.TextRenderingHint = hint;

                // The text box starts after the sample graphic and padding and ends at the panel's
                // right edge.
                RectangleF rect = new RectangleF(x, y, this.Width - x, size.Height);

                g.DrawString(legendText, this.Font, brush, rect);

                // Advances y by the common row height plus padding, which is how rows stack
                // downward.
                y += size.Height + GraphControl.Legend.VerticalPadding;
            }

            #endregion Drawing Legends

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Disposing the panel also disposes the assigned GraphControl, which in
                    // GetLegendBitmap is the decorator's own graph.
                    if (graphControl != null)
                        graphControl.Dispose();

                    if (brush != null)
                        brush.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
