using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /* Given an arbitrary number of values of any type,
     * the operator yields a Null or a NonNull (Visibility) result
     */
    public class MultiNullToVisibilityConverter : IMultiValueConverter
    {
        public Visibility OnNull { get; set; }
        public Visibility OnNotNull { get; set; }
        public Operations Operation { get; set; }

        public enum Operations
        {
            And,
            Or
        }

        public MultiNullToVisibilityConverter()
        {
            this.OnNotNull = Visibility.Visible;
            this.OnNull = Visibility.Collapsed;
            this.Operation = Operations.Or;
        }
        /* The reason for Any and All, is we want to effectively take this
        * to the widest level of generality, so that we have the ability
        * to build our UI out of the parts we know
        */
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool matchesNull;

            if (this.Operation == Operations.And)
                matchesNull = values.All((object value) => { return value == null; });


            else
            {
                // Only a real null counts. DependencyProperty.UnsetValue is not null and counts as
                // present.
                matchesNull = values.Any((object value) => { return value == null; });
            }

            return matchesNull ? this.OnNull : this.OnNotNull;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }



    }
}
