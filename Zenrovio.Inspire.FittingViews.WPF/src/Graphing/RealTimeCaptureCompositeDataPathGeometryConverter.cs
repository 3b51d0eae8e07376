using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a RealTimeCaptureCompositeData into a path geometry.
    /// </summary>
    public class RealTimeCaptureCompositeDataPathGeometryConverter : IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// Selects which Y series the band encloses; an index at or past YDataPointCount gives an
        /// empty geometry.
        /// </summary>
        public Int32 YDataPointsIndex { get; set; }

        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// Converts a RealTimeCaptureCompositeData into a PathGeometry
        /// and uses passed in GraphControl to convert nodes in curve from data to pixel space.
        /// The minimum points will be drawn from left to right.  The maximum points will be drawn 
        /// from right to left.
        /// </summary>
        /// <param name="values">An array of input values.  values[0] must 
        /// be a GraphControl object.  values[1] must be a RealTimeCaptureCompositeData object. 
        /// The RealTimeCaptureCompositeData must have maximum and minimum data points. 
        /// values[2] should be a Side.</param>
        /// <param name="targetType">Ignored. Defaults to a PathGeometry.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>A PathGeometry enclosing the area between the minimum and maximum points.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter,
            System.Globalization.CultureInfo culture)
        {
            PathSegmentCollection psc = new PathSegmentCollection();

            PathFigure pf = new PathFigure();
            pf.Segments = psc;

            PathGeometry pg = new PathGeometry();
            pg.Figures = new PathFigureCollection();
            pg.Figures.Add(pf);

            if (values.Length < 3 || !(values[0] is DependencyObject) || !(values[1] is RealTimeCaptureCompositeData) || !(values[2] is Side))
            {
                return pg;
            }

            GraphControl gc = GraphControl.FindOuterGraphControl(values[0] as DependencyObject);
            if (gc == null)
            {
                return pg;
            }

            IAxis xAxis = gc.XAxis;
            IAxis yAxis = gc.YAxis;

            RealTimeCaptureCompositeData compositeData = (RealTimeCaptureCompositeData)values[1];
            RealTimeCaptureData captureData =
                ((Side)values[2] == Side.Right) ? compositeData.RightData : compositeData.LeftData;
            if (captureData == null)
            {
                return pg;
            }
            if (captureData.YDataPointCount <= YDataPointsIndex)
            {
                return pg;
            }

            Double[] xPoints = captureData.XDataPoints;
            if (xPoints == null)
            {
                return pg;
            }
            // Both the minimum and maximum arrays are indexed up to this count, so each must be at
            // least as long as the x points.
            Int32 nodeCount = xPoints.GetLength(0);

            Double[] yMinPoints = captureData.GetYDataPoints(YDataPointsIndex).YMinimumPoints;
            Double[] yMaxPoints = captureData.GetYDataPoints(YDataPointsIndex).YMaximumPoints;
            // With no nodes there is no start point to set, so an empty figure is returned instead
            // of one with a default origin.
            if (yMinPoints == null || yMaxPoints == null || nodeCount == 0)
            {
                return pg;
            }

            // The outline runs forward along the minimum points and then backward along the
            // maximum points, closing into a band. For three nodes that is min 0, min 1, min 2,
            // max 2, max 1, max 0.
            pf.StartPoint = new Point(xAxis.ToPix(xPoints[0]), yAxis.ToPix(yMinPoints[0]));
            pf.IsClosed = true;
            for (Int32 i = 1; i < nodeCount; i++)
            {
                psc.Add(new LineSegment(new Point(xAxis.ToPix(xPoints[i]), yAxis.ToPix(yMinPoints[i])), true));
            }
            for (Int32 i = nodeCount - 1; i >= 0; i--)
            {
                psc.Add(new LineSegment(new Point(xAxis.ToPix(xPoints[i]), yAxis.ToPix(yMaxPoints[i])), true));
            }

            return pg;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Throws NotImplementedException when called.</returns>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
