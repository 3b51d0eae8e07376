/*
 * Converts a Color to a comma-separated A,R,G,B string and parses such a string back. The
 * invariant culture is used in both directions, so the format does not change with locale.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    [ValueConversion(typeof(Color), typeof(string))]
    public class ColorToRGBStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color)value;
            // Example: opaque red gives 255,255,0,0, with alpha first.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", color.A, color.R, color.G, color.B);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] parts = ((string)value).Split(new[] { ',' });

            // Three parts are read as R,G,B with full alpha; four parts are read as A,R,G,B,
            // matching the order that Convert writes.
            if (parts.Length == 3)
            {
                return Color.FromRgb(
                    byte.Parse(parts[0], CultureInfo.InvariantCulture),
                    byte.Parse(parts[1], CultureInfo.InvariantCulture),
                    byte.Parse(parts[2], CultureInfo.InvariantCulture));
            }
            if (parts.Length == 4)
            {
                return Color.FromArgb(
                    byte.Parse(parts[0], CultureInfo.InvariantCulture),
                    byte.Parse(parts[1], CultureInfo.InvariantCulture),
                    byte.Parse(parts[2], CultureInfo.InvariantCulture),
                    byte.Parse(parts[3], CultureInfo.InvariantCulture));
            }

            // Any other number of parts yields null; a part that is not a number from 0 to 255
            // makes byte.Parse throw.
            return null;
        }
    }
}
