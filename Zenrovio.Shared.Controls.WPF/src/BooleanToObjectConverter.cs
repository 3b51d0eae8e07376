/*
 * Picks one of two configurable objects from a boolean, defaulting to boxed true and false;
 * conversion back is unsupported.
 */
using System;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BooleanToObjectConverter : IValueConverter
    {
        public BooleanToObjectConverter()
        {
            OnTrue = true;
            OnFalse = false;
        }

        public object OnTrue { get; set; }

        public object OnFalse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true picks OnTrue; null, false or any non-boolean picks OnFalse.
            return (value as bool? == true) ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
