/*
 * Picks a value from alternating condition and value inputs. The first true condition selects the
 * value after it, converted to the target type. Otherwise DefaultValue is converted, and
 * UnsetValue is returned if that conversion fails.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiBooleanConditionValuePickingConverter : IMultiValueConverter
    {
        public object DefaultValue { get;set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires a nonzero even count, so that every condition has a value.
            if (values.Length > 1 && values.Length % 2 == 0)
            {
                int i = 0;
                bool passes = false;

                // A condition that is not a bool, or a value that fails to convert, is caught here
                // and falls through to DefaultValue.
                try
                {
                    // Conditions sit at even indices, and after a true one i has already moved two
                    // ahead, so i - 1 is its value. Example: false, "a", true, "b" stops with i at
                    // 4 and returns "b".
                    do
                    {
                        passes = (bool) values[i];

                        i += 2;
                    }
                    while (!passes && i < values.Length);

                    if (passes)
                    {
                        return System.Convert.ChangeType(
                            values[i - 1], targetType, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                }
            }

            try
            {
                return System.Convert.ChangeType(
                    DefaultValue, targetType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
