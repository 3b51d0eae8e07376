/*
 * Chooses the margin for a line of description in one-way bindings. Lines carrying the "{0}"
 * bullet marker keep their left edge, others shift 10 units left, and both get 10 below.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class BulletMarginConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a string; any other value fails here.
            if ((value as string).Contains("{0}"))
            {
                return new Thickness(0, 0, 0, 10);
            }

            return new Thickness(-10, 0, 0, 10);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
