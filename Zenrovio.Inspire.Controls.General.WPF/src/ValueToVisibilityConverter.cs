/*
 * Shows or hides by comparing the Taper of an IOptionAdjustmentChoice with the configured Value: a
 * match gives OnEqual, otherwise OnNotEqual, and a value that is not an IOptionAdjustmentChoice,
 * null included, gives OnNull.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class ValueToVisibilityConverter : IValueConverter
	{
		public Visibility OnEqual { get; set; }
		public Visibility OnNotEqual { get; set; }
		public Visibility OnNull { get; set; }
		public double Value { get; set; }

		public ValueToVisibilityConverter()
		{
			this.OnEqual = Visibility.Visible;
			this.OnNotEqual = Visibility.Hidden;
			this.OnNull = Visibility.Hidden;
			this.Value = 0;
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is IOptionAdjustmentChoice))
				return this.OnNull;

			// Compared with ==, so with the default Value 0 only a Taper of exactly 0 counts as
			// equal.
			return ((value as IOptionAdjustmentChoice).Taper == this.Value) ? this.OnEqual : this.OnNotEqual;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
