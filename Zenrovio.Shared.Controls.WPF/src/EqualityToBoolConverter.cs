/*
 * Reports as OnTrue or OnFalse whether all given values equal the first one. The single-value form
 * compares the bound value with the converter parameter by reusing the multi-value form.
 * Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class EqualityToBoolConverter : IMultiValueConverter, IValueConverter
    {
        public EqualityToBoolConverter()
        {
            OnTrue = true;
            OnFalse = false;
            UseObjectEquals = false;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(new object[] { value, parameter }, targetType, parameter, culture);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                // Fewer than two values leave nothing to compare and count as unequal.
                return OnFalse;
            }

            // Integers are compared by number, because boxed integers would otherwise be compared
            // by reference and never match. Example: 5 and 5u are equal here. If the first value
            // is an integer, every other value must also be an int or uint.
            if (values[0] is int || values[0] is uint)
            {
                int value = System.Convert.ToInt32(values[0], CultureInfo.InvariantCulture);

                for (int i = 1; i < values.Length; i++)
                {
                    if (!((values[i] is int) || (values[i] is uint)) ||
                        System.Convert.ToInt32(values[i], CultureInfo.InvariantCulture) != value)
                    {
                        return OnFalse;
                    }
                }

                return OnTrue;
            }

            object first = values[0];
            Func<object, object, bool> equal;

            // By default values are compared by reference, so two separately created strings with
            // the same text count as unequal unless UseObjectEquals is set. Both comparisons treat
            // two nulls as equal.
            if (UseObjectEquals)
            {
                equal = ObjectsEqual;
            }
            else
            {
                equal = ReferencesEqual;
            }

            for (int i = 1; i < values.Length; i++)
            {
                if (!equal(values[i], first))
                {
                    return OnFalse;
                }
            }

            return OnTrue;
        }

        private bool ReferencesEqual(object x, object y)
        {
            return x == y;
        }

        private bool ObjectsEqual(object x, object y)
        {
            return object.Equals(x, y);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public bool OnTrue { get; set; }
        public bool OnFalse { get; set; }
        public bool UseObjectEquals { get; set; }
    }
}
