// The program's graph library, as Zenrovio.Inspire.TechnicalToolbox uses it.
using System;
using System.Collections.Generic;

namespace Zenrovio.Graphing.GraphControl
{
    /// <summary>
    /// A line across the plot at a value of its axis, with an optional label.
    /// </summary>
    public partial class GridLine
    {
        public GridLine()
        {
            LineStyle = new LineStyle();
            Visible = true;
        }

        public GridLine(double value, LineStyle lineStyle, GridLineLabel label, bool visible)
        {
            Value = value;
            LineStyle = lineStyle;
            Label = label;
            Visible = visible;
        }

        public double Value { get; set; }
        public LineStyle LineStyle { get; set; }
        public GridLineLabel Label { get; set; }
        public bool Visible { get; set; }
    }

    public class GridLines : List<GridLine>
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// One axis of the graph: its range, scale, grid lines and label.
    /// </summary>
    public partial class Axis
    {
        public GridLines GridLines { get; set; } = new GridLines();
        public AxisLabel Label { get; set; } = new AxisLabel();
        public bool Visible { get; set; } = true;
        public bool Reversed { get; set; }
        public bool Logarithmic { get; set; }
        public double Min
        {
            get { return _min; }
            set { SetMin(value); }
        }

        public double Max
        {
            get { return _max; }
            set { SetMax(value); }
        }

        /// <summary>
        /// Where <paramref name="value"/> lies along the axis: 0 at the start, 1 at the end (the
        /// ends swap when reversed). NaN when the value or the range cannot be placed, e.g. a
        /// value at or below zero on a logarithmic axis.
        /// </summary>
        internal double ToFraction(double value)
        {
            double min = Min, max = Max;
            if (Logarithmic)
            {
                if (value <= 0 || min <= 0 || max <= 0)
                {
                    return double.NaN;
                }
                value = Math.Log10(value);
                min = Math.Log10(min);
                max = Math.Log10(max);
            }
            if (max == min || double.IsNaN(value) || double.IsInfinity(value))
            {
                return double.NaN;
            }

            double fraction = (value - min) / (max - min);
            return Reversed ? 1 - fraction : fraction;
        }
    }

    public class XAxis : Axis
    {
    }

    public class YAxis : Axis
    {
    }
}
