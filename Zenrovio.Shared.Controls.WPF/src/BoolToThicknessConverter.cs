/*
 * Maps a boolean to one of two settable Thickness values, and maps a Thickness back to true only
 * when it equals OnTrue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BoolToThicknessConverter : IValueConverter
    {
        public BoolToThicknessConverter()
        {
            // set defaults
            OnTrue = new Thickness(0);
            // Both default to zero, so until OnTrue or OnFalse is set the converter has no visible
            // effect, and ConvertBack returns true for any zero Thickness.
            OnFalse = new Thickness(0);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;

            // A boxed bool? arrives as either a bool or null, so null and values of other types
            // fall through with result false and yield OnFalse.
            if (value is bool)
            {
                result = (bool)value;
            }
            else if (value is bool?)
            {
                var nullableValue = (bool?)value;

                result = nullableValue.HasValue ? nullableValue.Value : false;
            }

            return result ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Thickness && (Thickness)value == OnTrue;
        }

        public Thickness OnTrue { get; set; }
        public Thickness OnFalse { get; set; }
    }
}
