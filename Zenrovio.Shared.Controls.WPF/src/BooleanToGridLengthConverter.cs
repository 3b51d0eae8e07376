using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{

    /// <summary>
    /// Converter that maps a bool property to a GridLength. Useful for expanding / collapsing grid rows / columns.
    /// </summary>
    public class BooleanToGridLengthConverter : IValueConverter, IMultiValueConverter
    {
        public GridLength OnTrue { get; set; }
        public GridLength OnFalse { get; set; }
        public GridLength OnNull { get; set; }
        public bool UseLogicalAndInMultiConverter { get; set; }

        public BooleanToGridLengthConverter()
        {
            OnTrue = new GridLength(1.0, GridUnitType.Star);
            // A zero-star length collapses the row or column when false.
            OnFalse = new GridLength(0.0, GridUnitType.Star);
            OnNull = new GridLength(0.0, GridUnitType.Star);
            UseLogicalAndInMultiConverter = true;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool booleanValue = false;
            if (value is bool)
                booleanValue = (bool)value;
            else if (value == null || value is bool?)
            {
                bool? nullableBoolValue = (bool?)value;

                // A bound null nullable boolean reaches the converter as a plain null and gives
                // OnNull.
                if (!nullableBoolValue.HasValue)
                    return OnNull;

                booleanValue = nullableBoolValue.Value;
            }
            return booleanValue ? OnTrue : OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #region IMultiValueConverter Members

        /// <summary>
        /// Performs a logical and (or, if configured, a logical or) on the array of values. Treats null as "don't care"
        /// unless all values are null, in which case it returns the OnNull value.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Start with the identity value of the chosen operation, true for AND and false for
            // OR, so an empty list gives that identity.
            bool finalValue = UseLogicalAndInMultiConverter;
            int count = 0;
            foreach (var value in values)
            {
                if (value is bool)
                {
                    if (UseLogicalAndInMultiConverter)
                        finalValue &= (bool)value;
                    else
                        finalValue |= (bool)value;
                }
                else if (value == null || value is bool?)
                {
                    bool? nullValue = (bool?)value;
                    // Nulls are counted as "don't care", while other types are skipped without
                    // counting. count equals the array length only when every value is null (or
                    // the array is empty), and then OnNull is returned.
                    if (!nullValue.HasValue)
                    {
                        count++;
                        continue;
                    }
                    if (UseLogicalAndInMultiConverter)
                        finalValue &= nullValue.Value;
                    else
                        finalValue |= nullValue.Value;
                }
            }

            // values must not be null, because the foreach above throws on a null array.
            if (count == values.Length)
                return OnNull;

            return finalValue ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
