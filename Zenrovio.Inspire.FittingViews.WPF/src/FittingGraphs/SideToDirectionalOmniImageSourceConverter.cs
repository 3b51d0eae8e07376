/*
 * Value converter that turns a side enum value and a converter parameter into a pack URI for a
 * 24x24 button image.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Convert Side Enum to Button Image When using FeedbackCanceller's Directional control
    /// </summary>
    public class SideToDirectionalOmniImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sideString = ((Hia.Audiology.Side)value).ToString();
            string suffix = (string)parameter;
            // The suffix parameter comes first and the side's enum name second, so the file name
            // is parameter, then side name, then 24x24.png; a null parameter leaves only the side
            // name.
            return new Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/FeedbackCanceller/Images/{0}{1}24x24.png", suffix, sideString));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
