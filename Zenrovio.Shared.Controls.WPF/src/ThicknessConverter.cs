/*
 * Builds a Thickness from bound doubles using shorthand: one value for all sides, two for
 * horizontal then vertical, four for left, top, right, bottom.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var doubles = values.OfType<double>().ToArray();
            // Any value that is not a double, such as null or an int, makes the whole result
            // UnsetValue.
            if (doubles.Length != values.Length)
                return DependencyProperty.UnsetValue;

            switch (doubles.Length)
            {
                case 1:
                    return new Thickness(doubles[0], doubles[0], doubles[0], doubles[0]);

                case 2:
                    // Example: [4, 8] gives left 4, top 8, right 4, bottom 8.
                    return new Thickness(doubles[0], doubles[1], doubles[0], doubles[1]);

                case 4:
                    return new Thickness(doubles[0], doubles[1], doubles[2], doubles[3]);

                default:
                    // Zero, three or more than four values give UnsetValue.
                    return DependencyProperty.UnsetValue;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
