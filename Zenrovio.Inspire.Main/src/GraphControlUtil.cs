/*
 * Converts points between graph coordinates and device pixels for a GraphControl using its axis
 * scaling over the plot rectangle, and compares graph points for exact equality.
 */
using System;
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

public static class GraphControlUtil
{
    /// <summary>
    /// The int casts truncate pixel results toward zero, so 12.9 becomes 12.
    /// </summary>
    public static Point Graph2Device(GraphControl graphControl, PointF graphPoint)
    {
        EnsureGraphRectangleIsValid(graphControl);
        return new Point((int)graphControl.XAxis.ScaleValue(graphControl.GraphRectangle, graphPoint.X, ScaleDirection.InputOutput),
            (int)graphControl.YAxis.ScaleValue(graphControl.GraphRectangle, graphPoint.Y, ScaleDirection.InputOutput));
    }

    /// <summary>
    /// Scales in the OutputInput direction, the reverse of Graph2Device, and keeps fractional graph
    /// values as float.
    /// </summary>
    public static PointF Device2Graph(GraphControl graphControl, Point devicePoint)
    {
        EnsureGraphRectangleIsValid(graphControl);
        return new PointF((float)graphControl.XAxis.ScaleValue(graphControl.GraphRectangle, devicePoint.X, ScaleDirection.OutputInput),
            (float)graphControl.YAxis.ScaleValue(graphControl.GraphRectangle, devicePoint.Y, ScaleDirection.OutputInput));
    }

    /// <summary>
    /// When GraphRectangle is empty, the control is drawn once into a temporary bitmap of its own
    /// size before the scaling is read. The bitmap is disposed right after drawing.
    /// </summary>
    private static void EnsureGraphRectangleIsValid(GraphControl graphControl)
    {
        if (graphControl.GraphRectangle.IsEmpty)
        {
            using (Bitmap bitmap = new Bitmap(graphControl.Width, graphControl.Height))
            {
                graphControl.DrawToBitmap(bitmap, new Rectangle(0, 0, graphControl.Width, graphControl.Height));
            }
        }
    }

    /// <summary>
    /// Uses float.Equals, so values must match exactly. Unlike ==, this treats NaN as equal to NaN.
    /// </summary>
    public static bool PointFsAreEqual(PointF p1, PointF p2)
    {
        return p1.X.Equals(p2.X) && p1.Y.Equals(p2.Y);
    }
}
