/*
 * Builds a 45-degree linear gradient brush that runs between white and light grey. The multi-value
 * form takes a selection flag and a Side from the binding, while the single-value form ignores its
 * input and uses UseRightStyle instead. Both forms are one-way, since each ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public class SideBackgroundConverter : IValueConverter, IMultiValueConverter
    {
        public bool UseLeftStyle { get; set; }
        public bool UseRightStyle { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var selected = (bool)values[0];
            var side = (Side)values[1];

            // Selected items get the darker grey, 240 instead of 250 per channel.
            byte lowValue = selected ? (byte)240 : (byte)250;

            // The right side runs white to grey and any other Side grey to white, e.g. selected on
            // the left gives 240,240,240 fading to white.
            Color fromColor = (side == Side.Right) ? Color.FromRgb(255, 255, 255) : Color.FromRgb(lowValue, lowValue, lowValue);
            Color toColor = (side == Side.Right) ? Color.FromRgb(lowValue, lowValue, lowValue) : Color.FromRgb(255, 255, 255);

            return new LinearGradientBrush(fromColor, toColor, 45);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always the selected shade, whatever value is bound.
            byte lowValue = 240;

            Color fromColor = UseRightStyle ? Color.FromRgb(255, 255, 255) : Color.FromRgb(lowValue, lowValue, lowValue);
            Color toColor = UseRightStyle ? Color.FromRgb(lowValue, lowValue, lowValue) : Color.FromRgb(255, 255, 255);

            return new LinearGradientBrush(fromColor, toColor, 45);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
