/*
 * Maps one bound value to a bool by checking whether it is null. DependencyProperty.UnsetValue
 * gets its own result. All three outcomes are settable: null and unset default to false, and
 * everything else defaults to true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class NullToBoolConverter : IValueConverter
    {
        public bool OnNull { get; set; }
        public bool OnNotNull { get; set; }
        public bool OnUnset { get; set; }

        public NullToBoolConverter()
        {
            OnNull = false;
            OnNotNull = true;
            OnUnset = false;
        }

        #region IValueConverter Implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue is tested first because it is a non-null object and would otherwise land
            // in the OnNotNull branch.
            if (value == DependencyProperty.UnsetValue)
            {
                return OnUnset;
            }

            return (value == null) ? OnNull : OnNotNull;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Implementation
    }
}
