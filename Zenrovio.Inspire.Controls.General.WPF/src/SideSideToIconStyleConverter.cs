using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  /// <summary>
  /// Returns the specified Style corresponding to the audiological device Side.
  /// Provide two Sides as arguments - first Side is the Side to use as the basis for the Style (i.e. whether it returns LeftStyle or RightStyle or BinauralStyle);
  /// Second Side is the 'opposite' Side (used when device has Cros transmitter).
  /// </summary>
  public class SideSideToIconStyleConverter : IMultiValueConverter
  {
    public SideSideToIconStyleConverter()
    {
    }

    public object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      // Throws when fewer than two values are given; non-Side values give null.
      if (values[0] is Zenrovio.Hia.Audiology.Side && values[1] is Zenrovio.Hia.Audiology.Side)
      {
        switch ((Zenrovio.Hia.Audiology.Side) values[0])
        {
          case Zenrovio.Hia.Audiology.Side.Right:
            return RightIconStyle;
          case Zenrovio.Hia.Audiology.Side.Left:
            return LeftIconStyle;
          case Zenrovio.Hia.Audiology.Side.Binaural:
          {
            // In a binaural device the opposite side decides the style: an opposite Left gives the
            // right icon and an opposite Right gives the left icon.
            if ((Zenrovio.Hia.Audiology.Side) values[1] == Zenrovio.Hia.Audiology.Side.Left)
              return RightIconStyle;

            if ((Zenrovio.Hia.Audiology.Side) values[1] == Zenrovio.Hia.Audiology.Side.Right)
              return LeftIconStyle;

            // Any other opposite side, e.g. None, keeps the binaural style.
            return BinauralIconStyle;
          }
        }
      }
      // Side values without a case, e.g. None, also end here.
      return null;
    }

    public object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    public Style LeftIconStyle { get; set; }
    public Style RightIconStyle { get; set; }
    public Style BinauralIconStyle { get; set; }
  }
}
