/*
 * Chooses a Visibility for a physical volume control type: None maps to OnNone, Analog maps to
 * OnAnalog, and every other type maps to OnDigital. All three targets default to Hidden until set
 * in XAML. A value that is not a PhysicalVolumeControlType, including null, also gives Hidden.
 * Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class VolumeControlTypeVisibilityConverter : IValueConverter
	{
		public Visibility OnAnalog { get; set; }
		public Visibility OnDigital { get; set; }
		public Visibility OnNone { get; set; }

		public VolumeControlTypeVisibilityConverter()
		{
			OnAnalog = Visibility.Hidden;
			OnDigital = Visibility.Hidden;
			OnNone = Visibility.Hidden;
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(value is PhysicalVolumeControlType)
			{
				switch((PhysicalVolumeControlType)value)
				{
					case PhysicalVolumeControlType.None:
						return OnNone;
					case PhysicalVolumeControlType.Analog:
						return OnAnalog;
					case PhysicalVolumeControlType.Dap:
						return OnDigital;
					case PhysicalVolumeControlType.Live:
						return OnDigital;
					case PhysicalVolumeControlType.Progressive:
						return OnDigital;
					case PhysicalVolumeControlType.LiveS2s:
						return OnDigital;
					case PhysicalVolumeControlType.DigitalS2s:
						return OnDigital;
					// Enum values outside the listed cases still receive the OnDigital visibility.
					default:
						return OnDigital;
				}
			}
			return Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
