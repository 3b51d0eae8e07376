/*
 * Reads the property named by PropertyName from each bound object by reflection. The multi-value
 * form returns one result per input, and the single-value form returns one result. PropertyName is
 * registered as a dependency property, which is why the class derives from DependencyObject. A
 * null input, or one without that property, gets UnsetValue in its own slot. A blank or whitespace
 * PropertyName makes the whole result UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ObjectPropertyValuesConverter : DependencyObject, IValueConverter, IMultiValueConverter
    {
        public static DependencyProperty PropertyNameProperty = DependencyProperty.Register("PropertyName", typeof(string), typeof(ObjectPropertyValuesConverter));

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The single-value form wraps its value in a one-element array and reuses the
            // multi-value path. A blank name makes that path return UnsetValue, which the as cast
            // turns into null, so UnsetValue comes back here too. Otherwise the result is an array
            // produced by ToArray, and its first element is returned.
            var values = (Convert(new object[] { value }, targetType, parameter, culture) as object[]);
            if (values == null || !values.Any())
            {
                return DependencyProperty.UnsetValue;
            }

            return values[0];
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(PropertyName))
            {
                return DependencyProperty.UnsetValue;
            }

            // get all values with property name specified
            return values.Select(value =>
            {
                if (value == null)
                {
                    return System.Windows.DependencyProperty.UnsetValue;
                }

                // The lookup uses each object's runtime type, so objects of different types in one
                // array can each supply their own property of that name.
                var propertyInfo = value.GetType().GetProperty(PropertyName);
                if (propertyInfo == null)
                {
                    return System.Windows.DependencyProperty.UnsetValue;
                }

                return propertyInfo.GetValue(value, null);
            }).ToArray();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
