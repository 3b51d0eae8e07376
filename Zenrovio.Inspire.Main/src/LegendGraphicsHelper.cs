using System.Drawing;
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.MVC;
using PointF = System.Drawing.PointF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Draws a legend swatch for either a curve or a region, whichever constructor was used; the
    /// other field stays null.
    /// </summary>
    public class LegendGraphicsHelper
    {
        private Font _Font = new Font("Arial", 8);
        private Color _LegendTextColor = Color.Black;
        
        private Zenrovio.Graphing.GraphControl.Curve _Curve;
        private Zenrovio.Graphing.GraphControl.Region _Region;

        public LegendGraphicsHelper(Zenrovio.Graphing.GraphControl.Curve curve)
        {
            _Curve = curve;
        }

        public LegendGraphicsHelper(Zenrovio.Graphing.GraphControl.Region region)
        {
            _Region = region;
        }

        /// <summary>
        /// Curve legends use a 30 px swatch, then the text starts 35 px from the left edge, leaving
        /// a 5 px gap. Regions fill the whole bounds and draw no text.
        /// </summary>
        public void DrawLegendGraphicWithText(Graphics g, Rectangle bounds)
        {
            if (_Curve != null)
            {
                // Determine size of legend text
                SizeF size = g.MeasureString(_Curve.LegendText, Font);
                // and now draw legend graphic first
                DrawLegendGraphicForCurve(g, new Rectangle(bounds.X, bounds.Y, 30, bounds.Height), _Curve);
                // and now draw legend text to the right of the legend graphic - adjust so the text is centered vertically
                DrawLegendTextForCurve(g, new Rectangle(bounds.X + 35, bounds.Y, (int)size.Width + 1, bounds.Height), _Curve);
            }
            else if (_Region != null)
            {
                // No need yet for a drawn legend text for region
                DrawLegendGraphicForRegion(g, bounds, _Region);
            }
        }
        
        public void DrawLegendGraphic(Graphics g, Rectangle bounds)
        {
            if (_Curve != null) 
            {
                DrawLegendGraphicForCurve(g, bounds, _Curve);
            } 
            else if (_Region != null)
            {
                DrawLegendGraphicForRegion(g, bounds, _Region);
            }
        }

        /// <summary>
        /// The swatch is a straight horizontal line through the vertical middle of the bounds. For
        /// a 30x20 rectangle at (0,0), that runs from (0,10) to (30,10).
        /// </summary>
        private void DrawLegendGraphicForCurve(Graphics g, Rectangle bounds, Curve curve)
        {
            // draw the line (straight - no smoothing)
            curve.CurveStyle.Draw(g, new PointF[]
                {
                    new PointF(bounds.Left, bounds.Top + bounds.Height / 2),
                    new PointF(bounds.Right, bounds.Top + bounds.Height / 2)
                });

            // and draw the symbol at the center if there are symbols on the curve...
            if (curve.Symbols.Visible)
            {
                // Only the first visible symbol is drawn, at the centre of the swatch, so a curve
                // with several symbols still shows a single marker.
                foreach (Symbol per in curve.Symbols)
                {
                    if (per.Visible)
                    {
                        per.SymbolStyle.Draw(g, new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2));
                        break; // only draw the first one in the list
                    }
                }
            }
        }

        /// <summary>
        /// The getter is protected, so callers can set the font but only this class and subclasses
        /// can read it.
        /// </summary>
        public Font Font
        {
            protected get { return _Font; }
            set { _Font = value; }
        }

        public Color LegendTextColor
        {
            protected get { return _LegendTextColor; } 
            set { _LegendTextColor = value; }
        }

        /// <summary>
        /// Brushes are cached per colour for the life of the process and never disposed. Each
        /// distinct colour adds one entry, so the number of colours passed in should stay small.
        /// </summary>
        static Dictionary<Color, SolidBrush> _SolidBrushCache = new Dictionary<Color, SolidBrush>(10);

        static SolidBrush GetSolidBrush(Color color)
        {
            SolidBrush brush;

            // use a brush from the cache if there is one or create a new one if there is not...
            if (!_SolidBrushCache.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                _SolidBrushCache.Add(color, brush);
            }

            return brush;
        }

        /// <summary>
        /// Null or empty legend text draws nothing. Otherwise the top of the text sits half its
        /// measured height above the vertical centre of the bounds, which centres it vertically.
        /// </summary>
        private void DrawLegendTextForCurve(Graphics g, Rectangle bounds, Curve curve)
        {
            if (!string.IsNullOrEmpty(curve.LegendText))
            {
                // Determine size of the text
                SizeF size = g.MeasureString(curve.LegendText, Font);
                // and draw it inside the bounds provided adjusted so it is vertically centered
                g.DrawString(curve.LegendText, this.Font, GetSolidBrush(LegendTextColor),
                    new PointF(bounds.Left, bounds.Top + bounds.Height / 2 - size.Height / 2));
            }
        }

        private void DrawLegendGraphicForRegion(Graphics g, Rectangle bounds, Zenrovio.Graphing.GraphControl.Region region)
        {
            // Region brushes are created and disposed on each call rather than taken from the
            // shared cache.
            using (SolidBrush brush = new SolidBrush(region.RegionStyle.Color))
            {
                g.FillRectangle(brush, bounds);
            }
        }

    }
}
