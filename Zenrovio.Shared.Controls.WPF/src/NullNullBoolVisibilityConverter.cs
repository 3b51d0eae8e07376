/*
 * The shown result is fixed to Visible, and only the hidden result can be changed through OnHide.
 * Any failed check returns OnHide at once, so the checks run in order: the first slot, then the
 * second slot, then the third.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Converter that returns visible only when the first two values are set
    /// and the third value is true.
    /// </summary>
    public class NullNullBoolVisibilityConverter : IMultiValueConverter
    {

        public Visibility OnHide { get; set; }

        public NullNullBoolVisibilityConverter()
        {
            // set default to collapsed
            OnHide = Visibility.Collapsed;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the first two slots are tested. The length guard lets arrays shorter than three
            // fall through to the final OnHide without indexing past the end.
            for (int index = 0; index < 2 && index < values.Length; index++)
            {
                var value = values[index];
                if (value == System.Windows.DependencyProperty.UnsetValue) { return OnHide; }
                if (value == null) { return OnHide; }
            }

            if (values.Length > 2)
            {
                // A third value that is not a bool, including null or UnsetValue, counts as false.
                // Any values after the third are ignored.
                return (values[2] is bool && (bool)values[2]) ? Visibility.Visible : OnHide;
            }

            return OnHide;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
