/*
 * Maps a Side value to a Visibility by asking SideHelper whether it intersects the Side given as
 * converter parameter: yes gives OnTrue, no gives OnFalse, and a value or parameter that is not a
 * Side also gives OnFalse.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class SideIntersectsVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Visible by default, as the enum's zero value.
		/// </summary>
		private Visibility _OnTrue;
		private Visibility _OnFalse = Visibility.Hidden;
		public Visibility OnTrue
		{
			get
			{
				return this._OnTrue;
			}
			set
			{
				this._OnTrue = value;
			}
		}
		public virtual Visibility OnFalse
		{
			get
			{
				return this._OnFalse;
			}
			set
			{
				this._OnFalse = value;
			}
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Side && parameter is Side)
			{
				return new SideHelper((Side)value).DoesSideIntersect((Side)parameter) ? this.OnTrue : this.OnFalse;
			}
			return this.OnFalse;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
