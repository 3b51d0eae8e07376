using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Multi-value converter whose last value is an IValueConverter that it applies to the
    /// values before it: to the value itself when there is one, else to the array of them.
    /// MultiBindingArgumentGrouper uses it to run a single-value converter inside a multi-binding.
    /// </summary>
    public class ConverterApplicator : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || !(values[values.Length - 1] is IValueConverter converter))
            {
                throw new ArgumentException("The last value must be the IValueConverter to apply.", nameof(values));
            }

            object[] arguments = values.Take(values.Length - 1).ToArray();
            object value = arguments.Length == 1 ? arguments[0] : arguments;
            return converter.Convert(value, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
