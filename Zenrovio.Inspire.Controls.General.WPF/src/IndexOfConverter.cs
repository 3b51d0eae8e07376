/*
 * Finds the position of one bound value inside the other, in either order, for a two-value
 * multibinding. It returns UnsetValue unless exactly two values arrive and one of them is an
 * IEnumerable<object> whose items all match the other value's exact runtime type. Strings and
 * collections of value types such as List<int> are not IEnumerable<object>, so they never match.
 * AddOne turns the zero-based index into a one-based one.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class IndexOfConverter : IMultiValueConverter
  {
    public bool AddOne { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values == null || values.Count() != 2)
        return DependencyProperty.UnsetValue;

      var firstValue = values[0];
      var secondValue = values[1];

      // Handle the case where values[0] is an IEnumerable of x and values[1] is an x
      if (firstValue is IEnumerable<object> firstItems && secondValue != null && IsEnumerableOfSameType(firstItems, secondValue))
        return IndexOf(firstItems, secondValue);

      // Handle the case where values[1] is an IEnumerable of x and values[0] is an x
      if (secondValue is IEnumerable<object> secondItems && firstValue != null && IsEnumerableOfSameType(secondItems, firstValue))
        return IndexOf(secondItems, firstValue);

      return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// A null item or an item of a derived type rejects the collection. An empty collection matches
    /// any non-null value, because All is true for an empty sequence.
    /// </summary>
    bool IsEnumerableOfSameType(IEnumerable<object> enumerable, object value)
    {
      var valueType = value.GetType();
      return enumerable.All(x => x != null && x.GetType() == valueType);
    }

    int IndexOf(IEnumerable<object> enumerable, object value)
    {
      var index = enumerable.AsList().IndexOf(value);
      return AddOne ? index + 1 : index;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
