/*
 * Looks up a brush resource by key from a given element and, when a flag is true, returns a
 * desaturated copy with an optional opacity. The three inputs come from a multi-binding as a bool,
 * a string and a FrameworkElement.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BrushResourceSaturationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any of the three values can't be found with the needed type, the binding gets
            // UnsetValue and falls back.
            if (!ConverterUtils.TryType(values, out bool fullSaturation)
                || !ConverterUtils.TryType(values, out string key)
                || !ConverterUtils.TryType(values, out FrameworkElement element))
            {
                return DependencyProperty.UnsetValue;
            }

            var brush = GetBrushFromResourceKey(element, key);

            if (brush == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (fullSaturation)
            {
                brush = ColorUtils.RemoveSaturation((SolidColorBrush)brush);
                // The opacity from a double parameter applies only to the desaturated brush. The
                // resource brush itself is returned untouched when the flag is false.
                if (parameter is double)
                {
                    brush.Opacity = (double)parameter;
                }
            }

            return brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private Brush GetBrushFromResourceKey(FrameworkElement element, string key)
        {
            return element.TryFindResource(key) as Brush;
        }
    }
}
