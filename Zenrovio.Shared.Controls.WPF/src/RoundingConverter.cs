/*
 * Rounds a bound double to a whole number with the configured MidpointRounding mode.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class RoundingConverter : IValueConverter
    {
        public MidpointRounding Rounding { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed int or any other non-double gives null here and yields UnsetValue; e.g. 2.5
            // gives 2 under ToEven and 3 under AwayFromZero.
            var n = value as double?;
            if (!n.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

            return Math.Round(n.Value, Rounding);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
