/*
 * One-way converter that yields true when at least one option adjustment choice in a list is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF
{
	public class AnyOptionAdjustmentChoiceEnabledToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null, a value that is not a choice list, and an empty list all give false.
			return value is IEnumerable<IOptionAdjustmentChoice> v && v.Any(c => c.IsEnabled);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
