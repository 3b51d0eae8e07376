/*
 * Shows or hides an element by comparing the bound string with the converter parameter using
 * ordinal, case-sensitive equality. OnEqual has no initializer, so it is Visible, the enum's
 * default, while OnNotEqual is Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class StringComparisonToVisibilityConverter : IValueConverter
    {
        public Visibility OnNotEqual { get; set; } = Visibility.Collapsed;
        
        public Visibility OnEqual { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var asString = value as string;
            var asParameter = parameter as string;
            // Two nulls count as equal, and a non-string value with no parameter counts as null. A
            // null value with a non-null parameter is not equal. A string value with a null
            // parameter fails the Equals below.
            if (asString == null && asParameter == null)
            {
                return OnEqual;
            }
            else if (asString == null)
            {
                return OnNotEqual;
            }

            return (asString.Equals(asParameter)) ? OnEqual : OnNotEqual;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
