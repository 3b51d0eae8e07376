// The program's graph library, as Zenrovio.Inspire.TechnicalToolbox uses it.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Graphing.GraphControl
{
    /// <summary>
    /// How a line is stroked: colour, width and dash.
    /// </summary>
    public partial class LineStyle
    {
        private DashStyle _dashStyle = DashStyle.Solid;
        private string _dashPattern;
        private DashCap _dashCap = DashCap.Flat;
        private bool _useDashPattern;

        public LineStyle()
        {
            Color = Color.Black;
            Width = 1f;
        }

        /// <param name="dashPattern">Comma-separated dash and gap lengths, used only when
        /// <paramref name="useDashPattern"/> is true.</param>
        public LineStyle(Color color, float width, DashStyle dashStyle, string dashPattern, DashCap dashCap, bool useDashPattern)
        {
            Color = color;
            Width = width;
            _dashStyle = dashStyle;
            _dashPattern = dashPattern;
            _dashCap = dashCap;
            _useDashPattern = useDashPattern;
        }

        public Color Color { get; set; }
        public float Width { get; set; }

        internal Pen CreatePen()
        {
            var pen = new Pen(Color, Width <= 0 ? 1f : Width) { DashStyle = _dashStyle, DashCap = _dashCap };
            if (_useDashPattern && !string.IsNullOrEmpty(_dashPattern))
            {
                float[] pattern = _dashPattern.Split(',')
                    .Select(p => float.Parse(p.Trim(), CultureInfo.InvariantCulture))
                    .Where(p => p > 0)
                    .ToArray();
                if (pattern.Length > 0)
                {
                    pen.DashPattern = pattern;
                }
            }
            return pen;
        }
    }

    /// <summary>
    /// The only way Zenrovio.Inspire.TechnicalToolbox draws a curve: straight lines from point to point.
    /// </summary>
    public enum CurveType
    {
        Linear,
        // Named by Zenrovio.Inspire.Main; drawn as straight segments.
        PolynomialHermite,
        Marker,
        Markers,
        // Names that Zenrovio.Inspire.Main uses.
        Dashed,
        Line,
        NoCurve,
        NoLineMarkerAtPoint,
        Solid,
        Spline,
    }

    /// <summary>
    /// The line style of a curve.
    /// </summary>
    public partial class CurveStyle : LineStyle
    {
        public bool AntiAliased { get; set; }
        public CurveType CurveType { get; set; } = CurveType.Linear;
    }

    /// <summary>
    /// A frame drawn around the plot area or a label.
    /// </summary>
    public class Border
    {
        public Border()
        {
            LineStyle = new LineStyle();
            Visible = true;
        }

        public Border(LineStyle lineStyle)
            : this(lineStyle, true)
        {
        }

        public Border(LineStyle lineStyle, bool visible)
        {
            LineStyle = lineStyle;
            Visible = visible;
        }

        public LineStyle LineStyle { get; set; }

        internal bool Visible { get; }

        internal void Draw(Graphics g, RectangleF rect)
        {
            if (!Visible || LineStyle == null)
            {
                return;
            }
            using (Pen pen = LineStyle.CreatePen())
            {
                g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
    }
}
