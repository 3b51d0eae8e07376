/*
 * Uses the same null test as NullToBoolConverter but returns Visibility values. Null and
 * UnsetValue default to Hidden, which keeps the element's layout space. Any other value gives
 * Visible, including an empty string or zero.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Class to convert null or unset to visibility.
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        public Visibility OnNull { get; set; }
        public Visibility OnNotNull { get; set; }
        public Visibility OnUnsetValue { get; set; }

        public NullToVisibilityConverter()
        {
            // Default 'OnNull' to hidden
            OnNull = Visibility.Hidden;
            OnNotNull = Visibility.Visible;
            OnUnsetValue = Visibility.Hidden;
        }

        #region IValueConverter Implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue is a non-null sentinel, so without this earlier check it would map to
            // OnNotNull rather than OnUnsetValue.
            if (value == DependencyProperty.UnsetValue)
            {
                return OnUnsetValue;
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
