/*
 * Binding converter that multiplies a double by Factor (200 with Factor 0.5 gives 100) and divides
 * when converting back. Input must be a boxed double.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Inspire.Setup
{
    public class MultiplyConverter : IValueConverter
    {
        public double Factor { get; set; }

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return (double)value * Factor;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return (double)value / Factor;
        }
    }
}
