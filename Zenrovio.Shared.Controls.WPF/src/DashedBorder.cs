/*
 * Draws a dashed, optionally rounded border and an optional background around a single child.
 * MeasureOverride reserves the border thickness plus padding around the child. ArrangeOverride
 * places the child inside that inset and rebuilds a frozen StreamGeometry that traces the border
 * path; the geometry is kept in _borderGeometry. OnRender reads that cached geometry, so the
 * border only appears after an arrange pass has built it. OnRender paints the background first and
 * then strokes the path with a dashed pen.
 */
using System.Windows;

using System.Windows.Controls;

using System.Windows.Media;


namespace Zenrovio.Shared.Controls.WPF
{
    public class DashedBorder : Decorator
    {
        #region Dependency Property declarations

        /// <summary>
        /// Measure adds up all four sides of this thickness. The path inset in ArrangeOverride and
        /// the pen width in OnRender use only its Top value.
        /// </summary>
        public static readonly DependencyProperty UniformBorderThicknessProperty =
            DependencyProperty.Register(
                "UniformBorderThickness",
                typeof(Thickness),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(
                    new Thickness(0),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// SubPropertiesDoNotAffectRender means that changing a property inside the same brush
        /// instance does not invalidate rendering through this property; assigning a different
        /// brush does.
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty =
            DependencyProperty.Register(
                "BorderBrush",
                typeof(Brush),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender |
                    FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(
                    new CornerRadius(0),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// AddOwner reuses the Panel.Background identifier and gives this type its own metadata: a
        /// null default, and a re-render when the value changes.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            Panel.BackgroundProperty.AddOwner(
            typeof(DashedBorder),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.AffectsRender |
                FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty PaddingProperty =
            DependencyProperty.Register(
                "Padding",
                typeof(Thickness),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(
                    new Thickness(),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Dashes is render-only because the dash pattern is applied by the pen in OnRender. The
        /// cached path geometry does not depend on it and needs no rebuild.
        /// </summary>
        public static readonly DependencyProperty DashesProperty =
            DependencyProperty.Register(
                "Dashes",
                typeof(DoubleCollection),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(new DoubleCollection(new double[] { 0.0 }),
                                              FrameworkPropertyMetadataOptions.AffectsRender /* No layout just render */));

        /// <summary>
        /// This int is passed to DashStyle as its offset, which shifts where along the path the
        /// dash pattern starts.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register(
                "Offset",
                typeof(int),
                typeof(DashedBorder),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender /* No layout just render */));

        #endregion Dependency Property declarations

        #region Convenience (wrapper properties)

        public Thickness UniformBorderThickness
        {
            get { return (Thickness)GetValue(UniformBorderThicknessProperty); }
            set { SetValue(UniformBorderThicknessProperty, value); }
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public DoubleCollection Dashes
        {
            get { return (DoubleCollection)GetValue(DashesProperty); }
            set { SetValue(DashesProperty, value); }
        }

        public int Offset
        {
            get { return (int) GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Emits one closed, unfilled figure that runs clockwise from the end of the top-left
        /// corner: top edge, top-right arc, right edge, bottom-right arc, bottom edge, bottom-left
        /// arc, left edge, top-left arc. For a 100x50 rect at the origin with all radii 10, the
        /// figure starts at (10,0), runs to (90,0), and arcs to (100,10). Each straight side is
        /// drawn only when the two radii on that side sum to less than the side's span. Each arc is
        /// drawn only for a nonzero radius, and it starts wherever the previous segment ended.
        /// </summary>
        protected void GenerateBorderGeometry(
            StreamGeometryContext ctx,
            Rect rect,
            CornerRadius cornerRadius)
        {
            double top = rect.Top;
            double right = rect.Right;
            double bottom = rect.Bottom;
            double left = rect.Left;

            Point topLeftStart = new Point(left, top + cornerRadius.TopLeft);
            Point topLeftEnd = new Point(left + cornerRadius.TopLeft, top);
            Point topRightStart = new Point(right - cornerRadius.TopRight, top);
            Point topRightEnd = new Point(right, top + cornerRadius.TopRight);

            Point bottomRightStart = new Point(right, bottom - cornerRadius.BottomRight);
            Point bottomRightEnd = new Point(right - cornerRadius.BottomRight, bottom);
            Point bottomLeftStart = new Point(left + cornerRadius.BottomLeft, bottom);
            Point bottomLeftEnd = new Point(left, bottom - cornerRadius.BottomLeft);

            // These are distances between the corner start and end points. The top one equals the
            // rect width only when the top-left and top-right radii are equal. The left and right
            // ones likewise equal the height only when the radii on that side match.
            double topBorderLength = Point.Subtract(topLeftStart, topRightEnd).Length;
            double bottomBorderLength = Point.Subtract(bottomLeftEnd, bottomRightStart).Length;
            double leftBorderLength = Point.Subtract(topLeftEnd, bottomLeftStart).Length;
            double rightBorderLength = Point.Subtract(topRightStart, bottomRightEnd).Length;

            // Despite the names, verticalSpace1 and verticalSpace2 sum the two top radii and the
            // two bottom radii, and they are compared with the top and bottom lengths. The
            // horizontalSpace values sum the left and right pairs, and they are compared with the
            // side lengths.
            double verticalSpace1 = cornerRadius.TopLeft + cornerRadius.TopRight;
            double verticalSpace2 = cornerRadius.BottomLeft + cornerRadius.BottomRight;
            double horizontalSpace1 = cornerRadius.TopLeft + cornerRadius.BottomLeft;
            double horizontalSpace2 = cornerRadius.TopRight + cornerRadius.BottomRight;

            // isFilled is false, so the figure adds no area to a fill. This is why passing
            // BorderBrush as the fill brush in OnRender paints only the stroke. isClosed is true,
            // so the last point is joined back to the start point even when the top-left arc is
            // skipped.
            ctx.BeginFigure(topLeftEnd, false, true);

            if (verticalSpace1 < topBorderLength)
            {
                // [--------]
                ctx.LineTo(topRightStart, true, true);
            }

            // [--------O
            // |         
            if (!IsZero(cornerRadius.TopRight))
            {
                // This is a circular arc with a radius equal to the corner radius. It uses no
                // rotation, takes the small arc, and is stroked with a smooth join.
                ctx.ArcTo(topRightEnd,
                          new Size(cornerRadius.TopRight, cornerRadius.TopRight), 0, false, SweepDirection.Clockwise, true, true);
            }

            // [---------]
            // |         
            if (horizontalSpace2 < rightBorderLength)
            {
                ctx.LineTo(bottomRightStart, true, true);
            }

            // [--------]
            // |       *
            // |       |
            // .       |
            // |       |
            // |       |
            // |       *
            // |       
            if (!IsZero(cornerRadius.BottomRight))
            {
                ctx.ArcTo(bottomRightEnd,
                          new Size(cornerRadius.BottomRight, cornerRadius.BottomRight), 0, false, SweepDirection.Clockwise, true, true);
            }

            // [--------]
            // |       |
            // |       |
            // |       |
            // |       |
            // |       |
            // |       |
            // *-------]
            if (verticalSpace2 < bottomBorderLength)
            {
                ctx.LineTo(bottomLeftStart, true, true);
            }

            // [--------]
            // |       |
            // |       |
            // |       |
            // .       |
            // |       |
            // |       |
            // *--------
            if (!IsZero(cornerRadius.BottomLeft))
            {
                ctx.ArcTo(bottomLeftEnd,
                          new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 0, false, SweepDirection.Clockwise, true, true);
            }

            // *--------]
            // |        |
            // |        |
            // |        |
            // |        |
            // |        |
            // |        |
            // *--------]
            if (horizontalSpace1 < leftBorderLength)
            {
                ctx.LineTo(topLeftStart, true, true);
            }

            // O--------]
            // |        |
            // |        |
            // |        |
            // |        |
            // |        |
            // |        |
            // *--------]
            if (!IsZero(cornerRadius.TopLeft))
            {
                ctx.ArcTo(topLeftEnd,
                          new Size(cornerRadius.TopLeft, cornerRadius.TopLeft), 0, false, SweepDirection.Clockwise, true, true);
            }
        }

        #endregion Convenience (wrapper properties)

        /// <summary>
        /// This is built in ArrangeOverride and read in OnRender. It is null when the
        /// half-thickness inset leaves zero width or height, and a null value suppresses the border
        /// stroke.
        /// </summary>
        private StreamGeometry _borderGeometry;

        /// <summary>
        /// For example, with a thickness of 2 and a padding of 4 on every side, combined is 12x12.
        /// With 100x40 available, the child is measured at 88x28; if it wants 50x20, the desired
        /// size is 62x32. Without a child, the desired size is just 12x12.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = new Size();

            Size paddingSize = CollapseThickness(Padding);
            Size borderSize = CollapseThickness(UniformBorderThickness);

            Size combined = new Size(borderSize.Width + paddingSize.Width,
                                     borderSize.Height + paddingSize.Height);

            // if we have a child, give it the remaining size after subtracting the border and padding...
            // and use that plus the border and padding size for our desired size
            UIElement childUI = Child;
            if (childUI != null)
            {
                // The clamp keeps the child's constraint from going negative when the border and
                // padding are larger than the available space.
                Size remaining = new Size(System.Math.Max(0.0, availableSize.Width - combined.Width),
                                          System.Math.Max(0.0, availableSize.Height - combined.Height));

                childUI.Measure(remaining);

                Size childSize = childUI.DesiredSize;
                desiredSize.Width = childSize.Width + combined.Width;
                desiredSize.Height = childSize.Height + combined.Height;
            }
            else
            {
                desiredSize = combined;
            }

            return desiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The path is inset by half the top thickness because a pen is centred on its path;
            // this keeps the full stroke inside the bounds. For a 100x50 size and a thickness of
            // 4, the path rect is (2,2,96,46), and the stroke covers 0 to 4 at the outer edge.
            Rect rect = DeflateRect(new Rect(finalSize),
                                    new Thickness(UniformBorderThickness.Top / 2));
            // The child area is inset by the full thickness from the outer bounds, so the child
            // sits one thickness in, before padding, matching what measure reserved.
            Rect rectangleWithPadding = DeflateRect(new Rect(finalSize), UniformBorderThickness);

            UIElement childUI = Child;
            if (childUI != null)
            {
                // we already measured ourselves, so we only need to go ahead and do the "real"
                // arrange for the child.  we need to give it back it's border and padding
                Rect childRect = DeflateRect(rectangleWithPadding, Padding);
                childUI.Arrange(childRect);
            }

            // A size no larger than the thickness clamps to zero in DeflateRect. For example, a
            // width of 3 with a thickness of 4 gives a width of 0, so no geometry is built.
            if (!IsZero(rect.Width) && !IsZero(rect.Height))
            {
                _borderGeometry = new StreamGeometry();

                using (StreamGeometryContext ctx = _borderGeometry.Open())
                {
                    GenerateBorderGeometry(ctx, rect, CornerRadius);
                }

                // A frozen geometry cannot be modified, so each arrange creates a new geometry
                // instead of editing the old one.
                _borderGeometry.Freeze();
            }
            else
            {
                _borderGeometry = null;
            }

            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The background uses the full outer bounds rather than the half-thickness path rect,
            // so it extends under the whole stroke.
            Rect area = new Rect(0.0, 0.0, ActualWidth, ActualHeight);

            // Paint the background
            if (Background != null)
            {
                // The x radius is the top-left radius plus the thickness and the y radius is the
                // bottom-left radius plus the thickness. The same pair is applied to all four
                // corners. For example, radii of 8 and a thickness of 2 give 10x10.
                dc.DrawRoundedRectangle(
                    Background,
                    null,
                    area,
                    CornerRadius.TopLeft + UniformBorderThickness.Top,
                    CornerRadius.BottomLeft + UniformBorderThickness.Top);
            }

            // Paint the border on Top of that
            if (_borderGeometry != null && BorderBrush != null)
            {
                // WPF dash and gap lengths are multiples of the pen thickness. For example, a
                // thickness of 2 with Dashes of {4, 2} gives 8-unit dashes and 4-unit gaps. A new
                // pen is created on every render.
                Pen borderPen = new Pen(BorderBrush, UniformBorderThickness.Top)
                                         {
                                             DashStyle = new DashStyle(Dashes, Offset)
                                         };

                dc.DrawGeometry(BorderBrush, borderPen, _borderGeometry);
            }
        }

        /// <summary>
        /// Sums the opposite sides. For example, a Thickness of (1,2,3,4) gives a Size of 4x6.
        /// </summary>
        protected static Size CollapseThickness(Thickness thickness)
        {
            return new Size(thickness.Left + thickness.Right, thickness.Top + thickness.Bottom);
        }

        /// <summary>
        /// Moves the origin in by the left and top values and shrinks the size by both sides,
        /// clamping at zero. For example, (0,0,10,10) deflated by 6 on every side gives (6,6,0,0).
        /// </summary>
        protected static Rect DeflateRect(Rect rect, Thickness thickness)
        {
            return new Rect(rect.Left + thickness.Left,
                            rect.Top + thickness.Top,
                            System.Math.Max(0.0, rect.Width - thickness.Left - thickness.Right),
                            System.Math.Max(0.0, rect.Height - thickness.Top - thickness.Bottom));
        }

        /// <summary>
        /// This routine uses WPF-rendering appropriate epsilon to check if it's zero.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <returns>True if the value is (very close to) zero, false otherwise.</returns>
        protected static bool IsZero(double value)
        {
            // The absolute value is used, so tiny negative values also count as zero.
            return System.Math.Abs(value) < 2.220446049250313e-15;
        }
    }
}
