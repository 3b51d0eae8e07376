/*
 * Two-way converter between an RF profile locale and its display text, with both directions going
 * through the facade's ProfileToStringMap.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public class RFProfileLocalesToStringConverter : IValueConverter
    {
        private WirelessAccessUserPreferencesFacade _facade;

        public RFProfileLocalesToStringConverter()
        {
            _facade = new WirelessAccessUserPreferencesFacade();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _facade.ProfileToStringMap[(RFProfileLocales)value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The reverse lookup is a linear search by text; if several locales share one text,
            // the first in the map's enumeration order wins.
            return _facade.ProfileToStringMap.Where(p => p.Value == (string)value).FirstOrDefault().Key;
        }
    }
}
