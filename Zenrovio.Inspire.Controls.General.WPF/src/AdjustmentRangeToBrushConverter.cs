/*
 * Builds a vertical LinearGradientBrush from four doubles in a multi-binding: range minimum, range
 * maximum, selection start and selection stop. Convert turns the selection ends into fractions of
 * the range and sets paired gradient stops there, so each colour property paints its own band.
 * ConvertBack throws, so the binding works one way only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class AdjustmentRangeToBrushConverter : IMultiValueConverter
    {
        public Color MinColor { get; set; }
        public Color SelectionStartOutsideColor { get; set; }
        public Color SelectionInsideColor { get; set; }
        public Color SelectionEndOutsideColor { get; set; }
        public Color MaxColor { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If any bound value is not a double, such as a value not yet resolved, the result is
            // null and no brush is drawn.
            if (!values.All(o => o is double)) return null;

            double min = (double)values[0];
            double max = (double)values[1];
            double selectionStart = (double)values[2];
            double selectionStop = (double)values[3];
            // These are offsets from 0 to 1 along the brush; for example min 0, max 100, start 20
            // and stop 60 give 0.2 and 0.6.
            double selectionStartPercent = (selectionStart - min) / (max - min);
            double selectionStopPercent = (selectionStop - min) / (max - min);

            // The gradient runs from top to bottom. Two stops at one offset make a hard edge, so
            // with the example above MinColor fills 0 to 0.2 flat. It then shades through
            // SelectionInsideColor at the midpoint 0.4 to SelectionEndOutsideColor at 0.6, and
            // MaxColor fills the rest.
            return new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1),
                GradientStops = new GradientStopCollection
                {
                    new GradientStop(MinColor, 0),
                    new GradientStop(MinColor, selectionStartPercent),
                    new GradientStop(SelectionStartOutsideColor, selectionStartPercent),
                    new GradientStop(SelectionInsideColor, selectionStartPercent + ((selectionStopPercent - selectionStartPercent) / 2)),
                    new GradientStop(SelectionEndOutsideColor, selectionStopPercent),
                    new GradientStop(MaxColor, selectionStopPercent),
                    new GradientStop(MaxColor, 1)
                }
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) { throw new NotSupportedException(); }
    }
}
