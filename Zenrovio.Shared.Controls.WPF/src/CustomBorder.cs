/*
 * Draws a border from geometry in place of Border's own rendering. OnRender takes an outer
 * rectangle from RenderSize and shrinks it by BorderThickness into an inner rectangle with smaller
 * corner radii. It then paints the border as one geometry holding an outer figure and an inner
 * figure, and the background as a second geometry inside the inner rectangle. Each virtual
 * generator adds figures to a StreamGeometryContext that its caller opens, closes and freezes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Border that draws itself from three overridable geometries, so a derived border (e.g.
    /// CalloutBorder) can give it another shape: the outer border outline, the inner outline
    /// cut out of it, and the background inside the border. By default each is a rounded
    /// rectangle, as a plain Border draws.
    /// </summary>
    public class CustomBorder : Border
    {
        /// <summary>
        /// base.OnRender is not called, so only the two geometries below are drawn.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            Thickness borderThickness = BorderThickness;
            CornerRadius cornerRadius = CornerRadius;
            Rect outerRect = new Rect(RenderSize);
            // Example: a 100×40 element with thickness 2 on every side gives the inner rectangle
            // (2,2,96,36). A thickness wider than the element clamps the size to 0, and IsEmpty
            // then treats that as nothing to fill.
            Rect innerRect = Deflate(outerRect, borderThickness);
            // Example: radius 10 with thickness 4 gives an inner radius of 8. Radius 1 with
            // thickness 4 clamps to 0, which makes a square inner corner.
            CornerRadius innerRadius = DeflateRadius(cornerRadius, borderThickness);

            Brush borderBrush = BorderBrush;
            // The ring is skipped when there is no brush, when all four sides are zero, or when
            // the element has no size.
            if (borderBrush != null && !IsZero(borderThickness) && !IsEmpty(outerRect))
            {
                // One figure for the outer outline and one for the inner outline: with the
                // even-odd fill rule of StreamGeometry only the ring between them is painted.
                StreamGeometry borderGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = borderGeometry.Open())
                {
                    GenerateOuterBorderGeometry(ctx, outerRect, cornerRadius, borderThickness);
                    // When the border fills the whole element, the inner figure is left out and
                    // the whole outer shape takes the border brush.
                    if (!IsEmpty(innerRect))
                    {
                        GenerateInnerBorderGeometry(ctx, innerRect, innerRadius);
                    }
                }
                borderGeometry.Freeze();
                dc.DrawGeometry(borderBrush, null, borderGeometry);
            }

            Brush background = Background;
            // The background covers only the inner rectangle and never lies under the ring.
            if (background != null && !IsEmpty(innerRect))
            {
                StreamGeometry backgroundGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = backgroundGeometry.Open())
                {
                    GenerateBackgroundGeometry(ctx, innerRect, innerRadius);
                }
                backgroundGeometry.Freeze();
                dc.DrawGeometry(background, null, backgroundGeometry);
            }
        }

        protected virtual void GenerateBackgroundGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius)
        {
            GenerateRoundedRectangle(ctx, rect, cornerRadius);
        }

        /// <summary>
        /// The thickness is unused here, so an override can shape the outline from it.
        /// </summary>
        protected virtual void GenerateOuterBorderGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius, Thickness borderThickness)
        {
            GenerateRoundedRectangle(ctx, rect, cornerRadius);
        }

        /// <summary>
        /// This figure shares a geometry with the outer one, so any area inside both stays
        /// unpainted under even-odd fill.
        /// </summary>
        protected virtual void GenerateInnerBorderGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius)
        {
            GenerateRoundedRectangle(ctx, rect, cornerRadius);
        }

        /// <summary>
        /// Protected so that derived borders can use the same near-zero test.
        /// </summary>
        protected static bool IsZero(double value)
        {
            // Same tolerance as WPF's own layout code (10 * DBL_EPSILON).
            return Math.Abs(value) < 2.220446049250313e-15;
        }

        /// <summary>
        /// A thickness counts as zero only when all four sides are zero.
        /// </summary>
        private static bool IsZero(Thickness thickness)
        {
            return IsZero(thickness.Left) && IsZero(thickness.Top) && IsZero(thickness.Right) && IsZero(thickness.Bottom);
        }

        private static bool IsEmpty(Rect rect)
        {
            // Deflate can produce zero width or height, and these count as empty too.
            return rect.IsEmpty || rect.Width <= 0.0 || rect.Height <= 0.0;
        }

        private static Rect Deflate(Rect rect, Thickness thickness)
        {
            return new Rect(rect.Left + thickness.Left,
                            rect.Top + thickness.Top,
                            Math.Max(0.0, rect.Width - thickness.Left - thickness.Right),
                            Math.Max(0.0, rect.Height - thickness.Top - thickness.Bottom));
        }

        /// <summary>
        /// The inner outline runs half a border thickness inside the outer corners' curve.
        /// </summary>
        private static CornerRadius DeflateRadius(CornerRadius radius, Thickness thickness)
        {
            return new CornerRadius(
                Math.Max(0.0, radius.TopLeft - 0.5 * Math.Max(thickness.Left, thickness.Top)),
                Math.Max(0.0, radius.TopRight - 0.5 * Math.Max(thickness.Right, thickness.Top)),
                Math.Max(0.0, radius.BottomRight - 0.5 * Math.Max(thickness.Right, thickness.Bottom)),
                Math.Max(0.0, radius.BottomLeft - 0.5 * Math.Max(thickness.Left, thickness.Bottom)));
        }

        /// <summary>
        /// Traces the shape clockwise from the end of the top-left curve: top edge, top-right arc,
        /// right edge, and so on, ending with the top-left arc back at the start. A radius near
        /// zero skips its arc and leaves a sharp corner.
        /// </summary>
        private static void GenerateRoundedRectangle(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius)
        {
            double top = rect.Top;
            double right = rect.Right;
            double bottom = rect.Bottom;
            double left = rect.Left;

            ctx.BeginFigure(new Point(left + cornerRadius.TopLeft, top), true /* is filled */, true /* is closed */);
            ctx.LineTo(new Point(right - cornerRadius.TopRight, top), true, false);
            if (!IsZero(cornerRadius.TopRight))
            {
                // Example: for rect (0,0,100,40) with a top-right radius of 10, the top edge ends
                // at (90,0) and the small clockwise arc reaches (100,10).
                ctx.ArcTo(new Point(right, top + cornerRadius.TopRight), new Size(cornerRadius.TopRight, cornerRadius.TopRight),
                    0.0, false, SweepDirection.Clockwise, true, false);
            }
            ctx.LineTo(new Point(right, bottom - cornerRadius.BottomRight), true, false);
            if (!IsZero(cornerRadius.BottomRight))
            {
                ctx.ArcTo(new Point(right - cornerRadius.BottomRight, bottom), new Size(cornerRadius.BottomRight, cornerRadius.BottomRight),
                    0.0, false, SweepDirection.Clockwise, true, false);
            }
            ctx.LineTo(new Point(left + cornerRadius.BottomLeft, bottom), true, false);
            if (!IsZero(cornerRadius.BottomLeft))
            {
                ctx.ArcTo(new Point(left, bottom - cornerRadius.BottomLeft), new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft),
                    0.0, false, SweepDirection.Clockwise, true, false);
            }
            ctx.LineTo(new Point(left, top + cornerRadius.TopLeft), true, false);
            if (!IsZero(cornerRadius.TopLeft))
            {
                ctx.ArcTo(new Point(left + cornerRadius.TopLeft, top), new Size(cornerRadius.TopLeft, cornerRadius.TopLeft),
                    0.0, false, SweepDirection.Clockwise, true, false);
            }
        }
    }
}
