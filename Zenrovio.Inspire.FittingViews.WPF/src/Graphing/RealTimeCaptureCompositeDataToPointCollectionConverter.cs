using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a RealTimeCaptureCompositeData into a PointCollection object that is
    /// meant to be bound to a Line or Polyline object.
    /// </summary>
    public class RealTimeCaptureCompositeDataToPointCollectionConverter : IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// Selects which Y series to plot; the count check below returns an empty line when this
        /// index is at or past YDataPointCount.
        /// </summary>
        public Int32 YDataPointsIndex { get; set; }

        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// Converts a set of values to a PointCollection and uses passed
        /// in GraphControl to convert a real time capture composite data from data to pixel space.
        /// </summary>
        /// <param name="values">An array of input values.  values[0] must 
        /// be a GraphControl object.  values[1] must be a RealTimeCaptureCompositeData
        /// object. The passed in RealTimeCaptureCompositeData object must have average data points.
        /// values[2] should be a Side.</param>
        /// <param name="targetType">Ignored. Defaults to a PointCollection.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>A PointCollection representing real time capture composite data.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            PointCollection pc = new PointCollection();

            // The values must be at least three in number and of the right types, or an empty
            // collection is returned; values[0] can be any element inside a GraphControl, not only
            // the control itself.
            if (values.Length < 3 || !(values[0] is DependencyObject) || !(values[1] is RealTimeCaptureCompositeData) || !(values[2] is Side))
            {
                return pc;
            }

            GraphControl gc = GraphControl.FindOuterGraphControl(values[0] as DependencyObject);
            if (gc == null)
            {
                return pc;
            }

            IAxis xAxis = gc.XAxis;
            IAxis yAxis = gc.YAxis;

            RealTimeCaptureCompositeData compositeData = (RealTimeCaptureCompositeData)values[1];
            // Any side other than Right selects the left data.
            RealTimeCaptureData captureData = ((Side)values[2] == Side.Right) ? compositeData.RightData : compositeData.LeftData;
            if (captureData == null)
            {
                return pc;
            }
            if (captureData.YDataPointCount <= YDataPointsIndex)
            {
                return pc;
            }

            Double[] xPoints = captureData.XDataPoints;
            Double[] yPoints = captureData.GetYDataPoints(YDataPointsIndex).YAveragePoints;
            if (xPoints == null || yPoints == null)
            {
                return pc;
            }

            // The node count comes from the x array alone, so the average points must be at least
            // as long as the x points.
            Int32 nodeCount = xPoints.GetLength(0);
            for (Int32 i = 0; i < nodeCount; i++)
            {
                Double xPix = xAxis.ToPix(xPoints[i]);
                Double yPix = yAxis.ToPix(yPoints[i]);
                pc.Add(new Point(xPix, yPix));
            }
            return pc;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
