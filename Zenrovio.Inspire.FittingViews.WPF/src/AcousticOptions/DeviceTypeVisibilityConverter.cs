/*
 * Maps a DeviceType binding value to a Visibility by comparing it with a DeviceType converter
 * parameter: an equal pair gives OnTrue and an unequal pair gives OnFalse.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    public class DeviceTypeVisibilityConverter : IValueConverter
    {
        public Visibility OnTrue
        {
            get; set;
        }

        public Visibility OnFalse
        {
            get; set;
        }

        /// <summary>
        /// By default a match shows the element and a mismatch hides it while keeping its layout
        /// space.
        /// </summary>
        public DeviceTypeVisibilityConverter()
        {
            this.OnTrue = Visibility.Visible;
            this.OnFalse = Visibility.Hidden;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If the value or the parameter is not a DeviceType, including null, the result is
            // null rather than a Visibility.
            if (value is DeviceType && parameter is DeviceType)
            {
                if ((DeviceType)value == (DeviceType)parameter)
                {
                    return this.OnTrue;
                }
                else
                {
                   return this.OnFalse;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way, so ConvertBack always returns null.
            return null;
        }
    }
}
