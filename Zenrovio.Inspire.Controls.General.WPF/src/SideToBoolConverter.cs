/*
 * Maps an audiology Side to one of three settable bool results: Binaural gives OnBinaural, Left or
 * Right give OnMonaural, and None or Undefined give OnNone.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class SideToBoolConverter : IValueConverter
  {
    /// <summary>
    /// Defaults: any selected side gives true; None and NotSelected give false.
    /// </summary>
    public SideToBoolConverter()
    {
      OnBinaural = true;
      OnMonaural = true;
      OnNone = false;
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is Zenrovio.Hia.Audiology.Side)
      {
        // A Side value matched by no case leaves the switch and also returns null.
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
      // Non-Side input gives null, not false.
      return null;
    }

    /// <summary>
    /// Each result can be set per instance, e.g. OnNone true with the other two false reverses the
    /// default mapping.
    /// </summary>
    public bool OnBinaural { get; set; }
    public bool OnMonaural { get; set; }
    public bool OnNone { get; set; }

    /// <summary>
    /// A binding that writes back to the source reaches this throw.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
