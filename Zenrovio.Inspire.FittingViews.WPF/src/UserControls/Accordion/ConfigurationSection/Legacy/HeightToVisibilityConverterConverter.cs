using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// This converter is used to hide the automatic adjustment with the automatic feedback control
    /// </summary>
    public class HeightToVisibilityConverterConverter : IValueConverter
    {
        /// <summary>
        /// Converts a view height into a visibility value (true means that the automatic feedback control is visible).  This is done to create a hidden toggle instead of using properties.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The view height acts as a hidden toggle. Anything over 50 is Visible; 50 or less is
            // Hidden, which still keeps its layout space. A non-double value throws.
            return ((double)value > 50) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
