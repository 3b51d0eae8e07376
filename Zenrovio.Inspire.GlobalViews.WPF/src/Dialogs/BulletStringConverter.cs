/*
 * Strips every "{0}" bullet marker from a bound string for display, so "{0}Battery" shows as
 * "Battery". Converting back is not supported and yields null.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using System.Windows.Data;

    public class BulletStringConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value as string).Replace("{0}", string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
