/*
 * Multi-value converter that turns a message and its nesting level into one indented bullet line.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class FormatMessageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var retValue = (string)values[0];
            var level = values[1];
            var indent = string.Empty;
            // values[0] must be the string and values[1] a boxed int. For example, level 2 adds
            // two space pairs, giving "    • text". Level 0 or below gives no indent.
            for (var i = 0; i < (int)level; i++)
            {
                indent += "  ";
            }

            return indent + "• " + retValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
