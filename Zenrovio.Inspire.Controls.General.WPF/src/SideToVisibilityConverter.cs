/*
 * Maps an audiology side to a Visibility through three settable results: Binaural gives
 * OnBinaural, Left or Right gives OnMonaural, and None or Undefined gives OnNone. By default only
 * None and Undefined collapse. A value that is not a Side, or a Side member not listed in the
 * switch, returns null rather than a Visibility.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class SideToVisibilityConverter : IValueConverter
  {
    public SideToVisibilityConverter()
    {
      OnBinaural = Visibility.Visible;
      OnMonaural = Visibility.Visible;
      OnNone = Visibility.Collapsed;
    }
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is Zenrovio.Hia.Audiology.Side)
      {
        switch ((Zenrovio.Hia.Audiology.Side)value)
        {
          case Zenrovio.Hia.Audiology.Side.Binaural:
            return OnBinaural;

          case Zenrovio.Hia.Audiology.Side.Left:
          case Zenrovio.Hia.Audiology.Side.Right:
            return OnMonaural;

          case Zenrovio.Hia.Audiology.Side.None:
          case Zenrovio.Hia.Audiology.Side.Undefined:
            return OnNone;
        }
      }
      return null;
    }

    public Visibility OnBinaural { get; set; }
    public Visibility OnMonaural { get; set; }
    public Visibility OnNone { get; set; }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
