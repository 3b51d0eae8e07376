/*
 * Chains multi-value converters: the values go to the first converter, each output becomes the
 * next one's input, and the first element of the last output is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
/*
 * We're simply aggregating a set of converters, and applying each one to the values in sequence. 
 */

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiValueConverterGroup : List<IMultiValueConverter>, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Aggregate(values, (current, converter) =>
                            {
                                var returnVal = converter.Convert(current, targetType, parameter, culture);

                                // A non-array result is wrapped so the next converter still gets
                                // an object[]; with no converters the first original value is
                                // returned, and First throws on an empty array.
                                return returnVal as object[] ?? new[] { returnVal };
                            }).First<object>();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
