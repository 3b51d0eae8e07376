/*
 * Two WPF value converters for battery displays. One scales a percentage into a bar width, clamped
 * between 10% and 100% of MaxWidth. The other picks one of two configurable Visibility values,
 * depending on whether the bound BatteryState equals the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	public class DoubleToBatteryWidthConverter : IValueConverter
	{
		/// <summary>
		/// MaxWidth starts at 0, so every converted width is 0 until MaxWidth is set, usually from
		/// XAML.
		/// </summary>
		private double _maxWidth = 0.0;

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, 
			System.Globalization.CultureInfo culture)
		{
			if (value is double)
			{
				double ratio = 1.0;
				ratio = (double)value / 100.0;
				// For example, with MaxWidth 40, a value of 50 gives ratio 0.5 and width 20. A
				// value of 5 gives 0.05, which is raised to 0.1, so the width is 4. A value of 150
				// is capped at 40.
				ratio = ( ratio > 1.0 ) ? 1.0 : ratio;
				ratio = ( ratio < 0.1 ) ? 0.1 : ratio;
				return ratio * MaxWidth;
			}
			else if (value is int)
			{
				double ratio = 1.0;
				ratio = (int)value / 100.0;
				ratio = (ratio > 1.0) ? 1.0 : ratio;
				ratio = ( ratio < 0.1 ) ? 0.1 : ratio;
				return ratio * MaxWidth;
			}
			else
				return MaxWidth;
		}

		public object ConvertBack(object value, Type targetType, object parameter, 
			System.Globalization.CultureInfo culture)
		{
			if (value is double)
			{
				// This reverses the scaling without reapplying the clamp, so a width of 4 with
				// MaxWidth 40 maps back to 10, not 5. Non-double input yields the int 100.
				return (double)value / MaxWidth * 100.0;
			}
			else
				return 100;
		}

		#endregion

		public double MaxWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}
	}

	public class BatteryStateToVisibiltyConverter : IValueConverter
	{
		public Visibility OnBatteryStateMatched { get; set; }
		public Visibility OnBatteryStateNotMatched { get; set; }

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, 
			System.Globalization.CultureInfo culture)
		{
			// Both value and parameter must be BatteryState. A missing or differently typed
			// parameter always gives OnBatteryStateNotMatched.
			if (value is BatteryState && parameter is BatteryState &&
				( (BatteryState)value == (BatteryState)parameter ) )
			{
				return OnBatteryStateMatched;
			}
			else
				return OnBatteryStateNotMatched;
		}

		public object ConvertBack(object value, Type targetType, object parameter, 
			System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
