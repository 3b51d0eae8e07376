/*
 * Maps a MemoryLinkingStyle value to one of two settable Visibility values; OnOneWay keeps the
 * enum default, Visible, while OnTwoWay starts as Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
	/// <summary>
	/// This is part of the two way/one way graph for the memory bar
	/// </summary>
	public class MemoryLinkingStyleToVisibilityConverter : IValueConverter
	{
		public Visibility OnOneWay { get; set; }
		public Visibility OnTwoWay { get; set; } = Visibility.Collapsed;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var memoryLinkingStyle = value as MemoryLinkingStyle?;
			if (memoryLinkingStyle != null)
			{
				switch (memoryLinkingStyle)
				{
					case MemoryLinkingStyle.TwoWay:
						return OnTwoWay;
					case MemoryLinkingStyle.OneWay:
						return OnOneWay;
				}
			}

			// Null, a value that is not a MemoryLinkingStyle, or any other member of the enum
			// returns Binding.DoNothing, which leaves the target's current value in place.
			return Binding.DoNothing;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
