/*
 * Builds a Rect at the origin from the first two values of a multi-binding, taken as width then
 * height. Any extra values are ignored. ConvertBack throws, so the binding can only be one-way.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class WidthAndHeightToRectConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length < 2 ||
                values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // The "as double?" conversion gives null for a boxed value that is not a double, such
            // as an int, and that input then yields UnsetValue. For example, {120.0, 40.0} becomes
            // Rect(0,0,120,40).
            var width = values[0] as double?;
            var height = values[1] as double?;
            if (!width.HasValue || !height.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

            return new Rect(0, 0, width.Value, height.Value);
        }

        
        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
