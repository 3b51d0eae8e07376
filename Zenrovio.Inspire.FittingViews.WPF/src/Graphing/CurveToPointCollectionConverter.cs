using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a curve into a PointCollection object that is
    /// meant to be bound to a Line or Polyline object.
    /// </summary>
    public class CurveToPointCollectionConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts a set of values to a PointCollection and uses passed
        /// in GraphControl to convert nodes in curve from data to pixel space.
        /// </summary>
        /// <param name="values">An array of input values.  values[0] must 
        /// be a GraphControl object.  values[1] must be a SortedList(Int32,Double)
        /// object that represents the curve to convert.</param>
        /// <param name="targetType">Ignored. Defaults to a PointCollection.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>A PointCollection representing the curve.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // On every invalid input an empty collection is returned instead of throwing, so the
            // bound line simply draws nothing.
            PointCollection pc = new PointCollection();

            if (values.Length < 2)
            {
                return pc;
            }

            GraphControl gc = GraphControl.FindOuterGraphControl(values[0] as DependencyObject);
            if (gc == null)
            {
                return pc;
            }

            // The type check also rejects null, since "is" is false for null.
            if (!(values[1] is SortedList<Int32, Double>))
            {
                return pc;
            }
            SortedList<Int32, Double> data = (SortedList<Int32, Double>)values[1];
            if (data == null)
            {
                return pc;
            }

            int nodeCount = data.Count;

            IAxis xAxis = gc.XAxis;
            IAxis yAxis = gc.YAxis;

            // SortedList walks the keys in ascending order, so points run from left to right along
            // the x axis, with the integer key as x and the value as y.
            foreach (KeyValuePair<int, double> kvp in data)
            {
                double xPix = xAxis.ToPix(kvp.Key);
                double yPix = yAxis.ToPix(kvp.Value);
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
