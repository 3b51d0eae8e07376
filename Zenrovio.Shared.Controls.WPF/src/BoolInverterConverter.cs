/*
 * Inverts a boolean in both directions, so one converter serves one-way and two-way bindings
 * alike.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BoolInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // A non-bool value becomes null through the as cast, and negating null stays null, so
            // the binding receives null.
            bool? b = value as bool?;

            return !b;// invert
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? b = value as bool?;
            return !b;// invert
        }
    }
}
