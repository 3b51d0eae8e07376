/*
 * A binding converter that picks from a curve the point at the frequency in the converter
 * parameter. For example, parameter "1000" returns the first point whose Frequency is 1000. It
 * returns null for a non-curve value, for a missing or non-positive parameter, or when nothing
 * matches.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
  public class ObservableCurveToAudiogramPointConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ObservableCollection<AudiogramPoint> curve = value as ObservableCollection<AudiogramPoint>;
      // ToInt16 caps the frequency at 32767, and a larger parameter throws OverflowException.
      int frequency = parameter != null ? System.Convert.ToInt16(parameter, CultureInfo.InvariantCulture) : 0;
      if (curve != null && frequency > 0)
      {
        foreach (AudiogramPoint point in curve)
        {
          if (point.Frequency == frequency)
          {
            return point;
          }
        }
      }

      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
