/*
 * Turns a bound text value into an enabled flag: true only for a non-empty string, false for null,
 * and it can't convert back.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public class HearingAidNumberToButtonEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null value that isn't a string makes the cast throw InvalidCastException.
            return value != null && ((string)value).Length > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
