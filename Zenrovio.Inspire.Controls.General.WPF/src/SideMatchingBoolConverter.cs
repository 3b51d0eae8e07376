/*
 * Converts a Side into a bool by comparing it with the Side passed as the converter parameter. It
 * reports OnMatch when the two are equal and its negation otherwise.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class SideMatchingBoolConverter : IValueConverter
    {
        #region Constructor

        public SideMatchingBoolConverter()
        {
            OnMatch = true;
        }

        #endregion

        #region Properties

        public bool OnMatch { get; set; }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter must box a Side, and null or any other type makes these
            // casts throw.
            Side comaparedTo = (Side)value;
            Side comparedFrom = (Side)parameter;
            return comaparedTo == comparedFrom ? OnMatch : !OnMatch;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whatever bool arrives, the source is set to the parameter's Side. For example, false
            // with parameter Left still writes Left.
            return (Side)parameter;
        }

        #endregion
    }
}
