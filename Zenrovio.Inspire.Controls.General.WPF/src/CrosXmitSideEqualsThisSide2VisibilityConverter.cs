/*
 * Turns two audiology sides into a Visibility. The first bound value is compared with the second
 * value, or with the converter parameter when only one value is bound. Matching sides give OnTrue,
 * adjusted by the shared CROS transmitter flag, and differing sides give OnFalse. A first value
 * that is not a Side, or a cast that throws, gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class CrosXmitSideEqualsThisSide2VisibilityConverter : IMultiValueConverter
  {
    public CrosXmitSideEqualsThisSide2VisibilityConverter()
    {
      OnTrue = Visibility.Collapsed;
      OnFalse = Visibility.Visible;
    }

    public Visibility OnTrue { get; set; }
    public Visibility OnFalse { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      try
      {
        if (!(values[0] is Zenrovio.Hia.Audiology.Side))
          return Visibility.Collapsed;

        var side1 = (Zenrovio.Hia.Audiology.Side)values[0];
        var side2 = Zenrovio.Hia.Audiology.Side.Undefined;
        if (values.GetLength(0) > 1)
          side2 = (Zenrovio.Hia.Audiology.Side)values[1];
        else
          side2 = (Zenrovio.Hia.Audiology.Side)parameter;

        // With the defaults (OnTrue Collapsed, OnFalse Visible), equal sides give Collapsed, or
        // Visible when ShowCrosTransmitterData is set. If OnTrue is Visible and the flag is on,
        // OnFalse is returned instead.
        if (side1 == side2)
          if (CrosProperties.ShowCrosTransmitterData && OnTrue == Visibility.Visible)
            return OnFalse;
          else if (CrosProperties.ShowCrosTransmitterData && OnTrue != Visibility.Visible)
            return Visibility.Visible;
          else
            return OnTrue;
        else
          return OnFalse;
      }
      catch
      {
        return Visibility.Collapsed;
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
