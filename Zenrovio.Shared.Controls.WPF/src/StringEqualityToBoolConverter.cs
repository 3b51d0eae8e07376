/*
 * Returns true when every bound value is the same string and false when they differ. Returns null
 * when the array is empty or holds anything that is not a non-null string.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class StringEqualityToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 0)
            {
                return null;
            }

            var strings = values.OfType<string>().Where(x => x != null);
            // Nulls and non-strings are filtered out, so a count below the input length means some
            // slot was unusable. Example: ["a", 5] keeps 1 of 2 and gives null.
            if (strings.Count() != values.Length)
            {
                return null;
            }

            // The comparison is ordinal and case-sensitive: ["a", "a"] gives true and ["a", "A"]
            // gives false.
            return strings.All(value => value.Equals(strings.First()));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
