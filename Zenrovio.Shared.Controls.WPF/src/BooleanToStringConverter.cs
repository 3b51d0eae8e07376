/*
 * Picks one of two strings from a boolean; anything but true, including null and non-bool values,
 * selects OnFalse, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BooleanToStringConverter : IValueConverter
    {
        /// <summary>
        /// Both are null unless set, for example in markup.
        /// </summary>
        public string OnTrue { get; set; }
        public string OnFalse { get; set; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? isOn = value as bool?;

            return isOn != true ? OnFalse : OnTrue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
