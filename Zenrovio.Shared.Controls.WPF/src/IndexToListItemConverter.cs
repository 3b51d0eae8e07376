using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
/* The purpose of this converter is to accept a list, and a
 * binding only full of indices. In practice, this will be called by a datatemplate
 * for each list element assigned to the ItemsSource of an ItemsControl
 * with an index of the binding of each child.
 * 
 * In reality, we take the method seriously: should be pure, no side effects, and it 
 * should be deterministic, if the same values are given, it should return the same
 * values
 * 
 * When converting multiple values with a StaticIndex, the IEnumerable is looked up
 * among the values, so it does not matter whether it is passed ahead of the index.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Picks one element of a list by index, either from a fixed StaticIndex or from an index
    /// passed as a second bound value. An index that cannot be resolved yields UnsetValue, never an
    /// exception.
    /// </summary>
    public class IndexToListItemConverter : IValueConverter, IMultiValueConverter
    {
        #region Attributes
        public IndexToListItemConverter()
        {
            this.StaticIndex = null;
        }
        #region StaticIndex
        public int? StaticIndex { get; set; }
        #endregion
        #endregion

        #region public methods
        // used to bind something like a Combo box to a single element of a
        // list
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without StaticIndex a single binding has no index to use, so nothing is produced.
            if (!this.StaticIndex.HasValue)
                return DependencyProperty.UnsetValue;

            // Only reference-type lists match IEnumerable<object>; a List<int> does not and yields
            // UnsetValue.
            var items = value as IEnumerable<object>;
                 
            if (items == null)
                return DependencyProperty.UnsetValue;

            return GetElement(items, this.StaticIndex.Value);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<object> items;
            int index = 0;

            // With a static index, the first IEnumerable among the values
            // is the list; otherwise the values must be the list and the index.
            if (this.StaticIndex.HasValue)
            {
                index = this.StaticIndex.Value;
                // If no value is a list, the values array itself is tried as the list, so the
                // static index then picks among the bound values.
                items = (values.FirstOrDefault(x => x is IEnumerable<object>) ?? values) as IEnumerable<object>;
                
                if (items == null)
                    return DependencyProperty.UnsetValue; 
            }
            else
            {
                Tuple<IEnumerable<object>, int> fieldCombo = null;

                // Without a static index the values must convert to a list and an int pair, or the
                // result is UnsetValue.
                if (!ConverterUtils.TryType(values, out fieldCombo))
                    return DependencyProperty.UnsetValue;

                items = fieldCombo.Item1;
                index = fieldCombo.Item2;
            }
            
            return GetElement(items, index);
        }

        static object GetElement(IEnumerable<object> items, int index)
        {
            // Count() walks the whole sequence, so each lookup enumerates it once here and again
            // in ElementAt. Example: index 3 on a 3-item list is out of range.
            if (index < 0 || items.Count() <= index)
                return DependencyProperty.UnsetValue;

            return items.ElementAt(index);
        }
        #endregion

        #region not used
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
