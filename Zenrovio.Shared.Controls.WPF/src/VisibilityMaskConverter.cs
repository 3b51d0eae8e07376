/*
 * Merges several Visibility values into one, where Collapsed beats Hidden and Hidden beats
 * Visible.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class VisibilityMaskConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return DependencyProperty.UnsetValue;

            // Entries that are not Visibility values are skipped; if none remain, the result is
            // UnsetValue.
            var visibilities = values.OfType<Visibility>();
            if (!visibilities.Any())
                return DependencyProperty.UnsetValue;

            var anHidden = false;
            foreach (var iVisibility in visibilities)
            {
                switch (iVisibility)
                {
                    case Visibility.Visible:
                        continue;

                    case Visibility.Hidden:
                        anHidden = true;
                        continue;

                    case Visibility.Collapsed:
                        // The first Collapsed ends the loop, since nothing can outrank it; e.g.
                        // [Visible, Hidden] gives Hidden and [Hidden, Collapsed] gives Collapsed.
                        return Visibility.Collapsed;
                }
            }

            return anHidden
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
