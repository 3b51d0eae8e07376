/*
 * A binding converter that filters a curve by its no-response and masking flags into a SortedList.
 * The list is keyed by frequency with level as the value, so consumers get points in ascending
 * frequency order. The parameter, a DisplayableCurvePointType, picks one of five filters, and a
 * null parameter means standard points. Each helper makes one pass over the curve and builds a
 * fresh list. A null or non-curve value yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
  /// <summary>
  /// Converts the curve points in the audiogram editor into a sorted list of frequency and level pairs for the report
  /// </summary>
  public class ObservableCurveToSortedListConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ObservableCollection<AudiogramPoint> curve = value as ObservableCollection<AudiogramPoint>;
      // The parameter must be a boxed DisplayableCurvePointType. A string parameter fails the cast
      // with InvalidCastException.
      DisplayableCurvePointType type = (DisplayableCurvePointType)(parameter != null ? (DisplayableCurvePointType)parameter : DisplayableCurvePointType.StandardPoints);

      SortedList<int, double> returnValue = new SortedList<int, double>();
      if (curve != null)
      {
        // An enum value not listed here leaves the empty list as the result.
        switch (type)
        {
          case DisplayableCurvePointType.StandardPoints:
            returnValue = GetStandardPoints(curve);
            break;
          case DisplayableCurvePointType.HiddenPoints:
            returnValue = GetHiddenPoints(curve);
            break;
          case DisplayableCurvePointType.MaskedPoints:
            returnValue = GetMaskedPoints(curve);
            break;
          case DisplayableCurvePointType.NoResponsePoints:
            returnValue = GetNoResponsePoints(curve);
            break;
          case DisplayableCurvePointType.MaskedAndNoResponse:
            returnValue = GetMaskedAndNoResponsePoints(curve);
            break;
        }
      }

      return returnValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #region Helper Methods

    /// <summary>
    /// Standard points include masked points that responded, because only IsNoResponse excludes a
    /// point. SortedList.Add throws ArgumentException on a repeated key, so each filtered set may
    /// hold only one point per frequency.
    /// </summary>
    private static SortedList<int, double> GetStandardPoints(IEnumerable<AudiogramPoint> collection)
    {
      SortedList<int, double> returnValue = new SortedList<int, double>();

      foreach (AudiogramPoint point in collection)
      {
        if (point.IsNoResponse == false)
        {
          returnValue.Add(point.Frequency, point.Level);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Hidden points are all no-response points, masked or not. This makes the set the union of the
    /// NoResponse and MaskedAndNoResponse sets.
    /// </summary>
    private static SortedList<int, double> GetHiddenPoints(IEnumerable<AudiogramPoint> collection)
    {
      SortedList<int, double> returnValue = new SortedList<int, double>();

      foreach (AudiogramPoint point in collection)
      {
        if (point.IsNoResponse)
        {
          returnValue.Add(point.Frequency, point.Level);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Masked points are a subset of the standard points.
    /// </summary>
    private static SortedList<int, double> GetMaskedPoints(IEnumerable<AudiogramPoint> collection)
    {
      SortedList<int, double> returnValue = new SortedList<int, double>();

      foreach (AudiogramPoint point in collection)
      {
        if (point.IsMasked && point.IsNoResponse == false)
        {
          returnValue.Add(point.Frequency, point.Level);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// For example, an unmasked no-response point at 2000 lands here and in HiddenPoints, but not
    /// in StandardPoints.
    /// </summary>
    private static SortedList<int, double> GetNoResponsePoints(IEnumerable<AudiogramPoint> collection)
    {
      SortedList<int, double> returnValue = new SortedList<int, double>();

      foreach (AudiogramPoint point in collection)
      {
        if (point.IsNoResponse && point.IsMasked == false)
        {
          returnValue.Add(point.Frequency, point.Level);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// For example, a masked no-response point at 4000 lands here and in HiddenPoints, but not in
    /// NoResponsePoints or MaskedPoints.
    /// </summary>
    private static SortedList<int, double> GetMaskedAndNoResponsePoints(IEnumerable<AudiogramPoint> collection)
    {
      SortedList<int, double> returnValue = new SortedList<int, double>();

      foreach (AudiogramPoint point in collection)
      {
        if (point.IsNoResponse && point.IsMasked)
        {
          returnValue.Add(point.Frequency, point.Level);
        }
      }

      return returnValue;
    }

    #endregion
  }
}
