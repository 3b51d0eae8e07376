/*
 * Turns one boolean, or several combined with AND or OR, into a Visibility, with separate settable
 * results for true, false and all-null input. By default false and null collapse the element.
 * ConvertBack recovers true only from OnTrue, and the multi-value form cannot convert back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BooleanToVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public BooleanToVisibilityConverter()
        {
            // set defaults
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Collapsed;
            OnNull = Visibility.Collapsed;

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
                // Only null reaches this cast, because a boxed bool? is either a bool or null;
                // other types skip both branches and give OnFalse.
                var tmp = (bool?)value;

                if (!tmp.HasValue)
                {
                    return OnNull;
                }

                result = tmp.Value;
            }
             
            return result ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With the defaults, Hidden maps back to false just as Collapsed does, because only
            // OnTrue counts as true.
            return value is Visibility && (Visibility)value == OnTrue;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Seeding with true for AND and false for OR lets skipped inputs leave the result
            // unchanged. Example with OR: false, null, true gives true and Visible; with AND the
            // same inputs give false and Collapsed.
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
                    var tmp = (bool?)value;

                    if (!tmp.HasValue)
                    {
                        nullCount++;
                    } 
                    else if (UseLogicalAndInMultiConverter)
                    {
                        returnValue &= tmp.Value;
                    }
                    else
                    {
                        returnValue |= tmp.Value;
                    }
                }
            }

            // if no value is there, return OnNull as default
            if (nullCount == values.Length)
            {
                // Reached when all inputs are null or when the array is empty; a mix of nulls and
                // bools is decided by the bools alone.
                return OnNull;
            }

            return returnValue ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }
        public Visibility OnNull { get; set; }

        public bool UseLogicalAndInMultiConverter { get; set; }
    }
}
