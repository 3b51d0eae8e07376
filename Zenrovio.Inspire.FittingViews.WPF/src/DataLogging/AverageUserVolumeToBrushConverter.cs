/*
 * Maps a logged average volume value to one of two brushes set in XAML. A double or int equal to
 * -1 yields OnInvalid; that is the value UserVolumeData stores for an invalid logged position. Any
 * other type, including null, also yields OnInvalid, and every other number yields OnValid.
 * Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class AverageUserVolumeToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(value is double)
			{
				if((double)value == -1.0)
				{
					return OnInvalid;
				}
				return OnValid;
			}
			if(value is int)
			{
				if((int)value == -1)
				{
					return OnInvalid;
				}
				return OnValid;
			}
			return OnInvalid;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public Brush OnValid { get; set; }
		public Brush OnInvalid { get; set; }
	}
}
