/*
 * One-way converter that reduces an array of RF profile locale and display-text pairs to just the
 * display texts, in array order, so a list control can show them; converting back is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public class RFProfileLocalesArrayToStringArrayConverter : IValueConverter
    {
        private WirelessAccessUserPreferencesFacade _facade;
        public RFProfileLocalesArrayToStringArrayConverter()
        {
            _facade = new WirelessAccessUserPreferencesFacade();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be such an array: another type makes the cast throw, and a null array
            // makes Select throw ArgumentNullException.
            KeyValuePair<RFProfileLocales, string>[] profiles = (KeyValuePair<RFProfileLocales, string>[])value;

            return profiles.Select(k => k.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
