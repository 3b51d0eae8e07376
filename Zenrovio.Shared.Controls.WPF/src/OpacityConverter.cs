/*
 * Returns a new SolidColorBrush with the bound brush's Color and the configured Opacity, which
 * defaults to 1.0. Any value that is not a SolidColorBrush, including other brush types, yields
 * UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    public class OpacityConverter : IValueConverter
    {
        public OpacityConverter()
        {
            Opacity = 1.0;
        }

        public double Opacity { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var asSolidColorBrush = value as SolidColorBrush;      
            if (asSolidColorBrush == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A new brush is built instead of setting Opacity on the input, because changing the
            // input would alter every user of that brush and throws if it is frozen.
            return new SolidColorBrush(asSolidColorBrush.Color) { Opacity = Opacity };
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
