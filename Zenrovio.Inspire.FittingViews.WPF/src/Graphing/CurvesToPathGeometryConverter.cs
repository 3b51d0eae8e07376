using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a two curves into a path geometry.
    /// </summary>
    public class CurvesToPathGeometryConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts multiple curves into a PathGeometry and uses passed
        /// in GraphControl to convert nodes in curve from data to pixel space.
        /// Curve1 will be drawn from left to right.  Curve2 will be drawn 
        /// from right to left.
        /// </summary>
        /// <param name="values">An array of input values.  values[0] must 
        /// be a GraphControl object.  values[1] must be a SortedList(Int32,Double)
        /// object that represents the first curve to convert.
        /// values[2] must be a SortedList(Int32,Double)
        /// object that represents the second curve to convert.</param>
        /// <param name="targetType">Ignored. Defaults to a PathGeometry.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>A PathGeometry enclosing the area between the curves.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The geometry is built before any checks, so every early return hands back an empty
            // figure instead of null.
            PathSegmentCollection psc = new PathSegmentCollection();

            PathFigure pf = new PathFigure();
            pf.Segments = psc;

            PathGeometry pg = new PathGeometry();
            pg.Figures = new PathFigureCollection();
            pg.Figures.Add(pf);

            if (values.Length < 3)
            {
                return pg;
            }

            GraphControl gc = GraphControl.FindOuterGraphControl(values[0] as DependencyObject);
            if (gc == null)
            {
                return pg;
            }

            SortedList<Int32, Double> data1 = values[1] as SortedList<Int32, Double>;
            if (data1 == null)
            {
                return pg;
            }

            SortedList<Int32, Double> data2 = values[2] as SortedList<Int32, Double>;
            if (data2 == null)
            {
                return pg;
            }

            IAxis xAxis = gc.XAxis;
            IAxis yAxis = gc.YAxis;

            int nodeCount = data1.Count;

            bool firstPoint = true;
            // The first curve is drawn forward: its first node becomes the start point and the
            // rest become line segments. If the first curve is empty, the start point stays at its
            // default and the figure is not closed.
            foreach (KeyValuePair<Int32, double> kvp in data1)
            {
                // Convert point to pixels
                Point p = new Point(xAxis.ToPix(kvp.Key), yAxis.ToPix(kvp.Value));
                if (firstPoint)
                {
                    firstPoint = false;
                    pf.StartPoint = p;
                    pf.IsClosed = true;
                }
                else
                {
                    psc.Add(new LineSegment(p, true));
                }
            }

            // Each node of the second curve is inserted at the same index right after the first
            // curve's segments, so its ascending nodes end up in reverse order. For example, x of
            // 1, 2, 3 is drawn as 3, 2, 1, which traces back along the lower edge and closes the
            // band.
            int origCount = psc.Count;
            foreach (KeyValuePair<Int32, double> kvp in data2)
            {
                // Convert point to pixels
                Point p = new Point(xAxis.ToPix(kvp.Key), yAxis.ToPix(kvp.Value));
                psc.Insert(origCount, new LineSegment(p, true));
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
