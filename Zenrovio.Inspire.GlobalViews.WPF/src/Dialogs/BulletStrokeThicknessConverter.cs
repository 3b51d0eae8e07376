/*
 * Picks a stroke thickness for a bound line of text: 1 when it carries the "{0}" bullet marker and
 * 5 otherwise, returned as boxed integers. The value must be a string.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	using System;
	using System.Linq;
	using System.Windows.Data;

	public class BulletStrokeThicknessConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value as string).Contains("{0}"))
            {
                return 1;
            }

            return 5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
