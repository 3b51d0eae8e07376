/*
 * Remaps a nullable bool through three settable results. By default, true becomes null, false
 * becomes true and null becomes false. ConvertBack reverses this by comparing its input with
 * ValueIfTrue and then ValueIfFalse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class NullableBoolConverter : IValueConverter
    {
        public bool? ValueIfTrue { get; set; }
        public bool? ValueIfFalse { get; set; }
        public bool? ValueIfNull { get; set; }

        public NullableBoolConverter()
        {
            ValueIfTrue = null;
            ValueIfFalse = true;
            ValueIfNull = false;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast turns both null and any non-bool value into an empty nullable, so both
            // return ValueIfNull.
            var asNullable = value as bool?;
            if (!asNullable.HasValue)
            {
                return ValueIfNull;
            }

            if (asNullable.Value == true)
            {
                return ValueIfTrue;
            }

            if (asNullable.Value == false)
            {
                return ValueIfFalse;
            }

            throw new System.Exception("The nullable bool wasn't one of the possible values.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var asNullable = value as bool?;
            // ValueIfTrue is matched first, so if it equals ValueIfFalse the answer is true. With
            // the defaults, null converts back to true and true to false. False matches neither
            // and converts back to null.
            if (asNullable == ValueIfTrue)
            {
                return true;
            }

            if (asNullable == ValueIfFalse)
            {
                return false;
            }

            return null;
        }
    }
}
