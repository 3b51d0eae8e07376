/*
 * Turns a Side value and a Side parameter into a bool with SideHelper.DoesSideIntersect: an
 * intersection returns OnIntersects, true by default, and no intersection or a non-Side value or
 * parameter returns its opposite.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class SideIntersectsBoolConverter : IValueConverter
	{
		public bool OnIntersects { get; set; }

		public SideIntersectsBoolConverter()
		{
			this.OnIntersects = true;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is Side) || !(parameter is Side))
				return !OnIntersects;
			else
				return new Zenrovio.Hia.Audiology.SideHelper((Side)value).DoesSideIntersect((Side)parameter) ? OnIntersects : !OnIntersects;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
