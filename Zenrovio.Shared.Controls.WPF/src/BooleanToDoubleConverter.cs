/*
 * Maps a boolean to one of two configurable doubles, 1.0 and 0.0 by default, and a double back to
 * a boolean.
 */
using System;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BooleanToDoubleConverter : IValueConverter
    {
        public BooleanToDoubleConverter()
        {
            OnTrue = 1.0;
            OnFalse = 0.0;
        }

        public double OnTrue { get; set; }

        public double OnFalse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and any non-boolean value stay false and give OnFalse.
            bool booleanValue = false;
            if (value is bool)
                booleanValue = (bool)value;
            else if (value is bool?)
            {
                bool? nullableBool = (bool?)value;
                booleanValue = nullableBool.HasValue ? nullableBool.Value : false;
            }
            return booleanValue ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equality is exact: with defaults, 0.5 or any non-double converts back to false.
            return value is double && ((double)value == OnTrue);
        }
    }
}
