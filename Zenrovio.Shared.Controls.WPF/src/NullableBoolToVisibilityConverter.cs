/*
 * Chooses a Visibility from a two-value multi-binding. UnsetValue in any slot wins first, then a
 * null first value. Otherwise the second value, cast to bool, picks OnTrue or OnFalse. Every
 * outcome except OnTrue defaults to Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class NullableBoolToVisibilityConverter : IMultiValueConverter
    {
        public Visibility OnNull { get; set; }
        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }
        public Visibility OnUnset { get; set; }

        public NullableBoolToVisibilityConverter()
        {
            OnNull = Visibility.Collapsed;
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Collapsed;
            OnUnset = Visibility.Collapsed;
        }

        #region IMultiValueConverter Implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This check runs before the cast below, so an UnsetValue in the second slot never
            // reaches it.
            if (values.Any(value => value == System.Windows.DependencyProperty.UnsetValue))
            {
                return OnUnset;
            }

            if (values[0] == null)
            {
                return OnNull;
            }

            // There must be at least two values, and the second must be a boxed bool; null or any
            // other type here throws. Example: [someObject, false] gives OnFalse.
            return ((bool)values[1]) ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IMultiValueConverter Implementation
    }

}
