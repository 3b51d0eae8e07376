/*
 * Turns ampersand mnemonics into WPF underscore access keys: each single & becomes _, and each &&
 * becomes a literal &.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MenuItemAccelleratorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            if (value == null)
            {
                return value;
            }

            var pathOrName = value.ToString();

            if (string.IsNullOrEmpty(pathOrName))
            {
                return pathOrName;
            }

            // The doubled form is parked in a placeholder so the single-& pass can't touch it. For
            // example, "Save && &Exit" gives "Save & _Exit".
            pathOrName = pathOrName.Replace("&&", "!#%@$");
            pathOrName = pathOrName.Replace('&', '_');
            pathOrName = pathOrName.Replace("!#%@$", "&");

            return pathOrName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
