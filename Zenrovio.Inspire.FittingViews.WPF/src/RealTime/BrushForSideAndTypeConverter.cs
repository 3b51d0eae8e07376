/*
 * Converts a real-time data type into a solid brush. When the type qualifies for this converter's
 * top or bottom role, the brush takes the side colour, dark blue for Left and red for any other
 * side; otherwise it is yellow. Any exception, such as a value that is not a RealTimeDataType,
 * yields a transparent brush.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public class BrushForSideAndTypeConverter : IValueConverter
    {
        public bool IsTop { get; set; }
        public Side Side { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                RealTimeDataType type = (RealTimeDataType)value;

                Color colour = System.Windows.Media.Colors.Yellow;
                // With IsTop set, only AudiometricThreshold gets the side colour. With IsTop
                // clear, every type except None does, so None stays yellow.
                if ((IsTop && type == RealTimeDataType.AudiometricThreshold) ||
                    (!IsTop && type != RealTimeDataType.None))
                {
                    colour = (Side == Side.Left) ? System.Windows.Media.Colors.DarkBlue : System.Windows.Media.Colors.Red;
                }
                return new SolidColorBrush(colour);
            }
            catch { }

            return System.Windows.Media.Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
