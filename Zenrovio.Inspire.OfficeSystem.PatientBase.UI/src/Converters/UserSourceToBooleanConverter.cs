using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Converters
{
    /// <summary>
    /// Value converter to control UserSource radio button binding
    /// </summary>
    public class UserSourceToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Implements Convert()
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter are unboxed as UserSource, so a null or a parameter of
            // another type (such as a string from XAML) throws instead of returning false.
            return (UserSource)value == (UserSource)parameter;
        }
        /// <summary>
        /// Implements ConvertBack()
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked radio button maps to the opposite source, so unchecking Local yields
            // Global and unchecking Global yields Local.
            if (!(bool)value && (UserSource)parameter == UserSource.Local)
            {
                return UserSource.Cloud;
            }
            if (!(bool)value && (UserSource)parameter == UserSource.Cloud)
            {
                return UserSource.Local;
            }

            //otherwise (bool)value, return specific UserSource enum value
            return (UserSource)parameter;
        }

    }
}
