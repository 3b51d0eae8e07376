/*
 * Multi-value variant of the volume-control-type visibility mapping. values[0] is the physical
 * type, and values[1] is a flag read only for Analog, where true gives OnDigital instead of
 * OnAnalog. Other types map None to OnNone and everything else to OnDigital. Targets default to
 * Hidden, and a first value that is not the enum also gives Hidden.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class VolumeControlTypeWithT2EnabledVisibilityConverter : IMultiValueConverter
	{
		public Visibility OnAnalog { get; set; }
		public Visibility OnDigital { get; set; }
		public Visibility OnNone { get; set; }

		public VolumeControlTypeWithT2EnabledVisibilityConverter()
		{
			OnAnalog = Visibility.Hidden;
			OnDigital = Visibility.Hidden;
			OnNone = Visibility.Hidden;
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(values[0] is PhysicalVolumeControlType)
			{
				switch((PhysicalVolumeControlType)values[0])
				{
					case PhysicalVolumeControlType.None:
						return OnNone;
					case PhysicalVolumeControlType.Analog:
						// values[1] is unboxed directly, so for an Analog type it must be a bool;
						// null or any other type throws.
						return ((bool)values[1]) ? OnDigital : OnAnalog;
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
					default:
						return OnDigital;
				}
			}
			return Visibility.Hidden;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
