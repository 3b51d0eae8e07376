/*
 * Turns one boolean, or several combined with AND or OR, into a ScrollBarVisibility chosen from
 * three settable values for true, false and null. The single-value Convert and ConvertBack pair on
 * OnTrue. The multi-value Convert folds its inputs and reports OnNull only when every input is
 * null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BooleanToScrollBarVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public BooleanToScrollBarVisibilityConverter()
        {
            // set defaults
            OnTrue = ScrollBarVisibility.Auto;
            OnFalse = ScrollBarVisibility.Hidden;
            // By default the scroll bar is hidden for false and null and shown as needed for true.
            OnNull = ScrollBarVisibility.Hidden;

            // we default to And because that's the 99% case.
            UseLogicalAndInMultiConverter = true;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;

            if (value is bool)
            {
                result = (bool)value;
            }
            else if (value == null || value is bool?)
            {
                // A boxed bool? is either a bool, already handled above, or null, so in practice
                // this branch handles null and returns OnNull. Values of any other type skip both
                // branches and give OnFalse.
                var nullableValue = (bool?)value;

                if (!nullableValue.HasValue)
                {
                    return OnNull;
                }

                result = nullableValue.Value;
            }

            return result ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact match with OnTrue maps back to true; OnFalse, OnNull and values that
            // are not a ScrollBarVisibility all give false.
            return value is ScrollBarVisibility && (ScrollBarVisibility)value == OnTrue;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // AND starts from true and OR from false, which is the identity of each operation, so
            // the skipped nulls and non-bool values leave the outcome unchanged. Example with AND:
            // true, null, false gives false and OnFalse; with OR the same inputs give true and
            // OnTrue.
            var returnValue = UseLogicalAndInMultiConverter;
            var nullCount = 0;

            foreach (var value in values)
            {
                if (value is bool)
                {
                    if (UseLogicalAndInMultiConverter)
                    {
                        returnValue &= (bool)value;
                    }
                    else
                    {
                        returnValue |= (bool)value;
                    }
                }
                else if (value == null || value is bool?)
                {
                    var nullableValue = (bool?)value;

                    if (!nullableValue.HasValue)
                    {
                        nullCount++;
                    }
                    else if (UseLogicalAndInMultiConverter)
                    {
                        returnValue &= nullableValue.Value;
                    }
                    else
                    {
                        returnValue |= nullableValue.Value;
                    }
                }
            }

            // if no value is there, return OnNull as default
            if (nullCount == values.Length)
            {
                // An empty array also lands here, since zero nulls equals zero length. Non-bool,
                // non-null inputs are not counted, so a single string input gives OnTrue under
                // AND.
                return OnNull;
            }

            return returnValue ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public ScrollBarVisibility OnTrue { get; set; }
        public ScrollBarVisibility OnFalse { get; set; }
        public ScrollBarVisibility OnNull { get; set; }

        public bool UseLogicalAndInMultiConverter { get; set; }
    }
}
