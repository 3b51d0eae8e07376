using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Implementation of a Border that creates a callout connected to an edge of the border - similar to rounded rectangles
    /// --- Intended Usage ---
    /// This is a specialized border and its inherited properties BorderThickness, BorderBrush, Background and CornerRadius
    /// are intended to be applicable to a common shape (so users do not get confused). To achieve this shape the Padding
    /// and RenderTransform is modified at startup and is locked in for a given callout position. Create multiple
    /// CalloutBorder instances to achieve different behavior or positions
    /// In addition, BorderThickness must be symmetric (left and top primarily)
    /// </summary>
    public partial class CalloutBorder : CustomBorder
    {
        public CalloutBorder()
            : base()
        {
        }

        /// <summary>
        /// Identifies the CalloutWidth dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutWidthProperty =
            DependencyProperty.Register("CalloutWidth", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(15.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CalloutWidth
        {
            get { return (double)GetValue(CalloutWidthProperty); }
            set { SetValue(CalloutWidthProperty, value); }
        }

        /// <summary>
        /// Identifies the CalloutHeight dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutHeightProperty =
            DependencyProperty.Register("CalloutHeight", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(15.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CalloutHeight
        {
            get { return (double)GetValue(CalloutHeightProperty); }
            set { SetValue(CalloutHeightProperty, value); }
        }

        /// <summary>
        /// Identifies the CalloutOffset dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutOffsetProperty =
            DependencyProperty.Register("CalloutOffset", typeof(double), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CalloutOffset
        {
            get { return (double)GetValue(CalloutOffsetProperty); }
            set { SetValue(CalloutOffsetProperty, value); }
        }

        /// <summary>
        /// Identifies the CalloutEdge dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutEdgeProperty =
            DependencyProperty.Register("CalloutEdge", typeof(Dock), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(Dock.Left, FrameworkPropertyMetadataOptions.AffectsRender));

        public Dock CalloutEdge
        {
            get { return (Dock)GetValue(CalloutEdgeProperty); }
            set { SetValue(CalloutEdgeProperty, value); }
        }

        /// <summary>
        /// Identifies the CalloutPlacement dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutPlacementProperty =
            DependencyProperty.Register("CalloutPlacement", typeof(PlacementMode), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(PlacementMode.Bottom,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnCalloutPlacementChanged));

        public PlacementMode CalloutPlacement
        {
            get { return (PlacementMode)GetValue(CalloutPlacementProperty); }
            set { SetValue(CalloutPlacementProperty, value); }
        }

        private static void OnCalloutPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CalloutBorder)d).OnCalloutPlacementChanged(e);
        }

        /// <summary>
        /// Overridable method called when the CalloutPlacement property is changed. This can be used to set
        /// initial conditions (ie: Padding) based on the callout.
        /// </summary>
        protected virtual void OnCalloutPlacementChanged(DependencyPropertyChangedEventArgs e)
        {
            // While CalloutPlacementType is None, a placement change does nothing, so set the type
            // before the placement.
            switch (CalloutPlacementType)
            {
                case CalloutPlacementType.LeftRight:
                    // Only Right and Left are handled here; other placements leave Padding and
                    // CalloutEdge as they were.
                    switch ((PlacementMode)e.NewValue)
                    {
                        case PlacementMode.Right:
                            // Reserves the left side for the pointer: the callout width plus a
                            // fixed 9.0 gap, so content is not drawn under the pointer. This
                            // replaces any Padding set earlier.
                            Padding = new Thickness(CalloutWidth + 9.0, 0.0, 0.0, 0.0);
                            CalloutEdge = Dock.Left;
                            break;

                        case PlacementMode.Left:
                            Padding = new Thickness(0.0, 0.0, CalloutWidth + 9.0, 0.0);
                            CalloutEdge = Dock.Right;
                            break;
                    }
                    break;

                case CalloutPlacementType.TopBottom:
                    switch ((PlacementMode)e.NewValue)
                    {
                        case PlacementMode.Bottom:
                            // Child must be set before this runs, otherwise this line throws a
                            // NullReferenceException. Bottom clears any shift set by an earlier
                            // Top placement.
                            Child.RenderTransform = null;
                            CalloutEdge = Dock.Top;
                            break;

                        case PlacementMode.Top:
                            // Shifts the content up by the callout height so it stays clear of the
                            // pointer drawn on the bottom edge. With the default height of 15, the
                            // content moves up 15 units.
                            Child.RenderTransform = new TranslateTransform(0.0, CalloutHeight * -1.0);
                            CalloutEdge = Dock.Bottom;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Identifies the CalloutPlacementType dependency property
        /// </summary>
        public static readonly DependencyProperty CalloutPlacementTypeProperty =
            DependencyProperty.Register("CalloutPlacementType", typeof(CalloutPlacementType), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(CalloutPlacementType.None, FrameworkPropertyMetadataOptions.AffectsRender, OnCalloutPlacementTypeChanged));

        public CalloutPlacementType CalloutPlacementType
        {
            get { return (CalloutPlacementType)GetValue(CalloutPlacementTypeProperty); }
            set { SetValue(CalloutPlacementTypeProperty, value); }
        }

        private static void OnCalloutPlacementTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CalloutBorder)d).OnCalloutPlacementTypeChanged(e);
        }

        /// <summary>
        /// Overridable method called when the CalloutPlacementType property is changed.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCalloutPlacementTypeChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void GenerateBackgroundGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius)
        {
            GenerateGeometry(ctx, rect, cornerRadius, false);
        }

        protected override void GenerateOuterBorderGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius, Thickness borderThickness)
        {
            GenerateGeometry(ctx, rect, cornerRadius, true);
        }

        protected override void GenerateInnerBorderGeometry(StreamGeometryContext ctx, Rect rect, CornerRadius cornerRadius)
        {
            GenerateGeometry(ctx, rect, cornerRadius, false);
        }

        /// <summary>
        /// Builds one closed figure that goes clockwise from the top-left corner. The pointer is
        /// drawn inline at its edge, so the order of edges here must match each ICalloutEdge's
        /// vertex order.
        /// </summary>
        private void GenerateGeometry(StreamGeometryContext ctx, Rect totalRect,
           CornerRadius cornerRadius, bool isOuterBorder)
        {
            Size calloutSize = new Size(CalloutWidth, CalloutHeight);
            Thickness borderThickness = BorderThickness;
            Dock calloutEdge = CalloutEdge;

            // determine edge thickness and adjust total rect size by thickness and border
            ICalloutEdge edge = CreateCalloutEdge(calloutEdge);
            double edgeThickness = edge.GetEdgeThickness(borderThickness);
            Size calloutSizeWithBorder = edge.GetSizeWithBorder(edgeThickness, calloutSize);

            // Shrinks the body so that the pointer plus its stroke fits inside the rect the base
            // class passes in.
            edge.ResizeTotalRect(ref totalRect, calloutSizeWithBorder);

            // The outer border outline uses the enlarged pointer so its stroke encloses the fill.
            // The background and the inner border keep the plain pointer size.
            if (isOuterBorder)
            {
                calloutSize = calloutSizeWithBorder;
            }

            double top = totalRect.Top;
            double right = totalRect.Right;
            double bottom = totalRect.Bottom;
            double left = totalRect.Left;

            Point radiusXBy2_Start = new Point(left, top + cornerRadius.TopLeft);
            Point radiusYBy2_Start = new Point(left + cornerRadius.TopLeft, top);
            Point radiusXBy2_End = new Point(right - cornerRadius.TopRight, top);
            Point radiusYBy2_End = new Point(right, top + cornerRadius.TopRight);
            Point radiusYBy2_End2 = new Point(right, bottom - cornerRadius.BottomRight);
            Point radiusXBy2_End2 = new Point(right - cornerRadius.BottomRight, bottom);
            Point radiusXBy2_End3 = new Point(left + cornerRadius.BottomLeft, bottom);
            Point radiusYBy2_Start3 = new Point(left, bottom - cornerRadius.BottomLeft);

            // start at first corner
            ctx.BeginFigure(radiusYBy2_Start, true /* is filled */, true /* is closed */);

            // insert callout data into proper figure
            if (calloutEdge == Dock.Top)
            {
                double offset = CalloutOffset;
                switch (CalloutPlacement)
                {
                    case PlacementMode.Bottom:
                        break;

                    case PlacementMode.Right:
                        // For Right, the offset is measured back from the far end of the edge. For
                        // example, with a width of 200 and an offset of 30, the pointer base
                        // starts at 170.
                        offset = totalRect.Width - offset;
                        break;

                    case PlacementMode.Center:
                        // Centers the pointer, moved by an extra fixed 2.5, and then applies the
                        // offset as a nudge. For example, with a width of 200, a callout width of
                        // 15 and an offset of 0, the result is 100 - 7.5 - 2.5 = 90.
                        offset = (totalRect.Width / 2) - (CalloutWidth / 2) - 2.5 + offset;
                        break;
                }

                edge.GenerateCalloutGeometry(ctx, totalRect, cornerRadius,
                    calloutSize, calloutSizeWithBorder, offset);
            }

            // move to next corner and draw edge to next arc
            ctx.LineTo(radiusXBy2_End, true /* is stroked */, false /* is smooth join */);

            // draw arc to next edge
            if (!IsZero(cornerRadius.TopRight))
            {
                ctx.ArcTo(radiusYBy2_End,
                    new Size(cornerRadius.TopRight, cornerRadius.TopRight), 0.0 /* rotation angle */,
                    false /* is large arc */, SweepDirection.Clockwise,
                    true /* is stroked */, false /* is smooth join */);
            }

            if (calloutEdge == Dock.Right)
            {
                double offset = CalloutOffset;
                switch (CalloutPlacement)
                {
                    case PlacementMode.Bottom:
                        // On vertical edges, Bottom counts the offset up from the bottom. Other
                        // placements, including Top, use the raw offset from the top.
                        offset = totalRect.Height - offset;
                        break;

                    case PlacementMode.Center:
                        // Same centering rule as on the horizontal edges, using the callout
                        // height. For example, with a height of 100, a callout height of 15 and an
                        // offset of 0, the result is 50 - 7.5 - 2.5 = 40.
                        offset = totalRect.Height / 2 - (CalloutHeight / 2) - 2.5 + offset;
                        break;
                }

                edge.GenerateCalloutGeometry(ctx, totalRect,
                    cornerRadius, calloutSize, calloutSizeWithBorder, offset);
            }

            // draw edge to next arc
            ctx.LineTo(radiusYBy2_End2, true /* is stroked */, false /* is smooth join */);

            // draw arc to next edge
            if (!IsZero(cornerRadius.BottomRight))
            {
                ctx.ArcTo(radiusXBy2_End2,
                    new Size(cornerRadius.BottomRight, cornerRadius.BottomRight),
                    0.0 /* rotation angle */, false /* is large arc */, SweepDirection.Clockwise,
                    true /* is stroked */, false /* is smooth join */);
            }

            if (calloutEdge == Dock.Bottom)
            {
                double offset = CalloutOffset;
                switch (CalloutPlacement)
                {
                    case PlacementMode.Bottom:
                        break;

                    case PlacementMode.Right:
                        offset = totalRect.Width - offset;
                        break;

                    case PlacementMode.Center:
                        offset = totalRect.Width / 2 - (CalloutWidth / 2) - 2.5 + offset;
                        break;
                }

                edge.GenerateCalloutGeometry(ctx, totalRect, cornerRadius,
                    calloutSize, calloutSizeWithBorder, offset);
            }

            // draw edge to next arc
            ctx.LineTo(radiusXBy2_End3, true /* is stroked */, false /* is smooth join */);

            // draw arc to next edge
            if (!IsZero(cornerRadius.BottomLeft))
            {
                ctx.ArcTo(radiusYBy2_Start3,
                    new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 0.0 /* rotation angle */,
                    false /* is large arc */, SweepDirection.Clockwise,
                    true /* is stroked */, false /* is smooth join */);
            }

            if (calloutEdge == Dock.Left)
            {
                double offset = CalloutOffset;
                switch (CalloutPlacement)
                {
                    case PlacementMode.Bottom:
                        offset = totalRect.Height - offset;
                        break;

                    case PlacementMode.Center:
                        offset = (totalRect.Height / 2) - (CalloutHeight / 2) - 2.5 + offset;
                        break;
                }

                edge.GenerateCalloutGeometry(ctx, totalRect, cornerRadius,
                    calloutSize, calloutSizeWithBorder, offset);
            }

            // draw edge back to start corner
            ctx.LineTo(radiusXBy2_Start, true /* is stroked */, false /* is smooth join */);

            // draw arc to end of begin figure
            if (!IsZero(cornerRadius.TopLeft))
            {
                ctx.ArcTo(radiusYBy2_Start,
                    new Size(cornerRadius.TopLeft, cornerRadius.TopLeft), 0.0 /* rotation angle */,
                    false /* is large arc */, SweepDirection.Clockwise,
                    true /* is stroked */, false /* is smooth join */);
            }
        }

        /// <summary>
        /// Per-edge strategy. It chooses which border side sets the pointer's stroke thickness, how
        /// far the pointer grows to cover that stroke, how the body rect shrinks, and the three
        /// pointer vertices.
        /// </summary>
        private interface ICalloutEdge
        {
            double GetEdgeThickness(Thickness thickness);
            Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize);

            void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect,
                CornerRadius cornerRadius, Size calloutSize, Size calloutSizeWithBorder, double calloutOffset);

            void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder);
        }

        public class RightCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Left;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                double T = calloutBorderThickness;
                // Tw is the hypotenuse of T and Th, the distance the slanted side moves out for
                // stroke thickness T. The pointer is grown by Tw - T and keeps its aspect ratio.
                // For example, with T=1 and a 15x15 pointer, Th=2, Tw≈2.236 and the size becomes
                // ≈16.236 square. A zero callout height divides by zero here.
                double Th = (T * calloutSize.Width) / (calloutSize.Height * 0.5);
                double Tw = Math.Sqrt(T * T + Th * Th);
                double scale = (calloutSize.Width + Tw - calloutBorderThickness);

                return new Size(scale, (scale * calloutSize.Height) / calloutSize.Width);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                // Clamped at zero, like the left side, so a rect narrower than the pointer does
                // not get a negative width.
                totalRect.Width = Math.Max(0.0, totalRect.Width - calloutSizeWithBorder.Width);
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect,
                CornerRadius cornerRadius, Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                // Centers the plain pointer inside the enlarged one, so both outlines share one
                // tip axis. The offset is not added to totalRect.Top.
                double baseOffset = calloutOffset + calloutSizeWithBorder.Height * 0.5 - calloutSize.Height * 0.5;

                Point calloutVertexBase = new Point(totalRect.Right, baseOffset);
                Point calloutVertexTip = new Point(totalRect.Right + calloutSize.Width, baseOffset + calloutSize.Height * 0.5);
                Point calloutVertexBase2 = new Point(totalRect.Right, baseOffset + calloutSize.Height);

                // These vertices run top to bottom because the right edge is traced downward in
                // the clockwise outline.
                ctx.LineTo(calloutVertexBase, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexTip, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexBase2, true /* is stroked */, false /* is smooth join */);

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
                double T = calloutBorderThickness;
                double Th = (T * calloutSize.Width) / (calloutSize.Height * 0.5);
                double Tw = Math.Sqrt(T * T + Th * Th);
                double scale = (calloutSize.Width + Tw - calloutBorderThickness);

                return new Size(scale, (scale * calloutSize.Height) / calloutSize.Width);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                totalRect.X += calloutSizeWithBorder.Width;
                // Clamped at zero so a very narrow border does not give the Rect a negative width,
                // which would throw.
                totalRect.Width = Math.Max(0.0, totalRect.Width - calloutSizeWithBorder.Width);
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect,
                CornerRadius cornerRadius, Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                double baseOffset = calloutOffset + calloutSizeWithBorder.Height * 0.5 - calloutSize.Height * 0.5;

                // callout on the left edge
                Point calloutVertexBase = new Point(totalRect.Left, baseOffset);
                Point calloutVertexTip = new Point(totalRect.Left - calloutSize.Width, baseOffset + calloutSize.Height * 0.5);
                Point calloutVertexBase2 = new Point(totalRect.Left, baseOffset + calloutSize.Height);

                // This runs while tracing the left edge upward, yet the order goes from the lower
                // base to the tip to the upper base.
                ctx.LineTo(calloutVertexBase2, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexTip, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexBase, true /* is stroked */, false /* is smooth join */);
            }
        }

        private class TopCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Top;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                double T = calloutBorderThickness;
                double Th = (T * calloutSize.Height) / (calloutSize.Width * 0.5);
                double Tw = Math.Sqrt(T * T + Th * Th);
                double scale = (calloutSize.Height + Tw - calloutBorderThickness);

                return new Size((scale * calloutSize.Width) / calloutSize.Height, scale);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                totalRect.Y += calloutSizeWithBorder.Height;
                // Clamped at zero so a border shorter than the pointer does not get a negative
                // height.
                totalRect.Height = Math.Max(0.0, totalRect.Height - calloutSizeWithBorder.Height);
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect,
                CornerRadius cornerRadius, Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                // The offset is measured from the end of the top-left corner arc. Half the growth
                // of the enlarged pointer is added so the plain and enlarged pointers share one
                // center line.
                double baseOffset = calloutOffset + totalRect.Left + cornerRadius.TopLeft + (calloutSizeWithBorder.Width - calloutSize.Width) * 0.5;

                // callout on the top edge
                Point calloutVertexBase = new Point(baseOffset, totalRect.Top);
                Point calloutVertexTip = new Point(baseOffset + calloutSize.Width * 0.5, totalRect.Top - calloutSize.Height);
                Point calloutVertexBase2 = new Point(baseOffset + calloutSize.Width, totalRect.Top);

                ctx.LineTo(calloutVertexBase, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexTip, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexBase2, true /* is stroked */, false /* is smooth join */);
            }
        }

        private class BottomCallout : ICalloutEdge
        {
            public double GetEdgeThickness(Thickness thickness)
            {
                return thickness.Top;
            }

            public Size GetSizeWithBorder(double calloutBorderThickness, Size calloutSize)
            {
                double T = calloutBorderThickness;
                double Th = (T * calloutSize.Height) / (calloutSize.Width * 0.5);
                double Tw = Math.Sqrt(T * T + Th * Th);
                double scale = (calloutSize.Height + Tw - calloutBorderThickness);

                return new Size((scale * calloutSize.Width) / calloutSize.Height, scale);
            }

            public void ResizeTotalRect(ref Rect totalRect, Size calloutSizeWithBorder)
            {
                totalRect.Height = Math.Max(0.0, totalRect.Height - calloutSizeWithBorder.Height);
            }

            public void GenerateCalloutGeometry(StreamGeometryContext ctx, Rect totalRect,
                CornerRadius cornerRadius, Size calloutSize, Size calloutSizeWithBorder, double calloutOffset)
            {
                // This also measures from the top-left corner radius even though the bottom edge
                // is traced right to left.
                double baseOffset = calloutOffset + totalRect.Left + cornerRadius.TopLeft + (calloutSizeWithBorder.Width - calloutSize.Width) * 0.5;

                // callout on the bottom edge
                Point calloutVertexBase = new Point(baseOffset, totalRect.Bottom);
                Point calloutVertexTip = new Point(baseOffset + calloutSize.Width * 0.5, totalRect.Bottom + calloutSize.Height);
                Point calloutVertexBase2 = new Point(baseOffset + calloutSize.Width, totalRect.Bottom);

                ctx.LineTo(calloutVertexBase2, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexTip, true /* is stroked */, false /* is smooth join */);
                ctx.LineTo(calloutVertexBase, true /* is stroked */, false /* is smooth join */);
            }
        }

        /// <summary>
        /// A new strategy object is created for every geometry pass. Any value outside the four
        /// Dock values throws.
        /// </summary>
        private ICalloutEdge CreateCalloutEdge(Dock calloutEdge)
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
                    throw new System.InvalidOperationException("Callout border not supported for edge: " + calloutEdge);
            }
        }
    }

}
