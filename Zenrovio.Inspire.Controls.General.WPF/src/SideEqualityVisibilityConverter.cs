/*
 * Converts a Side value to a Visibility by comparing it with the Side passed as converter
 * parameter: equal sides give OnTrue, and anything else, including a value or parameter that is
 * not a Side, gives OnFalse.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class SideEqualityVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Left at the enum's zero value, Visibility.Visible, while OnFalse starts as Hidden.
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
			if (value is Side && parameter is Side && (Side)value == (Side)parameter)
			{
				return this.OnTrue;
			}
			return this.OnFalse;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
