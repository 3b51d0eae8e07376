/*
 * Maps a ReceiverChangeUpdateState binding to a Visibility by comparing it with a
 * ReceiverChangeUpdateState parameter: an equal pair gives OnTrue and an unequal pair gives
 * OnFalse.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class UpdateStatusVisibilityConverter : IValueConverter
    {
        public Visibility OnTrue
        {
            get; set;
        }

        public Visibility OnFalse
        {
            get; set;
        }

        public UpdateStatusVisibilityConverter()
        {
            this.OnTrue = Visibility.Visible;
            // By default a matching state shows the element and any other state hides it while
            // keeping its layout space.
            this.OnFalse = Visibility.Hidden;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ReceiverChangeUpdateState && parameter is ReceiverChangeUpdateState)
            {
                return (ReceiverChangeUpdateState)value == (ReceiverChangeUpdateState)parameter ? this.OnTrue : this.OnFalse;
            }

            // If the value or the parameter is not a state, including null, the result is null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack always returns null, so the binding is one-way.
            return null;
        }
    }
}
