/*
 * Hides placeholder birth dates: a bound DateTime with a year before 1900, such as
 * DateTime.MinValue, becomes null, and values pass back unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    public class BirthdateToNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires a DateTime; a null or other type throws here.
            var birthdate = (DateTime) value;
            if (birthdate.Year < 1900) return null;

            return birthdate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
