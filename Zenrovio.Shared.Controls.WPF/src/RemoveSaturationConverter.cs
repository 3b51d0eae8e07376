/*
 * Desaturates SolidColorBrush values through ColorUtils.RemoveSaturation. The multi-value form
 * uses ConverterUtils.TryType to get a bool flag and then either a brush sequence or a single
 * brush from the input array, and returns a sequence. The single-value form builds such an array
 * around its value and unwraps the first brush of the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    public class RemoveSaturationConverter : IMultiValueConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value goes into a nested one-element array next to true, which is the shape the
            // multi-value path reads. If the result is not a brush sequence, or is empty,
            // UnsetValue is returned.
            object result = Convert(new object[] { new object[] { value }, true }, targetType, parameter, culture);
            var asEnumerable = result as IEnumerable<SolidColorBrush>;
            return ((asEnumerable != null) ? asEnumerable.FirstOrDefault() : null) ?? DependencyProperty.UnsetValue;
        }
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<SolidColorBrush> colors = null;
            bool wrapResult = false;
            // If no bool can be taken from the inputs, conversion stops with UnsetValue before any
            // brushes are looked at.
            if (!ConverterUtils.TryType(values, out wrapResult))
            {
                return DependencyProperty.UnsetValue;
            }

            // A brush sequence is tried before a single brush. A lone brush is wrapped in a
            // one-item list so both cases share the output step.
            if (!ConverterUtils.TryType(values, out colors))
            {
                SolidColorBrush singleColor;
                if (!ConverterUtils.TryType(values, out singleColor))
                {
                    return DependencyProperty.UnsetValue;
                }

                colors = new List<SolidColorBrush>() { singleColor };
            }

            // When the flag is false, the brushes are returned exactly as found, without
            // desaturation.
            if (!wrapResult)
            {
                return colors;
            }

            // Select is deferred, so RemoveSaturation runs only when the caller enumerates the
            // result, and runs again on each enumeration.
            return colors.Select(ColorUtils.RemoveSaturation);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
