/*
 * Draws a rounded-rectangle border with a triangular pointer sticking out of one side, as a WPF
 * border control derived from CustomBorder. The placement properties pick which edge carries the
 * pointer, along with padding or a child shift to make room for it. Every callout property is
 * registered with AffectsRender. The three geometry overrides all funnel into GenerateGeometry.
 * That method picks an ICalloutEdge helper for CalloutEdge, enlarges the pointer to allow for the
 * border thickness, and shrinks the rectangle to leave room for it. It then traces the outline
 * clockwise, inserting the pointer's three points on the chosen side.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zenrovio.Shared.Controls.WPF;

namespace Inspire.Setup
{
    [ExcludeFromCodeCoverage]  // Not related to install process.
    public class CalloutBorder : CustomBorder
    {
        /// <summary>
        /// Depth of the pointer away from its edge for Left and Right, and its base length for Top
        /// and Bottom; the size math scales by this, so both dimensions matter on every edge.
        /// </summary>
        public static readonly DependencyProperty CalloutWidthProperty =
            DependencyProperty.Register("CalloutWidth", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(15d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty CalloutHeightProperty =
            DependencyProperty.Register("CalloutHeight", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(15d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Where along its edge the pointer sits. For Top and Bottom it is measured from the end of
        /// the top-left corner arc; for Left and Right it is used as an absolute y.
        /// </summary>
        public static readonly DependencyProperty CalloutOffsetProperty =
            DependencyProperty.Register("CalloutOffset", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The side the pointer is drawn on; normally set by OnCalloutPlacementChanged rather than
        /// directly.
        /// </summary>
        public static readonly DependencyProperty CalloutEdgeProperty =
            DependencyProperty.Register("CalloutEdge", typeof(Dock), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(Dock.Left, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty CalloutPlacementProperty =
            DependencyProperty.Register("CalloutPlacement", typeof(PlacementMode), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(PlacementMode.Bottom, FrameworkPropertyMetadataOptions.AffectsRender,
                    OnCalloutPlacementChanged));

        /// <summary>
        /// Chooses which pair of placements OnCalloutPlacementChanged reacts to; with the default
        /// None, placement changes alter nothing.
        /// </summary>
        public static readonly DependencyProperty CalloutPlacementTypeProperty =
                DependencyProperty.Register("CalloutPlacementType", typeof(CalloutPlacementType), typeof(CalloutBorder),
                        new FrameworkPropertyMetadata(CalloutPlacementType.None, FrameworkPropertyMetadataOptions.AffectsRender,
                        OnCalloutPlacementTypeChanged));

        public double CalloutWidth
        {
            get { return (double) GetValue(CalloutWidthProperty); }
            set { SetValue(CalloutWidthProperty, value); }
        }

        public double CalloutHeight
        {
            get { return (double) GetValue(CalloutHeightProperty); }
            set { SetValue(CalloutHeightProperty, value); }
        }

        public double CalloutOffset
        {
            get { return (double) GetValue(CalloutOffsetProperty); }
            set { SetValue(CalloutOffsetProperty, value); }
        }

        public Dock CalloutEdge
        {
            get { return (Dock) GetValue(CalloutEdgeProperty); }
            set { SetValue(CalloutEdgeProperty, value); }
        }

        public PlacementMode CalloutPlacement
        {
            get { return (PlacementMode) GetValue(CalloutPlacementProperty); }
            set { SetValue(CalloutPlacementProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes. A border left at the default Bottom
        /// never gets its CalloutEdge or padding applied, so CalloutEdge stays at its Left default.
        /// </summary>
        static void OnCalloutPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CalloutBorder) d).OnCalloutPlacementChanged(e);
        }

        /// <summary>
        /// CalloutPlacementType is read at the time of the change, and
        /// OnCalloutPlacementTypeChanged does nothing. Set the type before the placement, since
        /// changing the type afterwards does not reapply it. Placement modes other than the four
        /// handled here leave everything unchanged.
        /// </summary>
        protected virtual void OnCalloutPlacementChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (CalloutPlacementType)
            {
                case CalloutPlacementType.LeftRight:
                    switch ((PlacementMode) e.NewValue)
                    {
                        // A popup placed to the left of its target points right: padding on the
                        // right keeps content clear of the pointer's CalloutWidth plus 9.
                        case PlacementMode.Left:
                            Padding = new Thickness(0, 0, CalloutWidth + 9, 0);
                            CalloutEdge = Dock.Right;
                            break;
                        case PlacementMode.Right:
                            Padding = new Thickness(CalloutWidth + 9, 0, 0, 0);
                            CalloutEdge = Dock.Left;
                            break;
                    }
                    break;
                case CalloutPlacementType.TopBottom:
                    switch ((PlacementMode) e.NewValue)
                    {
                        // Placed below the target, the pointer sits on the top edge and the child
                        // needs no shift.
                        case PlacementMode.Bottom:
                            Child.RenderTransform = null;
                            CalloutEdge = Dock.Top;
                            break;
                        case PlacementMode.Top:
                            // Placed above the target, the pointer moves to the bottom edge, and
                            // the child is lifted by CalloutHeight to match.
                            Child.RenderTransform = new TranslateTransform(0, CalloutHeight * -1);
                            CalloutEdge = Dock.Bottom;
                            break;
                    }
                    break;
            }
        }

        public CalloutPlacementType CalloutPlacementType
        {
            get { return (CalloutPlacementType) GetValue(CalloutPlacementTypeProperty); }
            set { SetValue(CalloutPlacementTypeProperty, value); }
        }

        static void OnCalloutPlacementTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CalloutBorder) d).OnCalloutPlacementTypeChanged(e);
        }

        protected virtual void OnCalloutPlacementTypeChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Background, outer border and inner border all use the same outline; only the outer one
        /// widens the pointer by the border.
        /// </summary>
        protected override void GenerateBackgroundGeometry(StreamGeometryContext ctx, Rect rect,
            CornerRadius cornerRadius)
        {
            GenerateGeometry(ctx, rect, cornerRadius, false);
        }

        protected override void GenerateOuterBorderGeometry(StreamGeometryContext ctx, Rect rect,
            CornerRadius cornerRadius, Thickness borderThickness)
        {
            GenerateGeometry(ctx, rect, cornerRadius, true);
        }

        protected override void GenerateInnerBorderGeometry(StreamGeometryContext ctx, Rect rect,
            CornerRadius cornerRadius)
        {
            GenerateGeometry(ctx, rect, cornerRadius, false);
        }

        /// <summary>
        /// The figure starts just after the top-left arc and goes clockwise through each edge and
        /// corner. The pointer is inserted while walking its own edge, so its points must be
        /// emitted in that clockwise direction.
        /// </summary>
        void GenerateGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius, bool isOuterBorder)
        {
            Size calloutSize = new Size(CalloutWidth, CalloutHeight);
            Thickness borderThickness = BorderThickness;
            Dock calloutEdge = CalloutEdge;
            ICalloutEdge callout = CreateCalloutEdge(calloutEdge);
            // With BorderThickness 1, CalloutWidth 15 and CalloutHeight 15 on a side edge, the
            // helper returns a 16.236 square, which is then cut from the rectangle.
            double calloutBorderThickness = callout.GetEdgeThickness(borderThickness);
            Size calloutSizeWithBorder = callout.GetSizeWithBorder(calloutBorderThickness, calloutSize);
            // Room is reserved with the enlarged size in every pass, so background and border
            // rectangles line up even though only the outer pass draws the larger pointer.
            callout.ResizeTotalRect(ref totalRect, calloutSizeWithBorder);

            if (isOuterBorder)
            {
                // The outer outline uses the enlarged pointer so its stroke surrounds the fill's
                // pointer; the other passes keep the plain size and are centred inside the
                // reserved space.
                calloutSize = calloutSizeWithBorder;
            }

            var top = totalRect.Top;
            var right = totalRect.Right;
            var bottom = totalRect.Bottom;
            var left = totalRect.Left;
            var tl_corner1 = new Point(left, top + cornerRadius.TopLeft);
            var tl_corner2 = new Point(left + cornerRadius.TopLeft, top);
            var tr_corner1 = new Point(right - cornerRadius.TopRight, top);
            var tr_corner2 = new Point(right, top + cornerRadius.TopRight);
            var br_corner1 = new Point(right, bottom - cornerRadius.BottomRight);
            var br_corner2 = new Point(right - cornerRadius.BottomRight, bottom);
            var bl_corner1 = new Point(left + cornerRadius.BottomLeft, bottom);
            var bl_corner2 = new Point(left, bottom - cornerRadius.BottomLeft);
            // Filled and closed, so the last arc back to tl_corner2 completes the shape without an
            // explicit closing segment.
            ctx.BeginFigure(tl_corner2, true, true);

            if (calloutEdge == Dock.Top)
            {
                callout.GenerateCalloutGeometry(ctx, totalRect, cornerRadius, calloutSize, calloutSizeWithBorder, CalloutOffset);
            }

            ctx.LineTo(tr_corner1, true, false);

            // Corners whose radius IsZero reports as zero get no arc; the lines then meet at a
            // sharp corner.
            if (!IsZero(cornerRadius.TopRight))
            {
                ctx.ArcTo(tr_corner2, new Size(cornerRadius.TopRight, cornerRadius.TopRight), 0, false,
                    SweepDirection.Clockwise, true, false);
            }

            if (calloutEdge == Dock.Right)
            {
                callout.GenerateCalloutGeometry(ctx, totalRect, cornerRadius, calloutSize, calloutSizeWithBorder, CalloutOffset);
            }

            ctx.LineTo(br_corner1, true, false);

            if (!IsZero(cornerRadius.BottomRight))
            {
                ctx.ArcTo(br_corner2, new Size(cornerRadius.BottomRight, cornerRadius.BottomRight), 0, false,
                    SweepDirection.Clockwise, true, false);
            }

            if (calloutEdge == Dock.Bottom)
            {
                callout.GenerateCalloutGeometry(ctx, totalRect, cornerRadius, calloutSize, calloutSizeWithBorder, CalloutOffset);
            }

            ctx.LineTo(bl_corner1, true, false);

            if (!IsZero(cornerRadius.BottomLeft))
            {
                ctx.ArcTo(bl_corner2, new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 0, false,
                    SweepDirection.Clockwise, true, false);
            }

            if (calloutEdge == Dock.Left)
            {
                callout.GenerateCalloutGeometry(ctx, totalRect, cornerRadius, calloutSize, calloutSizeWithBorder, CalloutOffset);
            }

            ctx.LineTo(tl_corner1, true, false);

            if (!IsZero(cornerRadius.TopLeft))
            {
                ctx.ArcTo(tl_corner2, new Size(cornerRadius.TopLeft, cornerRadius.TopLeft), 0, false,
                    SweepDirection.Clockwise, true, false);
            }
        }

        /// <summary>
        /// A new helper is built on each geometry pass. Dock has only four named values, so the
        /// throw is reached only by a value cast from outside that range.
        /// </summary>
        ICalloutEdge CreateCalloutEdge(Dock calloutEdge)
        {
            switch (calloutEdge)
            {
                case Dock.Left:
                    return new LeftCallout();
                case Dock.Top:
                    return new TopCallout();
                case Dock.Right:
                    return new RightCallout();
                case Dock.Bottom:
                    return new BottomCallout();
                default:
                    throw new InvalidOperationException("Callout border not supported for edge: " + calloutEdge); // UIString: no translation needed
            }
        }

        /// <summary>
        /// Strategy for one edge: which border side sets the pointer's border, how much it grows,
        /// how the body rectangle shrinks, and where its points go.
        /// </summary>
        interface ICalloutEdge
        {
            double GetEdgeThickness(Thickness thickness);
            Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize);

            void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius,
                Size calloutSize, Size calloutSizeWithBorder, double calloutOffset);

            void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder);
        }

        public class RightCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Left;
            }

            /// <summary>
            /// Grows the pointer so its outline stays parallel to the unbordered one while keeping
            /// the width-to-height ratio. Worked example: t=1, width 15, height 15 gives j=2 and
            /// k=√5≈2.236. That makes w=15+2.236−1≈16.236 and height ≈16.236. With t=0, j and k are
            /// 0 and the size is unchanged.
            /// </summary>
            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                var t = calloutBorderThickness;
                var j = t*calloutSize.Width/(0.5*calloutSize.Height);
                var k = Math.Sqrt(t*t + j*j);
                var w = calloutSize.Width + k - calloutBorderThickness;
                return new Size(w, w*calloutSize.Height/calloutSize.Width);
            }

            /// <summary>
            /// Only narrows the body; the pointer then extends from the new right side into the
            /// freed strip.
            /// </summary>
            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                totalRect.Width = totalRect.Width - calloutSizeWithBorder.Width;
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius,
                Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                // Half the growth in height is added so the smaller pointer is centred on the
                // enlarged one. In the 15 to 16.236 example that shift is 0.618.
                var top = calloutOffset + 0.5*(calloutSizeWithBorder.Height - calloutSize.Height);
                var p1 = new Point(totalRect.Right, top);
                var p2 = new Point(totalRect.Right + calloutSize.Width, top + 0.5*calloutSize.Height);
                var p3 = new Point(totalRect.Right, top + calloutSize.Height);
                ctx.LineTo(p1, true, false);
                ctx.LineTo(p2, true, false);
                ctx.LineTo(p3, true, false);
            }
        }

        public class LeftCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Left;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                var t = calloutBorderThickness;
                var j = t*calloutSize.Width/(0.5*calloutSize.Height);
                var k = Math.Sqrt(t*t + j*j);
                var w = calloutSize.Width + k - calloutBorderThickness;
                return new Size(w, w*calloutSize.Height/calloutSize.Width);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                // The body moves right by the pointer's width so the pointer fits to its left; the
                // width is clamped at 0 so a narrow control gives no negative size.
                totalRect.X = totalRect.X + calloutSizeWithBorder.Width;
                totalRect.Width = Math.Max(0, totalRect.Width - calloutSizeWithBorder.Width);
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius,
                Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                var top = calloutOffset + 0.5*(calloutSizeWithBorder.Height - calloutSize.Height);
                var p1 = new Point(totalRect.Left, top);
                var p2 = new Point(totalRect.Left - calloutSize.Width, top + 0.5*calloutSize.Height);
                var p3 = new Point(totalRect.Left, top + calloutSize.Height);
                // The left edge is walked upward in the clockwise outline, so the bottom point p3
                // comes first.
                ctx.LineTo(p3, true, false);
                ctx.LineTo(p2, true, false);
                ctx.LineTo(p1, true, false);
            }
        }

        class TopCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Top;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                var t = calloutBorderThickness;
                var j = t*calloutSize.Height/(0.5*calloutSize.Width);
                var k = Math.Sqrt(t*t + j*j);
                var h = calloutSize.Height + k - calloutBorderThickness;
                // The same growth as the side helpers with the roles swapped: height is the depth
                // here and width is the base, and width is scaled from height to keep the ratio.
                return new Size(h*calloutSize.Width/calloutSize.Height, h);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                // The body moves down by the enlarged height so the pointer fits above it.
                totalRect.Y = totalRect.Y + calloutSizeWithBorder.Height;
                totalRect.Height = totalRect.Height - calloutSizeWithBorder.Height;
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius,
                Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                // Starts after the top-left corner arc, plus CalloutOffset, plus the centring
                // shift for the enlarged pointer.
                var left = calloutOffset + totalRect.Left + cornerRadius.TopLeft + 0.5*(calloutSizeWithBorder.Width - calloutSize.Width);
                var p1 = new Point(left, totalRect.Top);
                var p2 = new Point(left + 0.5*calloutSize.Width, totalRect.Top - calloutSize.Height);
                var p3 = new Point(left + calloutSize.Width, totalRect.Top);
                ctx.LineTo(p1, true, false);
                ctx.LineTo(p2, true, false);
                ctx.LineTo(p3, true, false);
            }
        }

        class BottomCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Top;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                var t = calloutBorderThickness;
                var j = t*calloutSize.Height/(0.5*calloutSize.Width);
                var k = Math.Sqrt(t*t + j*j);
                var h = calloutSize.Height + k - calloutBorderThickness;
                return new Size(h*calloutSize.Width/calloutSize.Height, h);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                // Only shortens the body; the pointer extends below the new bottom edge.
                totalRect.Height = totalRect.Height - calloutSizeWithBorder.Height;
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect, CornerRadius cornerRadius,
                Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                var left = calloutOffset + totalRect.Left + cornerRadius.TopLeft + 0.5*(calloutSizeWithBorder.Width - calloutSize.Width);
                var p1 = new Point(left, totalRect.Bottom);
                var p2 = new Point(left + 0.5*calloutSize.Width, totalRect.Bottom + calloutSize.Height);
                var p3 = new Point(left + calloutSize.Width, totalRect.Bottom);
                // The bottom edge is walked right to left, so the rightmost point p3 is emitted
                // first.
                ctx.LineTo(p3, true, false);
                ctx.LineTo(p2, true, false);
                ctx.LineTo(p1, true, false);
            }
        }
    }
}
