/*
 * Combines several bound Visibility values into one. Each value is compared with Value, and
 * Operation decides whether all of them (And) or at least one (Or) must match. A match returns
 * OnTrue and anything else returns OnFalse. With the defaults, any Visible input yields Visible
 * and otherwise the result is Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiVisibilityToVisibilityConverter : IMultiValueConverter
    {
        public enum Operations { And, Or }

        public Visibility Value { get; set; }
        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }

        public Operations Operation { get; set; }

        public MultiVisibilityToVisibilityConverter()
        {
            Value = Visibility.Visible;
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Collapsed;

            Operation = Operations.Or;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-Visibility input, such as UnsetValue or null, goes straight to OnFalse so that
            // the casts below never see it.
            if (values.Any(value => !(value is Visibility)))
            {
                return OnFalse;
            }

            // Example with Value Visible and the array [Visible, Hidden]: And gives false and Or
            // gives true. An empty array gives true under And and false under Or.
            bool allVisible = (Operation == Operations.And) ?
                values.All(value => (Visibility)value == Value) :
                values.Any(value => (Visibility)value == Value);

            return allVisible ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
