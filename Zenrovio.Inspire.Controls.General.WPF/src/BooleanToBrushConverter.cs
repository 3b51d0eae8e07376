/*
 * Picks one of two settable brushes from a boolean binding value. A null or non-bool value fails
 * the unboxing cast and also yields FalseBrush. Converting back is refused.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class BooleanToBrushConverter : IValueConverter
	{
		public Brush TrueBrush { get; set; }
		public Brush FalseBrush { get; set; }

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			try
			{
				return (bool)value ? TrueBrush : FalseBrush;
			}
			catch
			{
				return FalseBrush;
			}
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
