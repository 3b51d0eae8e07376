/*
 * Looks up the string at index values[1] in the string array values[0] and returns it as a
 * tooltip. Any failure, such as a null array, an index that is not a boxed int, or an index out of
 * range, returns an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// Get the tool tip for homescreen toggle buttons
    /// </summary>
	public class ComboItemToTooltipConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				var labels = values[0] as string[];
				var index = (int)values[1];
				var label = labels[index];

				return label;
			}
			catch
			{
				return string.Empty;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
