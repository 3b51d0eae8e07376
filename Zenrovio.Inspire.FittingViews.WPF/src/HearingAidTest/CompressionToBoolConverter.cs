/*
 * Binds a ReferenceGainCompression value to a bool. Convert gives true when the value equals
 * CompressionType. ConvertBack writes CompressionType only on true; otherwise Binding.DoNothing
 * leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    public class CompressionToBoolConverter : IValueConverter
    {
        public ReferenceGainCompression CompressionType { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(CompressionType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (((bool)value) == true) ? CompressionType : Binding.DoNothing;
        }
    }
}
