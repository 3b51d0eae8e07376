/*
 * Normalises Visibility so that anything not Visible becomes Collapsed, and maps it back with
 * Hidden in place of Collapsed. It also combines several Visibility inputs under the chosen
 * Expression into a single Visible or Collapsed result. Non-Visibility input to the single-value
 * methods gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class HiddenToCollapsedConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                Visibility visibility = (Visibility)value;
                if (visibility == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                // Both Hidden and Collapsed become Collapsed, so the element gives up its layout
                // space.
                return Visibility.Collapsed;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                Visibility visibility = (Visibility)value;
                if (visibility == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                // Going back, anything not Visible becomes Hidden, so Collapsed does not survive a
                // round trip.
                return Visibility.Hidden;
            }

            return null;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed is the result for any Expression value that no case handles.
            Visibility expected = Visibility.Collapsed;

            switch (Expression)
            {
                case HiddenToCollapsedConverterExpression.And:

                    // And gives Visible only when no input is Hidden or Collapsed, and an empty
                    // array stays Visible. Each element is unboxed as a Visibility.
                    expected = Visibility.Visible;

                    foreach (Visibility value in values)
                    {
                        if (value == Visibility.Collapsed || value == Visibility.Hidden)
                        {
                            expected = Visibility.Collapsed;
                            break;
                        }
                    }

                    break;
                case HiddenToCollapsedConverterExpression.Or:

                    // Or gives Visible as soon as one input is Visible, and an empty array stays
                    // Collapsed.
                    foreach (Visibility value in values)
                    {
                        if (value == Visibility.Visible)
                        {
                            expected = Visibility.Visible;
                            break;
                        }
                    }

                    break;

                case HiddenToCollapsedConverterExpression.AOrBAndCOrD:

                    // Exactly four inputs are required, otherwise the result stays Collapsed.
                    // Example: Visible, Hidden, Collapsed, Visible makes A and D true, so both
                    // pairs hold and the result is Visible.
                    if (values.Length == 4)
                    {
                        bool A = (Visibility)values[0] == Visibility.Visible;
                        bool B = (Visibility)values[1] == Visibility.Visible;
                        bool C = (Visibility)values[2] == Visibility.Visible;
                        bool D = (Visibility)values[3] == Visibility.Visible;

                        // (A or B) and (C or D)
                        expected = ((A || B) && (C || D)) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    break;
            }

            return expected;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public HiddenToCollapsedConverterExpression Expression { get; set; }
    }
}
