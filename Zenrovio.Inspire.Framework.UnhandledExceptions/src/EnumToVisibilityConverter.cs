/*
 * One-way WPF converter that picks one of two Visibility values depending on whether the bound
 * value equals the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

// ReSharper disable CheckNamespace

// ReSharper restore CheckNamespace

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    // ReSharper disable once UnusedMember.Global
    public class EnumToVisibilityConverter : IValueConverter
    {
        public EnumToVisibilityConverter()
        {
            // With these defaults a mismatch collapses the element, so it takes no layout space;
            // both results can be reassigned.
            OnMatch = Visibility.Visible;
            OnMismatch = Visibility.Collapsed;
        }

        public Visibility OnMatch { get; set; }
        public Visibility OnMismatch { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Equals is called on the bound value, so a null value is always a mismatch. The
            // parameter must compare equal under that value's own Equals to count as a match.
            return value != null && value.Equals(parameter) ? OnMatch : OnMismatch;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
