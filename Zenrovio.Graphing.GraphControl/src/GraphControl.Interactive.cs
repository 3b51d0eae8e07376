// The members of the graph control that Zenrovio.Inspire.Main sets and reads beyond Zenrovio.Inspire.TechnicalToolbox's (axis scaling and change events, regions,
// placed labels, legend, painting suspension, mouse interaction).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Graphing.GraphControl
{
    public partial class LineStyle
    {
        public LineStyle(Color color, float width, DashStyle dashStyle, string dashPattern, DashCap dashCap)
            : this(color, width, dashStyle, dashPattern, dashCap, false)
        {
        }

        public LineStyle(Color color)
            : this()
        {
            Color = color;
        }

        public LineStyle(Color color, float width, DashStyle dashStyle, string dashPattern)
            : this(color, width, dashStyle, dashPattern, DashCap.Flat)
        {
        }

        public DashStyle DashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }

        public DashCap DashCap
        {
            get { return _dashCap; }
            set { _dashCap = value; }
        }

        /// <summary>Comma-separated dash and gap lengths; setting it uses the pattern.</summary>
        public string DashPattern
        {
            get { return _dashPattern; }
            set { _dashPattern = value; _useDashPattern = !string.IsNullOrEmpty(value); }
        }
    }

    public partial class Curves
    {
        /// <summary>A collection of curves that belongs to no graph (nothing is repainted when it changes).</summary>
        public Curves()
            : this(() => { })
        {
        }
    }

    public partial class CurveStyle
    {
        public CurveStyle()
        {
        }

        public CurveStyle(Color color, float width, DashStyle dashStyle, string dashPattern, DashCap dashCap, bool antiAliased,
            CurveType curveType, float segmentInset)
            : base(color, width, dashStyle, dashPattern, dashCap, !string.IsNullOrEmpty(dashPattern))
        {
            AntiAliased = antiAliased;
            CurveType = curveType;
            SegmentInset = segmentInset;
        }

        public float SegmentInset { get; set; }

        /// <summary>
        /// Strokes the pixel points in this style (straight segments).
        /// </summary>
        public void Draw(Graphics g, System.Drawing.PointF[] points)
        {
            if (points == null || points.Length < 2 || CurveType == CurveType.NoCurve)
            {
                return;
            }
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = AntiAliased ? SmoothingMode.AntiAlias : SmoothingMode.Default;
            using (Pen pen = CreatePen())
            {
                g.DrawLines(pen, points);
            }
            g.SmoothingMode = mode;
        }
    }

    public partial class Symbol : IComparable<Symbol>, IComparable
    {
        public Symbol()
        {
        }

        public Symbol(float x, float y, bool curveBreak, SymbolStyle symbolStyle, bool visible)
        {
            X = x;
            Y = y;
            CurveBreak = curveBreak;
            SymbolStyle = symbolStyle;
            Visible = visible;
        }

        /// <summary>Symbols sort by X (frequency order).</summary>
        public int CompareTo(Symbol other)
        {
            return other == null ? 1 : X.CompareTo(other.X);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as Symbol);
        }

        public SymbolStyle SymbolStyle { get; set; } = new SymbolStyle();
        public string LegendText { get; set; }
        public object Tag { get; set; }
        /// <summary>When true, the curve's line is not drawn from the previous symbol to this one.</summary>
        public bool CurveBreak { get; set; }
    }

    public partial class Curve
    {
        public AxisType XAxis { get; set; } = AxisType.BottomAxis;
        public AxisType YAxis { get; set; } = AxisType.LeftAxis;
    }

    public partial class Curves
    {
        public event SymbolsDragStartEventHandler SymbolsDragStart;
        public event DragTrackingEventHandler SymbolsDragTracking;
        public event EventHandler SymbolsDragEnd;

        internal void OnSymbolsDragStart(Symbol symbol, Point start) { SymbolsDragStart?.Invoke(this, new SymbolsDragStartEventArgs(symbol, start)); }
        internal void OnSymbolsDragTracking(DragTrackingEventArgs e) { SymbolsDragTracking?.Invoke(this, e); }
        internal void OnSymbolsDragEnd() { SymbolsDragEnd?.Invoke(this, EventArgs.Empty); }

        /// <summary>
        /// Selects the given interactive curve or symbol alone.
        /// </summary>
        public void SelectCurveOrSymbol(object curveOrSymbol)
        {
            foreach (InteractiveCurve curve in this.OfType<InteractiveCurve>())
            {
                curve.Selected = ReferenceEquals(curve, curveOrSymbol);
                foreach (InteractiveSymbol symbol in curve.Symbols.OfType<InteractiveSymbol>())
                {
                    symbol.Selected = ReferenceEquals(symbol, curveOrSymbol);
                }
            }
        }
    }

    public partial class GridLine
    {
        public GridLine(double value, LineStyle lineStyle, GridLineLabel label, bool visible, int hitTestPadding, bool interactive)
            : this(value, lineStyle, label, visible)
        {
        }
    }

    public partial class Axis
    {
        private double _min;
        private double _max = 100;

        /// <summary>
        /// The value of the visible grid line nearest to a pixel of <paramref name="graphRectangle"/>; the value at the
        /// pixel when the axis has no grid line.
        /// </summary>
        public float SnapToGridLine(Rectangle graphRectangle, int pixel)
        {
            double value = ScaleValue(graphRectangle, pixel, ScaleDirection.FromPixels);
            GridLine nearest = GridLines?.Where(l => l != null && l.Visible)
                .OrderBy(l => Math.Abs(ScaleValue(graphRectangle, l.Value, ScaleDirection.InputOutput) - pixel)).FirstOrDefault();
            return (float)(nearest == null ? value : nearest.Value);
        }

        public event EventHandler Changed;
        public event EventHandler MinChanged;
        public event EventHandler MaxChanged;

        internal void SetMin(double value)
        {
            if (_min == value) { return; }
            _min = value;
            MinChanged?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void SetMax(double value)
        {
            if (_max == value) { return; }
            _max = value;
            MaxChanged?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Converts between a value of the axis and a pixel of <paramref name="graphRectangle"/>: InputOutput (and the
        /// "to working units" directions) place a value, the others read the value at a pixel. The x axis runs left to
        /// right, the y axis bottom to top.
        /// </summary>
        public double ScaleValue(Rectangle graphRectangle, double value, ScaleDirection direction)
        {
            bool horizontal = !(this is YAxis);
            float start = horizontal ? graphRectangle.Left : graphRectangle.Bottom;
            float length = horizontal ? graphRectangle.Width : -graphRectangle.Height;
            if (direction == ScaleDirection.InputOutput || direction == ScaleDirection.FromDataToWorkingUnits
                || direction == ScaleDirection.FromWorkingUnitsToDataWorkingUnits)
            {
                double fraction = ToFraction(value);
                return double.IsNaN(fraction) ? double.NaN : start + fraction * length;
            }
            return length == 0 ? double.NaN : FromFraction((value - start) / length);
        }

        internal double FromFraction(double fraction)
        {
            if (Reversed)
            {
                fraction = 1 - fraction;
            }
            if (Logarithmic && Min > 0 && Max > 0)
            {
                return Math.Pow(10, Math.Log10(Min) + fraction * (Math.Log10(Max) - Math.Log10(Min)));
            }
            return Min + fraction * (Max - Min);
        }
    }

    public partial class AxisLabel
    {
        public float Angle { get; set; }
    }

    public partial class Title
    {
        public Title()
        {
        }

        public Title(string value, Font font, Color color, float angle, Border border, Color backColor,
            bool backgroundVisible, bool antiAliased, bool visible, TitlePosition position, int margin, StringAlignment alignment)
            : base(value, font, color, angle, border, backColor, backgroundVisible, antiAliased, visible, alignment)
        {
            Position = position;
            Margin = margin;
        }

        public TitlePosition Position { get; set; }
        public int Margin { get; set; }
    }

    public partial class GraphControl
    {
        private int _paintSuspended;
        private Rectangle _graphRectangle;

        public GraphLabels Labels { get; } = new GraphLabels();
        public Regions Regions { get; } = new Regions();
        public Legend Legend { get; set; } = new Legend();
        public Margins GraphLegendMargins { get; set; } = new Margins();
        /// <summary>Space kept around the title, in pixels.</summary>
        public Margins TitleMargins { get; set; } = new Margins();
        public Margins AxisLabelMargins { get; set; } = new Margins();
        public Margins GridLineLabelMargins { get; set; } = new Margins();
        public Color GraphBackColor { get; set; } = Color.Transparent;

        /// <summary>
        /// The plot area of the last paint, in pixels.
        /// </summary>
        public Rectangle GraphRectangle
        {
            get { return _graphRectangle; }
        }

        public event GraphRectangleResizedEventHandler GraphRectangleResized;
        public event PaintEventHandler PostPaint;
        public event AxisChangedEventHandler YAxisChanged;

        public void SuspendPainting()
        {
            _paintSuspended++;
        }

        public void ResumePainting()
        {
            ResumePainting(true);
        }

        public void ResumePainting(bool invalidate)
        {
            if (_paintSuspended > 0)
            {
                _paintSuspended--;
            }
            if (invalidate && _paintSuspended == 0)
            {
                Invalidate();
            }
        }

        internal bool PaintingSuspended
        {
            get { return _paintSuspended > 0; }
        }

        internal void OnYAxisChanged(Axis previous, Axis current)
        {
            YAxisChanged?.Invoke(this, new AxisChangedEventArgs(previous, current));
        }

        /// <summary>
        /// Records the plot area; raises GraphRectangleResized when it changed.
        /// </summary>
        internal void SetGraphRectangle(RectangleF plot)
        {
            Rectangle rect = Rectangle.Round(plot);
            if (rect != _graphRectangle)
            {
                _graphRectangle = rect;
                GraphRectangleResized?.Invoke(this, new GraphRectangleResizedEventArgs(rect));
            }
        }

        internal System.Drawing.PointF? Place(double x, double y, RectangleF plot)
        {
            double fx = XAxis.ToFraction(x), fy = YAxis.ToFraction(y);
            if (double.IsNaN(fx) || double.IsNaN(fy))
            {
                return null;
            }
            fx = Math.Max(-100.0, Math.Min(100.0, fx));
            fy = Math.Max(-100.0, Math.Min(100.0, fy));
            return new System.Drawing.PointF(plot.Left + (float)(fx * plot.Width), plot.Bottom - (float)(fy * plot.Height));
        }

        /// <summary>
        /// Draws the regions (under the curves) and, after them, the placed labels, then raises PostPaint.
        /// </summary>
        internal void DrawRegions(Graphics g, RectangleF plot)
        {
            if (!Regions.Visible)
            {
                return;
            }
            GraphicsState state = g.Save();
            try
            {
                g.SetClip(plot);
                foreach (Region region in Regions.Where(r => r != null && r.Visible && r.Points.Count > 2))
                {
                    System.Drawing.PointF[] points = region.Points.Select(p => Place(p.X, p.Y, plot)).Where(p => p.HasValue).Select(p => p.Value).ToArray();
                    if (points.Length < 3 || region.RegionStyle == null)
                    {
                        continue;
                    }
                    using (var brush = new SolidBrush(region.RegionStyle.Color))
                    {
                        g.FillPolygon(brush, points);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        internal void DrawPlacedLabels(Graphics g, RectangleF plot)
        {
            if (!Labels.Visible)
            {
                return;
            }
            foreach (GraphLabel label in Labels.Where(l => l != null && l.IsShown))
            {
                System.Drawing.PointF? anchor = Place(label.AnchorPoint.X, label.AnchorPoint.Y, plot);
                if (!anchor.HasValue)
                {
                    continue;
                }
                SizeF size = label.Measure(g, Font);
                float x = anchor.Value.X - (label.Alignment == StringAlignment.Center ? size.Width / 2 : label.Alignment == StringAlignment.Far ? size.Width : 0);
                float y = anchor.Value.Y - (label.VerticalAlignment == StringAlignment.Center ? size.Height / 2 : label.VerticalAlignment == StringAlignment.Far ? size.Height : 0);
                label.Draw(g, new RectangleF(x, y, size.Width, size.Height), Font, ForeColor);
            }
        }

        internal void RaisePostPaint(PaintEventArgs e)
        {
            PostPaint?.Invoke(this, e);
        }
    }
}
