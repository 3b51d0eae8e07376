/*
 * Converts Visible into a hidden state and any other Visibility into Visible. Hide selects Hidden
 * instead of Collapsed, and the default is Collapsed. ConvertBack applies the same mapping, so the
 * conversion works in both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class VisibilityInverter : IValueConverter
    {
        public VisibilityInverter()
        {
            this.Hide = false;
        }

        public bool Hide { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility vis)
            {
                if(vis == Visibility.Visible)
                {
                    // Hidden keeps the element's layout space, while Collapsed gives it up.
                    return this.Hide ? Visibility.Hidden : Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                // Input that is not a Visibility returns UnsetValue, so the binding uses its
                // FallbackValue or the target's default.
                return DependencyProperty.UnsetValue;
            }
                
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility vis)
            {
                if (vis == Visibility.Visible)
                {
                    return this.Hide ? Visibility.Hidden : Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
