/*
 * Draws a filled pie wedge as a Shape, building its geometry afresh whenever WPF asks for
 * DefiningGeometry. The circle is the largest one that fits the width and height, centred in the
 * element. The figure runs from the centre to the start point on the rim, arcs clockwise by the
 * sweep, and closes back to the centre.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Pie wedge filling the element's bounds: a circle sector of Angle degrees whose first edge
    /// lies RotationAngle degrees clockwise from twelve o'clock.
    /// </summary>
    public class PieSlice : Shape
    {
        /// <summary>
        /// AffectsRender makes a change of Angle or RotationAngle redraw the wedge.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // An explicit Width or Height wins over the laid-out size; example 100 by 60 gives
                // radius 30 centred at (50, 30).
                double width = double.IsNaN(Width) ? ActualWidth : Width;
                double height = double.IsNaN(Height) ? ActualHeight : Height;
                double radius = Math.Min(width, height) / 2.0;
                var center = new Point(width / 2.0, height / 2.0);

                var geometry = new StreamGeometry();
                // A zero-sized element or a non-positive Angle yields an empty geometry, so
                // nothing is drawn.
                if (radius <= 0.0 || Angle <= 0.0)
                {
                    return geometry;
                }

                // A full circle cannot be one arc, so the sweep stops just short of 360 degrees.
                double sweep = Math.Min(Angle, 359.99);
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    ctx.BeginFigure(center, true, true);
                    ctx.LineTo(PointOnCircle(center, radius, RotationAngle), true, false);
                    // The large-arc flag must be set above 180 degrees; for Angle 270, WPF would
                    // otherwise take the short 90-degree arc between the same two points.
                    ctx.ArcTo(PointOnCircle(center, radius, RotationAngle + sweep), new Size(radius, radius), 0.0,
                        sweep > 180.0, SweepDirection.Clockwise, true, false);
                }
                // A frozen geometry can no longer be changed.
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Measures angles clockwise from twelve o'clock, because screen y grows downward: 0
        /// degrees gives (cx, cy - r) and 90 gives (cx + r, cy).
        /// </summary>
        private static Point PointOnCircle(Point center, double radius, double angleInDegrees)
        {
            double radians = angleInDegrees * Math.PI / 180.0;
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }
    }
}
