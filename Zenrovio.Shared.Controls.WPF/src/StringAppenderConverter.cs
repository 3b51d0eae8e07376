/*
 * Appends a space and AppendString to a bound string unless the string equals ExcludeString.
 * ConvertBack removes that many characters plus one from the end. Example: "5" with AppendString
 * "kg" becomes "5 kg", and "5 kg" converts back to "5".
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class StringAppenderConverter : IValueConverter
    {
        public StringAppenderConverter()
        {
            
        }

        public string AppendString
        {
            get;
            set;
        }

        public string ExcludeString
        {
            get;
            set;
        }

        #region IValueConverter Implementation
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws for a non-string value. A null value is allowed; unless
            // ExcludeString is also null, it yields a leading space followed by AppendString.
            var asString = (string)value;
            if (asString == ExcludeString)
            {
                return asString;
            }

            return asString + " " + AppendString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var asString = (string)value;
            if (asString == ExcludeString)
            {
                return asString;
            }

            // The trim is by length only and never checks the suffix text, so the incoming string
            // must actually end with the space and AppendString.
            return asString.Remove(asString.Length - AppendString.Length - 1);
        }
        #endregion IValueConverter Implementation
    }
}
