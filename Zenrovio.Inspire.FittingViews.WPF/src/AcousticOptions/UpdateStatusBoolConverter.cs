/*
 * Turns a ReceiverChangeUpdateState binding into a bool by comparing it with a
 * ReceiverChangeUpdateState parameter. An equal pair yields OnMatch and an unequal pair yields its
 * negation.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    using System;
    using System.Windows.Data;

    public class UpdateStatusBoolConverter : IValueConverter
    {
        public bool OnMatch
        {
            get; set;
        }

        public UpdateStatusBoolConverter()
        {
            this.OnMatch = true;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ReceiverChangeUpdateState && parameter is ReceiverChangeUpdateState)
            {
                return ((ReceiverChangeUpdateState)value == (ReceiverChangeUpdateState)parameter) ? this.OnMatch : !this.OnMatch;
            }

            // A value or parameter that is not a state, including null, yields the mismatch result
            // rather than null.
            return !this.OnMatch;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way.
            return null;
        }
    }
}
