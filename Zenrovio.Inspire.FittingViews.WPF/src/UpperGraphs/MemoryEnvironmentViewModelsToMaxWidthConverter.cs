using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
	/// <summary>
    /// Because of the canvas/user control pairing, we need to manually set the max width of the canvas (used for animation)
	/// </summary>
	public class MemoryEnvironmentViewModelsToMaxWidthConverter : IValueConverter
	{
		/// <summary>
        /// Converts the specified values.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            int count = 0;

            if (value != null && value is ObservableCollection<MemoryEnvironmentViewModel>) {
                foreach (MemoryEnvironmentViewModel viewModel in (ObservableCollection<MemoryEnvironmentViewModel>)value) {
                    if (viewModel.IsVisible) {
                        count += 1;
                    }
                }
            }

            // determine the width based on the view size visible (enumerable)
            if (count == 4)
            {
                // These branches return a boxed double, like the default, because a
                // double-typed target may not accept an int.
                return 850.0;
            }
            else if (count == 2)
            {
                return 443.0;
            }
            else if (count == 1)
            {
                return 240.0;
            }
            else
            {
                return 1050.0; // default
            }
        }

		/// <summary>
		/// Converts the back.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <exception cref="System.NotImplementedException"></exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
