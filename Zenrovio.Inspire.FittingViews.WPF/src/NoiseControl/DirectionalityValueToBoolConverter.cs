/*
 * One-way WPF value converter that yields true when the bound value is an IOptionAdjustmentChoice
 * whose Taper is 2 or more, and false otherwise; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.NoiseControl
{
    public class DirectionalityValueToBoolConverter : IValueConverter
    {
        public DirectionalityValueToBoolConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any other type gives false rather than an error.
            if (!(value is IOptionAdjustmentChoice))
                return false;

            // Example: Taper 1 gives false, Taper 2 or 3 gives true.
            if ((value as IOptionAdjustmentChoice).Taper >= 2)
                return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
